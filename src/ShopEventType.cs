public class ShopEventType
{
    /// <summary>
    /// TEAR_PACKAGE_HERO, ITEM_HERO_TEAR, GOOD_HERO_TEAR and HERO_TEAR each carry their own string.
    /// </summary>
    public const string TEAR_PACKAGE_HERO = "Tear_package_hero";    //撕开武将大礼包

    public const string ITEM_HERO_TEAR = "Item_hero_tear";  //拍卖指定武将

    public const string GOOD_HERO_TEAR = "Good_hero_tear";   // 商场指定武将

    public const string HERO_TEAR = "Hero_tear";        // 点击撕开武将

    public const string SHOW_HERO = "Show_hero";        // 显示武将

    public const string CLOSE_SHOW_HERO = "Close_show_hero";    // 关闭显示武将

    public const string GET_ITEM_LIST_SUCC = "Get_item_list_succ";  // 获取物品列表成功

    /// <summary>
    /// BUY_GOODS and CONFIRM_BUY_GOODS are separate keys, so a purchase can be requested and then
    /// confirmed as two events.
    /// </summary>
    public const string BUY_GOODS = "Buy_goods";        // 购买物品

    public const string CONFIRM_BUY_GOODS = "Confirm_buy_goods";    // 确认购买物品

    public const string GET_VIP_LIMIT_SHOP = "Get_vip_limit_shop";  // 获取VIP限量商店

	public const string BUY_PACKS = "Buy_packs";           //购买礼包
    
    public const string OPEN_PACKS_SHOW = "Open_packs_show";      //购买礼包成功，打开展示框

	public const string OPEN_RECHARGE_SHOW = "Open_recharge_show";      //充值界面

	public const string GO_RECHARGE = "Go_recharge";    // 点击充值

	public const string SHOP_WIN_CHANGE = "Shop_win_change";      // 点击标签切换界面

	public const string REFRESH_RECHARGE = "Refresh_recharge";      // 充值成功后通知商城刷新VIP限量信息

	public const string SHARE_WECHAT = "Share_wechat";              // 微信分享
}
