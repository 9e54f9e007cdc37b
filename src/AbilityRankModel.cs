/// <summary>
/// ability rank model.
/// </summary>
public class AbilityRankModel : Model {

	private int mOrderNumber;

	private ListCollection mDataProvider;

	private SocketManager mSocket;

	public AbilityRankModel()
	{
		mSocket = SocketManager.GetInstance();
		// The constructor registers InitCallback for the same 2, 13 pair that DoInitialize pushes,
		// so replies to that push update this model.
		mSocket.RegisterCallback(2, 13, InitCallback, true);
	}

	private void InitCallback(ASObject response, ASObject request)
	{
        // Only a response whose actionResult passes the check updates the rank and the list and
        // notifies observers. Otherwise both keep their earlier values, which are 0 and null
        // before any success.
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL)) {
			mOrderNumber = (int)response["order_num"];
			var list = ObjectHelper.Get<System.Collections.Generic.List<AbilityRankValue>>(response["listvo"]);
			mDataProvider = new ListCollection(list);
			NotifyAnObserver(AbilityRankEventType.INIT_SUCCEED, null);
		}
	}

	public void DoInitialize()
	{
		mSocket.PushMessage(2, 13, null);
	}

	public ListCollection DataProvider
	{
		get {
			return mDataProvider;
		}
	}

	public int OrderNumber
	{
		get {
			return mOrderNumber;
		}
	}
}
