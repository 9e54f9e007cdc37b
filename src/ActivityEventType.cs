/// <summary>
/// Holds string event keys for the activity modules, one per activity, each labelled above in
/// Chinese. The empty constructor adds nothing, since every member is a constant read through the
/// type.
/// </summary>
public class ActivityEventType
{
    // 竞技场
    public const string ACTIVITY_ARENA = "ActivityArena";

    // 锁妖塔
    public const string ACTIVITY_LOCK_DEMON_TOWER = "ActivityLockDemonTower";

    // Boss战
    public const string ACTIVITY_BOSS_BATTLE = "ActivityBossBattle";

    // 刁大活动
    public const string ACTIVITY_DIAODA_BATTLE = "ActivityDiaodaBattle";

    // 掠夺
    public const string ACTIVITY_SNATCH_TREASURE = "ActivitySnatchTreasure";

    // 神兵炼制
    public const string ACTIVITY_MATCHMAGICAL = "ActivityMatchmagical";

    // 铜人令
    public const string ACTIVITY_COPPER = "ActivityCopper";

    public ActivityEventType()
    {

    }
}
