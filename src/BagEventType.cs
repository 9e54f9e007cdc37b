/// <summary>
/// The values are CamelCase without underscores, unlike most other modules' keys, so copy them
/// through the constants.
/// </summary>
public class BagEventType
{
    ///<summary>
    ///UseItemSucceed
    ///</summary>
    public const string USE_ITEM_SUCCEED = "UseItemSucceed";

    ///<summary>
    ///StrengthenSucceed
    ///</summary>
    public const string STRENGTHEN_SUCCEED = "StrengthenSucceed";

    ///<summary>
    ///RefineSucceed
    ///</summary>
    public const string REFINE_SUCCEED = "RefineSucceed";

    ///<summary>
    ///SellSucceed
    ///</summary>
    public const string SELL_SUCCEED = "SellSucceed";

    ///<summary>
    ///ExpandSucceed
    ///</summary>
    public const string EXPAND_SUCCEED = "ExpandSucceed";

    /// <summary>
    /// 使用宝物
    /// </summary>
    public const string USE_ITEM = "UseItem";

    /// <summary>
    /// 点击Item
    /// </summary>
    public const string CLICK_ITEM = "ClickItem";

    /// <summary>
    /// 宝物被选中
    /// </summary>
    public const string CLICK_TREASURE = "ClickTreasure";

    /// <summary>
    /// 选择奖励
    /// </summary>
    public const string SELECT_REWARD = "SelectReward";
}
