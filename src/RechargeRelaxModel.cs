/*
 * Connects the recharge reward screen to the socket. Requests go out as message (25, 9) to open
 * the activity and (25, 10) to claim a day. Replies come back to the callbacks registered in the
 * constructor. A successful open reply is rebuilt as a RechargeRelaxValue and sent to observers, a
 * successful claim notifies Receive_success with no payload, and failures show the server message
 * instead.
 */
using System;
using UnityEngine;

public class RechargeRelaxModel : Model
{
    private SocketManager mSocketManager;

    public RechargeRelaxModel()
    {
        mSocketManager = SocketManager.GetInstance();
        // The Do methods push on these same codes, so their replies route to these callbacks.
        mSocketManager.RegisterCallback(25, 9, OpenRechargeRelaxCallback);
        mSocketManager.RegisterCallback(25, 10, GetPayGoldGiveRewardCallback);
    }
    private void OpenRechargeRelaxCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        // result 1 means success; anything else shows result.msg and no observer is told.
        if (result.result == 1)
        {
            RechargeRelaxValue rechargeRelaxVo = new RechargeRelaxValue();
            rechargeRelaxVo.curDay = (Int32)response["curDay"];
            rechargeRelaxVo.time_str = (String)response["time_str"];
            rechargeRelaxVo.remainingTime = (Int32)response["remainingTime"];
            // listvo arrives as an object array. Each element is converted to
            // RechargeRelaxAccListValue, including the day-999 entry the controller later removes.
            object[] objArray = (object[])response["listvo"];
            rechargeRelaxVo.listvo = new ListCollection();
            for (int i = 0; i < objArray.Length; i++)
            {
                RechargeRelaxAccListValue item = ObjectHelper.Get<RechargeRelaxAccListValue>(objArray[i]);
                rechargeRelaxVo.listvo.Add(item);
            }
            NotifyAnObserver("Open_recharge_relax_succ", rechargeRelaxVo);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }
    public void DoOpenRechargeRelax(ASObject obj)
    {
        mSocketManager.PushMessage(25, 9, obj);
    }

    private void GetPayGoldGiveRewardCallback(ASObject response, ASObject request)
    {
        // Unlike the open reply, the result fields are read from the response itself, not from an
        // actionResult entry.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (result.result == 1)
        {
            NotifyAnObserver("Receive_success", null);
        }
        else
        {
            // A failed claim shows a label alert, and the controller's button state is left
            // unchanged.
            LabelAlert.Show(result.msg);
        }
    }
    public void DoGetPayGoldGiveReward(ASObject obj)
    {
        mSocketManager.PushMessage(25, 10, obj);
    }
}
