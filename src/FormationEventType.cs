class FormationEventType
{
    public const string LINEUP_HERO_SUCCEED = "LineupHeroSucceed";

    public const string SETUP_ITEM_SUCCEED = "SetupItemSucceed";

    public const string CLICK_HEAD = "ClickHead";

    public const string LINEUP_HERO = "LineupHero";

    public const string CHECK_HERO = "CheckHero";

    public const string UPDATE_LINEUP_HERO = "UpdateLineupHero";

    /// <summary>
    /// SETUP_EQUIP, SETDOWN_EQUIP and UPDATE_SETUP_EQUIP form one trio, and the treasure and
    /// genuine keys below repeat the pattern, each with its own string.
    /// </summary>
    public const string SETUP_EQUIP = "SetupEquip";

    public const string SETDOWN_EQUIP = "SetdownEquip";

    public const string UPDATE_SETUP_EQUIP = "UpdateSetupEquip";

    public const string SETUP_TREASURE = "SetupTreasure";

    public const string SETDOWN_TREASURE = "SetdownTreasure";

    public const string UPDATE_SETUP_TREASURE = "UpdateSetupTreasure";

    /// <summary>
    /// The value starts in lower case as lineupPartnerSucceed, unlike LINEUP_HERO_SUCCEED, and
    /// case-sensitive matching treats the two as unrelated keys.
    /// </summary>
    public const string LINEUP_PARTNER_SUCCEED = "lineupPartnerSucceed";		// 上阵伙伴成功

    public const string CLICK_PARTNER_HEAD = "clickPartnerHead";		// 点击伙伴

    public const string CLICK_GENUINE = "ClickGenuine";		// 点击元神

    public const string SETUP_GENUINE = "SetupGenuine";		// 设置元神

    public const string SETDOWN_GENUINE = "SetdownGenuine";		// 取消元神

    public const string UPDATE_SETUP_GENUINE = "UpdateSetupGenuine";		// 刷新设置元神 

    public const string SETUP_GENUINE_SUCCEED = "SetupGenuineSucceed";		// 设置元神成功

    public const string UPDATE_BACKUP_GENUINE = "updateBackupGenuine";		// 更新备注元神

    public const string CHECK_OTHERS_FORMATION_SUCCEED = "CheckOthersFormationSucceed";         // 查看他人布阵数据成功

    public const string CHECK_OTHERS_FORMATION_COLLECTION_SUCCEED = "CheckOthersFormationCollectionSucceed";   // 查看他人布阵珍藏数据成功

    public const string CHECK_OTHERS_TACTICS_SUCCEED = "CheckOthersTacticsSucceed";         //查看他人阵法数据成功

    public const string CHECK_OTHERS_STONE_SUCCEED = "CheckOthersStoneSucceed";         //查看他人符石数据成功

    public const string CLICK_INTENSIFY_ITEM = "ClickIntensifyItem"; // 炼魂项

    /// <summary>
    /// Its value is ClickIntensifyShowItem even though the identifier reads INTENSIFT.
    /// </summary>
    public const string CLICK_INTENSIFT_SHOW_ITEM = "ClickIntensifyShowItem"; 

    /// <summary>
    /// The value is spelled UpdateSeletedHero, so literal comparisons must use that text.
    /// </summary>
    public const string UPDATE_SELECTED_HERO = "UpdateSeletedHero"; // 选中武将

    public const string SHOW_INTENSIFYMASTER_LEVELUP = "ShowIntensifyMasterLevelUp"; // 进阶信息

    /// <summary>
    /// From here on, each value repeats its constant's name in upper case instead of PascalCase.
    /// </summary>
    public const string GET_HERO_FROM_LIST_SUCCEED = "GET_HERO_FROM_LIST_SUCCEED";

	public const string BUY_PARTNER_POS = "BUY_PARTNER_POS";		// 点击购买伙伴位置

    public const string BUY_PARTNER_POS_SUCCESS = "BUY_PARTNER_POS_SUCCESS";		// 购买伙伴位置成功

	public const string ON_CLOSE_PARTNER = "ON_CLOSE_PARTNER";		// 点击关闭伙伴出售部分

	public const string SHOW_HERO_FROM_PARTNER = "SHOW_HERO_FROM_PARTNER";
}
