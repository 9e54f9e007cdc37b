public class DungeonEventType
{
    public const string GENERAL_DUNGEON_RESULT = "GeneralDungeonResult";    // 章节副本数据刷新

    /// <summary>
    /// Shares its Chinese description with GENERAL_DUNGEON_RESULT but has its own string, so a
    /// listener for one never receives the other.
    /// </summary>
    public const string GENERAL_DUNGEON_UPDATE = "GeneralDungeonUpdate";    // 章节副本数据刷新

    public const string QUICK_BATTLE_REWARD_RESULT = "QuickBattleRewardResult";    // 章节副本快速战斗宝箱数据

    public const string ELITE_DUNGEON_RESULT = "EliteDungeonResult";        // 精英关卡数据返回

    public const string ACTIVITY_DUNGEON_RESULT = "ActivityDungeonResult";      // 活动副本数据返回

    public const string GET_DUNGEON_STAR_REWARD = "GetDungeonStarReward";   //领取章节副本概览宝箱奖励

    public const string GET_BOX_REWARD = "GetBoxReward";    // 领取副本宝箱奖励

    public const string CAN_GET_BOX_REWARD = "CanGetBoxReward";     // 可以领取副本宝箱奖励

    public const string GENERAL_DUNGEON = "GeneralDungeon";     //打开章节副本
   
    public const string ELITE_DUNGEON = "EliteDungeon";     // 打开精英关卡

    public const string ACTIVITY_DUNGEON = "ActivityDungeon";   //打开活动副本

    public const string MOPUP = "MopUp";        // 副本扫荡

    /// <summary>
    /// The value uses an underscore, unlike its PascalCase neighbours, and literals compared
    /// against it must keep that form.
    /// </summary>
    public const string COMMON_FIGHT = "Common_Fight";      // 公共的战斗

    public const string GET_FUBEN_PRE_BUY = "GetFubenPreBuy";     // 获取副本预购买次数

    public const string ACTIVITY_PRE_BUY_TYPE = "ActivityPreBuyType";     //获取预购买类型

    public const string DUNGEON_OPEN_NEXT_ALERT = "DungeonOpenNextAlert";

    public const string DUNGEON_TOPUP_CLEAN_RESULT = "DungeonTopupCleanResult";     // 开启副本精英扫荡对话框

    public const string DUNGEON_COLLECT_STAR_RESULT = "DungeonCollectStarResult";     // 获取章节星数数据

    /// <summary>
    /// Set to 1 for dungeons, while LockDemonTowerEventType.TOWER_RANK_TYPE is 2, so the two
    /// ranking type values stay distinct.
    /// </summary>
    public const int DUNGEON_RANK_TYPE = 1;     // 副本排行榜类型

    public const string GENERAL_DUNGEON_FIGHT_SUCCESS = "GeneralDungeonFightSuccess";   //章节战斗成功

    public const string GENERAL_DUNGEON_GET_BOX_REWARD_SUCCESS = "GeneralDungeonGetBoxRewardSuccess"; //章节副本领取宝箱奖励成功

    public const string ELITE_DUNGEON_FIGHT_SUCCESS = "EliteDungeonFightSuccess";   //精英战斗成功

    public const string ELITE_DUNGEON_OPEN = "EliteDungeonOpen";        // 打开精英关卡界面的广播

    public const string GET_COLLECT_STAR_SUCCESS = "GetCollectStarSuccess";        // 领取章节星数奖励的成功广播

    public const string DUNGEON_RANK_LIST_RESULT = "DungeonRankListResult";        // 排行榜列表数据返回

    public const string DUNGEON_FIGHT_EXTRA_RESULT = "DungeonFightExtraResult";    //副本额外挑战返回

    public const string DUNGEON_GOLD_BUY_FIGHT_RESULT = "DungeonGoldBuyFightResult";    //副本钻石购买体力返回

    /// <summary>
    /// The string value is spelled DungeonGoldBuyFightSuuccess, and any literal compared with it
    /// must use that exact text.
    /// </summary>
    public const string DUNGEON_GOLD_BUY_FIGHT_SUCCESS = "DungeonGoldBuyFightSuuccess";	//副本钻石购买体力返回
}
