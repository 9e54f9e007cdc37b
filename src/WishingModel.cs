/**
 * @brief 许愿逻辑模块: socket module 24 (22 data, 23 wish)
 */
public class WishingModel : Model, IModel
{
	SocketManager mSocketManager;
	
	public WishingValue wishingValue;					//活动数据
	
	/// <summary>
	/// One value per digit cell of the machine, five in all, read by index as the screen builds
	/// its cells; "-" is the blank digit.
	/// </summary>
	public ListCollection wishingItemRendererValue;		//九宫格数据
	
	public WishingModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(24, 22, GetWishingDataCallback, true);
		mSocketManager.RegisterCallback(24, 23, GetWishingAwardCallback, true);
		
		wishingItemRendererValue = new ListCollection();
		for (int i = 0; i < 5; i++)
		{
			WishingItemRendererValue value = new WishingItemRendererValue();
			value.gold = "-";
			wishingItemRendererValue.Add(value);
		}
	}
	
	private void GetWishingDataCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			wishingValue = ObjectHelper.Get<WishingValue>(response);
			NotifyAnObserver(WishingEventType.GET_WISHING_DATA_SUCCESS, wishingValue);
		}
	}
	
	/**
	 * @brief 获取许愿数据
	 * @param args activity_id
	 */
	public void DoGetWishingData(ASObject args)
	{
		mSocketManager.PushMessage(24, 22, args);
	}
	
	private void GetWishingAwardCallback(ASObject response, ASObject request)
	{
		// A wish reply carries the new actionResult (gold won, msg) and counters; fields it leaves
		// out keep their values from the data reply.
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			if (wishingValue == null)
			{
				wishingValue = new WishingValue();
			}
			ObjectHelper.SetValue(wishingValue, response);
			NotifyAnObserver(WishingEventType.GET_WISHING_AWARD_SUCCESS, wishingValue);
		}
		else
		{
			NotifyAnObserver(WishingEventType.GET_WISHING_AWARD_FAILURE, null);
		}
	}
	
	/**
	 * @brief 许愿
	 * @param args activity_id
	 */
	public void DoGetWishingAward(ASObject args)
	{
		mSocketManager.PushMessage(24, 23, args);
	}
}
