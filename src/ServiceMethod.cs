/// <summary>
/// Commands of the Service dests; values repeat because each belongs to its own dest.
/// </summary>
public enum ServiceMethod
{
    // Service.HERO_SHOP
    HERO_SHOP_LIST = 1,
    HERO_SHOP_BUY = 2,
    ITEM_SHOP_LIST = 3,
    ITEM_SHOP_BUY = 4,

    // Service.VIP_SHOP
    VIP_SHOP_INFO = 1,
    VIP_SHOP_LIST = 2,
    VIP_SHOP_BUY = 3,

    // Service.SERVICE_GIFT
    Signin_Info = 3,
    Signin_Award = 4,

    // Service.CHARGE
    TENCENT_WAP = 1,
    WECHAT = 2,
    TENCENT_MOBILE = 3,

    // Service.USER (a push)
    USER_CHARGE_SHOW = 104
}
