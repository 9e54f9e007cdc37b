/// <summary>
/// "Jump_Dungeon_module" has a capital D where the other keys use lower case after the first word.
/// String equality is case-sensitive.
/// </summary>
public class BecomeStrongEventType
{
    /// <summary>
    /// 获取日常任务数据
    /// </summary>
    public const string GET_EVERYDAY_TASK_SUCC = "Get_everyday_task_succ";

    /// <summary>
    /// 跳转模块
    /// </summary>
    public const string JUMP_MODULE = "Jump_module";

    /// <summary>
    /// 跳转副本模块
    /// </summary>
    public const string JUMP_DUNGEON_MODULE = "Jump_Dungeon_module";

    /// <summary>
    /// 领取某一活跃奖励
    /// </summary>
    public const string RECEIVE_AWARDS = "Receive_awards";

    /// <summary>
    /// 领取某一活跃奖励响应
    /// </summary>
    public const string ACTIVE_RECEIVE_AWARD = "Active_receive_award";

    public const string ACTIVE_GENERAL_AWARD_SUCC = "Active_general_award_succ";
    /// <summary>
    /// 领取某一活跃奖励数据返回
    /// </summary>
    public const string ACTIVE_RECEIVE_AWARD_SUCC = "Active_receive_award_succ";

    /// <summary>
    /// 获得变强之路数据
    /// </summary>
    public const string GET_STRONG_SUCC = "Get_strong_succ";

    /// <summary>
    /// 初始化百变王妃模块
    /// </summary>
    public const string WOMAN_SAY = "Woman_say";

    /// <summary>
    /// 获得成就数据
    /// </summary>
    public const string GET_ACHIEVEMENT_SUCC = "Get_achievement_succ";

    public const string RECEIVE_ACHIEVEMENT_AWARDS = "Receive_achievement_awards";

    public const string ACTIVE_ACHIEVEMENT_AWARD_SUCC = "Active_achievement_award_succ";

    /// <summary>
    /// Same text as ArmyGroupEventType.UPDATE_FLAG, so the two constants are equal strings.
    /// </summary>
    public const string UPDATE_FLAG = "Update_flag";
}
