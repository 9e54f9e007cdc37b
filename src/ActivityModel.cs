/// <summary>
/// Requests diamond battle info as message 39/1 and rebroadcasts successful replies under
/// "activityDiamond" when openType is 0, or under "activityDiamondToChart" for any other value.
/// Replies to 39/1 requests without the "activity" key are ignored.
/// </summary>
public class ActivityModel : Model
{
    private SocketManager mSocket;
    public int openType;

    public ActivityModel()
    {
        mSocket = SocketManager.GetInstance();
        mSocket.RegisterCallback(39, 1, GetDiamondBattleInfoCallback, true);
        openType = 0;
    }

    private void GetDiamondBattleInfoCallback(ASObject response, ASObject request)
    {
        if (!request.ContainsKey("activity"))
            return;
        ActionResult msg = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(msg, false))
        {
            DiamondBattleInfoValue monInfo = ObjectHelper.Get<DiamondBattleInfoValue>(response);
            if (openType == 0)
                NotifyAnObserver("activityDiamond", monInfo);
            else
                NotifyAnObserver("activityDiamondToChart", monInfo);
        }
    }

    public void DoGetDiamondBattleInfoRequest()
    {
        ASObject obj = new ASObject();
        obj["activity"] = 1;
        mSocket.PushMessage(39, 1, obj);
    }
}
