/// <summary>
/// Event names for the secret store.
/// </summary>
public class SecretStoreEventType
{
    public const string OPEN_SECRET_STORE_SUCCEED = "open_secret_store_succeed";    //Open神秘商店成功

	public const string BUY_SECRET_STORE_ITEM_SUCCEED = "buy_secret_store_item_succeed";    //buy神秘商店Goods成功

	public const string REFRESH_SECRET_STORE_ITEM_SUCCEED = "refresh_secret_store_item_succeed";   //Refresh神秘商店Goods成功

	public const string CLICK_BUY = "click_buy";    //pre-Buy Goods
}
