/// <summary>
/// Event names for the limited-time shop.
/// </summary>
public class LimitShopEventType
{
    public const string GET_LIMIT_SHOP_SUCCEED = "GetLimitShopSucceed";     // 获取限时商店成功

    public const string BUY_SHOP_GOODS_SUCCEED = "BuyShopGoodsSucceed";     // 购买商品成功

    public const string CLICK_LIMIT_SHOP_GOODS_ITEM = "ClickLimitShopGoodsItem";    //点击限时商店装备
}
