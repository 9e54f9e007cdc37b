/// <summary>
/// Event names shared by the box activity model, controller and UI scripts; observers and triggers
/// match on these strings, so both sides must use the same constant.
/// </summary>
public class BoxActivityEventType
{
	public const string GET_BOXKEYLIST_RESULT = "GetBoxKeyListResult";
	
	public const string CLOSE_POPUP = "ClosePopup";
	
	public const string BUY_BOX = "BuyBox";
	
	public const string BUY_BOX_TEN = "BuyBoxTen";
	
	public const string BUY_BOX_RESULT = "BuyBoxResult";
	
	public const string BUY_KEY = "BuyKey";
	
	public const string USE_BOX = "UseBox";
	
	public const string USE_BOX_RESULT = "UseBoxResult";
	
	public const string CLICK_BOX = "ClickBox";
	
	public const string BUY_BOX_RESULT_FALSE = "BuyBoxResultFalse";
}
