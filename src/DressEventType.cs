/// <summary>
/// String keys shared by the dress screens: the first three are DressModel notification names, and
/// the rest are event types passed between item renderers, popups and controllers.
/// </summary>
public class DressEventType
{
    public const string SETUP_SUCCEED = "SetupSucceed";    // 设置外装成功

    public const string SETDOWN_SUCCEED = "SetdownSucceed";    // 卸下外装成功

    public const string STRENGTHEN_SUCCEED = "StrengthenSucceed"; // 强化外装成功

    public const string SETUP_DRESS = "SetupDress";    // 装备外装

    public const string SHOW_DRESS = "ShowDress";   // 显示外装

    public const string STRENGTHEN_DRESS = "StrengthenDress";   //  强化外装

    public const string CLOSE_STRENGTHEN = "CloseStrengthen";   // 关闭强化面板

    public const string CLICK_OUTPUT = "ClickOutput";   // 兑换

    public const string CLICK_TRY = "ClickTry"; // 试穿

}
