/// <summary>
/// 组队战事件类型
/// </summary>
public class BattleTeamEventType {

    /// <summary>
    /// 战斗开始时
    /// </summary>
    public const string BATTLE_START = "BattleStart";

    /// <summary>
    /// 战斗结束时
    /// </summary>
    public const string BATTLE_FINISH = "BattleFinish";

    /// <summary>
    /// 战斗出错时
    /// </summary>
    public const string BATTLE_ERROR = "BattleError";

    /// <summary>
    /// 查看报告
    /// </summary>
    public const string CHECK_REPORT = "CheckReport";

    /// <summary>
    /// 结算界面报告
    /// </summary>
    public const string FINISH_REPORT = "FinishReport";

    /// <summary>
    /// 结算界面点击确认
    /// </summary>
    public const string FINISH_CONFIRM = "FinishConfirm";

    /// <summary>
    /// 结算界面导航
    /// </summary>
    public const string FINISH_NAVIGATION = "FinishNavigation";

}
