public class HeroEventType
{
    /// <summary>
    /// The constant is named COMBINE, but its value is ComposeSucceed.
    /// </summary>
    public const string COMBINE_SUCCEED = "ComposeSucceed";     //合成成功

    public const string STRHENGTHEN_SUCCEED = "StrengthenSucceed";   //强化成功

    public const string RELIVE_SUCCEED = "ReliveSucceed";   //重生成功

    public const string SELL_SUCCEED = "SellSucceed";   //卖出成功

    public const string EXPAND_SUCCEED = "ExpandSucceed";   //扩充成功

    /// <summary>
    /// Holds the same text, ClickHero, as LimitHeroEventType.CLICK_HERO.
    /// </summary>
    public const string CLICK_HERO = "ClickHero";   //点击Hero界面

    public const string CLICK_DEBRIS = "ClickDebris";   //点击碎片界面

    public const string CLICK_DRESS = "ClickDress";      //点击宝衣

    public const string CLICK_COMBINE = "ClickCombine"; 	//点击合成
}
