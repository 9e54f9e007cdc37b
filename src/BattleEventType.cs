/// <summary>
/// The values are CamelCase versions of the constant names with no underscores. For example,
/// FINISH_SNATCH_AGAIN is "FinishSnatchAgain".
/// </summary>
public class BattleEventType
{
    /// <summary>
    /// 开始战斗
    /// </summary>
    public const string BATTLE_START = "BattleStart";

    /// <summary>
    /// 结束战斗
    /// </summary>
    public const string BATTLE_FINISH = "BattleFinish";

    public const string BATTLE_ERROR = "BattleError";

    /// <summary>
    /// 初始化完成
    /// </summary>
    public const string INITIALIZED = "Initialized";

    /// <summary>
    /// 开始移动
    /// </summary>
    public const string MOVE_START = "MoveStart";

    /// <summary>
    /// 移动结束
    /// </summary>
    public const string MOVE_FINISH = "MoveFinish";

    /// <summary>
    /// 过程结束
    /// </summary>
    public const string COURSE_FINISH = "CourseFinish";
    /// <summary>
    /// 显示过场奖励
    /// </summary>
    public const string SHOW_REWARD = "ShowReward";
    /// <summary>
    /// 结算完成
    /// </summary>
    public const string FINISH_CONFIRM = "FinishConfirm";
    /// <summary>
    /// 分享回报
    /// </summary>
    public const string FINISH_SHARE = "FinishShare";
    /// <summary>
    /// 完成再播放一次
    /// </summary>
    public const string FINISH_REPLAY = "FinishReplay";
    /// <summary>
    /// 查看阵型
    /// </summary>
    public const string FINISH_CHECK_FORMATION = "FinishCheckFormation";
    /// <summary>
    /// 结算发送战报
    /// </summary>
    public const string FINISH_SEND_REPORT = "FinishSendReport";

    /// <summary>
    /// 抽奖
    /// </summary>
    public const string FINISH_DRAW = "FinishDraw";

    public const string FINISH_NAVIGATION = "FinishNavigation";

    public const string FINISH_SNATCH_AGAIN = "FinishSnatchAgain";
}
