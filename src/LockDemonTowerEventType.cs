public class LockDemonTowerEventType
{
    public const string GET_TOWER_LIST = "GetTowerList";

    public const string GET_TOWER_PRE_BUY = "GetTowerPreBuy";

    public const string WIPE_OUT_TOWER_SUCCESS = "WipeOutTowerSuccess";

    public const string RESET_TOWER_SUCCESS = "ResetTowerSuccess";

    public const string FIGHT_TOWER_SUCCESS = "FightTowerSuccess";

    public const string TOWER_RANK_LIST_RESULT = "TowerRankListResult";        // 排行榜列表数据返回

    public const string TOWER_LIMIT_SHOP_GOODS_CANCEL = "TowerLimitShopGoodsCancel";    //重复兑换已购买物品

    /// <summary>
    /// Set to 2, distinct from DungeonEventType.DUNGEON_RANK_TYPE, which is 1.
    /// </summary>
    public const int TOWER_RANK_TYPE = 2;     // 锁妖塔排行榜类型
}
