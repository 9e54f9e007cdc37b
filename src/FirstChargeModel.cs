/*
 * Sends the request to open the first-charge chest and turns the reply's reward array into a list
 * for observers of "Open_first_pay". A failed result shows the server's message in an alert.
 */
using UnityEngine;

public class FirstChargeModel : Model
{
    private SocketManager mSocketManager;

    public FirstChargeModel()
    {
        mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback((int)SocketCommand.DAY, (int)DayProtocol.DAY_OPEN_FIRSTPAY, OpenFirstPayCallback,true);
    }

    private void OpenFirstPayCallback(ASObject response, ASObject request)
    {
		ActionResult actionResult = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		if (actionResult.result == 1) {		
			ListCollection list = new ListCollection();
			object[] obj = (object[])response ["reward"];
			for (int i = 0; i < obj.Length; i++) {
				ResourceValue value = ObjectHelper.Get<ResourceValue> (obj[i]);
				// Gold and silver rewards go into the list as raw ResourceValue objects, while
				// every other kind goes in converted by ToValue, so listeners get entries of mixed
				// types.
				if (value.ctype == "gold" || value.ctype == "silver")
				{
					list.Add(value);
				}
				else
				{
					list.Add(value.ToValue()); 
				}
			}
			NotifyAnObserver("Open_first_pay",list);
        } else {
            Alert.Show(actionResult.msg);
        }
    }

    /// <summary>
    /// 请求打开首充宝箱
    /// </summary>
    public void DoOpenFirstPay()
    {
        ASObject data = new ASObject();
		mSocketManager.PushMessage((int)SocketCommand.DAY, (int)DayProtocol.DAY_OPEN_FIRSTPAY, data);
    }
}
