/*
 * Talks to the server for the seven-day event. Each Do method pushes a message with its socket
 * code pair, and the callback registered for that pair checks the action result and notifies
 * observers. The red-dot reply is also cached and exposed through SevenDayRed.
 */
using UnityEngine;

public class SevenDayModel : Model, IModel, ISevenDayModel
{
    private SocketManager mSocket;
    /// <summary>
    /// Set to 1 on the first failed info reply and never reset, so the ended-event handling below
    /// runs once per model instance.
    /// </summary>
    private int type;
    private SevenDayRedVO mSevenDayRedVO;

    public SevenDayModel()
    {
        mSocket = SocketManager.GetInstance();
        mSocket.RegisterCallback(32, 7, GetSevenDayInfoCallback, true);
        mSocket.RegisterCallback(32, 8, GetSevenDayAwardCallback, true);
        mSocket.RegisterCallback(32, 9, GetSevenDayRedCallback, true);
    }

    private void GetSevenDayRedCallback(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(actionResult))
        {
            // Cached so the controller can restamp its day and hand it to the red-dot canvas
            // without a new request.
            mSevenDayRedVO = ObjectHelper.Get<SevenDayRedVO>(response);
            NotifyAnObserver(SevenDayEventType.GET_SEVENDAYRED_RESULT, mSevenDayRedVO);
        }
    }

    public void DoGetSevenDayRedRequest()
    {
        mSocket.PushMessage(32, 9);
    }

    public SevenDayRedVO SevenDayRed
    {
        get
        {
            return mSevenDayRedVO;
        }

        set
        {
            mSevenDayRedVO = value;
        }
    }

    private void GetSevenDayInfoCallback(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(actionResult))
        {
            SevenDayInfoVO infoVO = ObjectHelper.Get<SevenDayInfoVO>(response);
            NotifyAnObserver(SevenDayEventType.GET_SEVENDAYINFO_RESULT, infoVO);
        }
        else
        {
            // A failed info reply shows an alert, returns to the Main module and hides the
            // SevenDay entry in the city; later failures return early.
            if(type == 1)
            {
                return;
            }
            type = 1;
            Alert.Show("活動已結束");
            ModuleManager.Show("Main");
            CityModel citModel = ModelManager.GetModel<CityModel>();
            citModel.UpdateVisible("SevenDay", false);
        }
    }

    public void DoGetSevenDayInfoRequest(ASObject obj)
    {
        mSocket.PushMessage(32, 7, obj);
    }

    private void GetSevenDayAwardCallback(ASObject response, ASObject request)
    {
        // The award reply is checked as a whole rather than through its actionResult field, and
        // observers are notified with no payload.
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(actionResult, true))
        {
            NotifyAnObserver(SevenDayEventType.GET_SEVENDAYAWARD_RESULT);
        }
    }

    public void DoGetSevenDayAwardRequest(ASObject obj)
    {
        mSocket.PushMessage(32, 8, obj);
    }
}
