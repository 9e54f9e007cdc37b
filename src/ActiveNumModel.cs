/// <summary>
/// Sends a redemption code as message 25/11 and shows the server's message as an alert when
/// ActionResult.Check passes, or otherwise when status is 0; any other result shows nothing here.
/// </summary>
public class ActiveNumModel : Model
{
    private SocketManager mSocketManager;

    public ActiveNumModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(25, 11, OnGetActiveNum, true);
    }

    void OnGetActiveNum(ASObject response, ASObject request)
    {
        ActionResult rs = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(response, false))
        {
            LabelAlert.Show(rs.msg, null);
        }
        else if (rs.status == 0)
        {
            LabelAlert.Show(rs.msg, null);
        }
    }

    public void DoGetActiveNumRequest(ASObject obj)
    {
        mSocketManager.PushMessage(25, 11, obj);
    }
}
