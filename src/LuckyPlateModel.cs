/*
 * Sends plate-info and roll requests over the shared socket and turns successful replies into
 * observer notifications. The constructor registers both reply handlers. An info reply is cached
 * and exposed through Data before observers hear INIT_SUCCEED. A roll reply is passed straight to
 * observers with ROLL_LUCKY_PLATE_SUCCEED and is not stored.
 */
using UnityEngine;


public class LuckyPlateModel : Model, IModel, ILuckyPlateModel
{
    private SocketManager mSocket;
    private LuckyPlateValue mData;

    public LuckyPlateModel()
    {
        mSocket = SocketManager.GetInstance();
        mSocket.RegisterCallback((int)Command.CMD_ACTIVITY, (int)CommandActivity.CMD_GET_JIUGONGGE_INFO, InitCallback);
        mSocket.RegisterCallback((int)Command.CMD_ACTIVITY, (int)CommandActivity.CMD_JIUGONGGE_RECY, RollLuckyPlateCallback);
    }

    private void InitCallback(ASObject response, ASObject request)
    {
        // Replies that fail the check are dropped without notifying, so Data keeps its previous
        // value, which is null until the first success.
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mData = ObjectHelper.Get<LuckyPlateValue>(response);
            this.NotifyAnObserver(LuckyPlateType.INIT_SUCCEED, null);
        }
    }

    private void RollLuckyPlateCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            LuckyPlateRewardValue reward = ObjectHelper.Get<LuckyPlateRewardValue>(response);
            this.NotifyAnObserver(LuckyPlateType.ROLL_LUCKY_PLATE_SUCCEED, reward);
        }
    }

    public void DoInitialize(ASObject obj)
    {
        mSocket.PushMessage((int)Command.CMD_ACTIVITY, ((int)CommandActivity.CMD_GET_JIUGONGGE_INFO), obj);
    }

    public void DoRollLuckyPlate(ASObject obj)
    {
        mSocket.PushMessage((int)Command.CMD_ACTIVITY, ((int)CommandActivity.CMD_JIUGONGGE_RECY), obj);
    }

    public LuckyPlateValue Data
    {
        get
        {
            return mData;
        }
    }

}
