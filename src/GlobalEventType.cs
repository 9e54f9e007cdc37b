public class GlobalEventType
{
    public const string CHANGE = "Change";		// 点击转换

    public const string COMPLETE = "Complete";		// 操作完成

    public const string UPDATE = "Update";		// 更新

    public const string CLICK = "Click";		// 点击

    public const string SELECT = "Select";		// 选择

    /// <summary>
    /// Player and VIP level-ups use separate keys, so a listener can subscribe to one without the
    /// other.
    /// </summary>
    public const string USER_LEVELUP = "UserLevelup";		// 玩家等级提升

    public const string VIP_LEVELUP = "VipLevelup";		// VIP等级提升

    /// <summary>
    /// UPDATE_USER_BEFORE and UPDATE_USER_AFTER are separate keys, so work can be hooked on either
    /// side of a character data update.
    /// </summary>
    public const string UPDATE_USER_BEFORE = "UpdateUserBefore";		// 更新角色基础数据前要做的事

    public const string UPDATE_USER_AFTER = "UpdateUserAfter";		// 更新角色基础数据后要做的事

    public const string UPDATE_USER_IMAGE = "UpdateUserImage";		// 更新角色图像数据

    public const string UPDATE_USER_TIMER = "UpdateUserTimer";		// 更新角色计时器

    /// <summary>
    /// Shares its Chinese description with UPDATE_DIRECT, but each has its own string value.
    /// </summary>
    public const string UPDATE_EQUIP= "UpdateEquip";		// 更新或装备数据

    public const string UPDATE_TREASURE = "UpdateTreasure";		// 更新秘宝数据

    public const string UPDATE_DRESS = "UpdateDress";		// 更新宝衣数据

    public const string UPDATE_DIRECT = "UpdateDirect";		// 更新或装备数据

    public const string UPDATE_HERO = "UpdateHero";		// 更新武将数据

    public const string UPDATE_TACTICS_FRAGMENT = "UpdateTacticsFragment";     //更新阵法数据

    /// <summary>
    /// The identifier is UDPATE_STONE, while the value reads UpdateStone.
    /// </summary>
    public const string UDPATE_STONE = "UpdateStone";		//更新符石数据

    public const string UPDATE_GENUINE = "UpdateGenuine";		// 更新元神数据

    public const string UPDATE_AWAKEEQUIP = "UpdateAwakeEquip";		// 更新元神装备镶嵌数据

    public const string UPDATE_TREASURESTONE = "UpdateTreasureStone"; //更新宝石数据

    public const string UPDATE_HASPAY = "UpdateHaspay";           //更新首次充值数据

    public const string INVITE_TEAM = "InviteTeam";		// 邀请组队

    public const string SELL_ITEM = "SellItem";		//售出某Item

    public const string EQUIP_REPLACE = "EquipReplace";		//替换装备

    public const string EQUIP_SETDOWN = "EquipSetdown";		//卸下装备

    public const string EQUIP_STRENGTHEN = "EquipStrengthen";		//装备强化

    /// <summary>
    /// The value is EquipForce, not EquipForge.
    /// </summary>
    public const string EQUIP_FORGE = "EquipForce";		//装备锻造

    public const string DRESS_REPLACE = "DressReplace";		//替换战袍

    public const string DRESS_STRENGTHEN = "DressStrengthen";		//战袍强化

    public const string DRESS_SETDOWN = "DressSetdown";		//卸下战袍

    public const string HERO_REPLACE = "HeroReplace";		//替换武将

    public const string HERO_RELIVE = "HeroRelive";		// 武将重生

    public const string HERO_STRENGTHEN = "HeroStrengthen";		//武将强化

    public const string HERO_SETDOWN = "HeroSetdown";		//卸下武将

    public const string TREASURE_REPLACE = "TreasureReplace";		//替换秘宝

    public const string TREASURE_SETDOWN = "TreasureSetdown";		//卸下秘宝

    public const string TREASURE_REFINE = "TreasureRefine";        //秘宝重铸

    public const string TREASURE_STRENGTHEN = "TreasureStrengthen";		//秘宝强化

    public const string DO_HERO_STRENGTHEN = "DoHeroStrengthen";       //渡武将

    public const string DO_HERO_STRENGTHEN_SOUL = "DoHeroStrengthenSoul";    //渡1武将 转化武魂界面

    public const string DO_HERO_STRENGTHEN_SOUL_FIVE = "DoHeroStrengthenSoulFive";    //渡5武将 转化武魂界面

    public const string DROPSEARCH = "DropSearch";		//掉落查找

    public const string UPDATE_HUID = "UpdateHuid"; //更新Hero轮询界面 

    public const string CLOSE_HERO_STRENGTHEN = "CloseHeroStrengthen";

    public const string CLOSE_HERO_RELIVE = "CloseHeroRelive";
}
