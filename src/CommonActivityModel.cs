/// <summary>
/// Sends activity requests under message 24/29 and handles replies registered for the same ids. A
/// reply that passes ActionResult.Check is mapped whole to a CommonActivityVO and sent to
/// GET_COMMONACTIVITY_RESULT observers; a failed reply notifies nobody.
/// </summary>
public class CommonActivityModel : Model, IModel, ICommonActivityModel
{
	SocketManager mSocket;
	public CommonActivityModel()
	{
		mSocket = SocketManager.GetInstance();
		mSocket.RegisterCallback(24, 29, GetCommonActivityCallback, true);
	}
	
	void GetCommonActivityCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		if (ActionResult.Check (result, false)) {
			CommonActivityVO data = ObjectHelper.Get<CommonActivityVO> (response);
			NotifyAnObserver (CommonActivityEventType.GET_COMMONACTIVITY_RESULT, data);
		}
	}
	public void DoGetCommonActivityRequest(ASObject obj)
	{
		mSocket.PushMessage(24, 29, obj);
	}
}
