public class ModuleName
{
    public const string Common = "Common";

    public const string Controls = "Controls";
    
    public const string Login = "Login";

    public const string Load = "Load";    

    public const string Create = "Create";

    public const string Guide = "Guide";

    public const string City = "City";

    /// <summary>
    /// The value is Main, so anything keyed by this string sees Main rather than Home.
    /// </summary>
    public const string Home = "Main"; //皇宫 

    public const string Battle = "Battle";

    /// <summary>
    /// BattleTeam is a string distinct from Battle, so an exact match on Battle does not include
    /// it.
    /// </summary>
    public const string BattleTeam = "BattleTeam";

    public const string Formation = "Formation";    // 布阵

    public const string Bag = "Bag";                // 背包

    public const string Dungeon = "Dungeon";        // 副本

    /// <summary>
    /// Socket dest of the dungeon (fuben) system, not a module name.
    /// </summary>
    public const int FUBEN_SYSTEM = 4;

    public const string Equip = "Equip";

    /// <summary>
    /// Hero is capitalized here, while ResourceType.Hero is the lower-case hero, so case-sensitive
    /// comparisons keep them apart.
    /// </summary>
    public const string Hero = "Hero";

    public const string LockDemonTower = "LockDemonTower";	// 锁妖塔

    public const string Arena = "Arena";            // 竞技场

    /// <summary>
    /// Activity is the plain name, while CommonActivity, MoreActivity and the other activity
    /// modules below hold separate strings.
    /// </summary>
    public const string Activity = "Activity";

    public const string SnatchTreasure = "SnatchTreasure";          // 抢夺宝物

    /// <summary>
    /// Dress differs only in case from ResourceType.Dress, which is dress.
    /// </summary>
    public const string Dress = "Dress";       // 宝衣

    public const string BossBattle = "BossBattle"; // 关羽叛乱

    /// <summary>
    /// The value is Diaoda, without the Battle suffix the identifier carries.
    /// </summary>
    public const string DiaodaBattle = "Diaoda";     //屯令

    public const string Fate = "Fate";              //占星

    public const string Ghost = "Ghost";            //神通

    public const string MatchMagical = "MatchMagical";  //奇门遁甲

    public const string EatFruit = "EatFruit";         // 吃果子

    public const string FirstCharge = "FirstCharge";    //首冲

    public const string GrowthProject = "GrowthProject";//成长计划

    /// <summary>
    /// Shop, SecretStore, SundriesShop, HellStore and DiamondBattleStore are each separate module
    /// names.
    /// </summary>
    public const string Shop = "Shop";//商店

	public const string SecretStore = "SecretStore";//神秘商店

    public const string Dragon = "Dragon";    // 神龙探宝
    
    public const string DaoHeng = "DaoHeng";    // 道行争夺

    public const string RewardCenter = "RewardCenter"; //奖励大厅

	public const string Chart = "Chart"; //排行榜

	public const string Chat = "Chat"; //聊天

	public const string OnlineReward = "OnlineReward"; //在线奖励

	public const string Mail = "Mail"; //邮件

	public const string Friend = "Friend"; //好友

	/// <summary>
	/// TrainingEventType keys such as training_ghost are separate strings from this module name.
	/// </summary>
	public const string Training  = "Training";			// 每日训练

	public const string MoreActivity = "MoreActivity";   //更多活动

    /// <summary>
    /// The value is NewBulletinBoard, which is longer than the identifier.
    /// </summary>
    public const string BulletinBoard = "NewBulletinBoard"; //公告

    public const string ServiceGift = "ServiceGift";       // 开服基金 

    public const string LevelGift = "LevelGift";          // 等级礼包

    public const string Sign = "Sign";              // 签到

    public const string PreAnnouncement = "PreAnnouncement";        // 前瞻

    public const string Genuine = "Genuine";        // 元神 

    public const string AccPay = "AccPay";          // 累计充值

    public const string AccConsume = "AccConsume";          // 累计消费

    public const string Report = "Report";          // 统计

    public const string ActiveNum = "ActiveNum";          // 活跃度

    public const string RechargeRelax = "RechargeRelax";          // 充值大礼包--土豪大礼

    public const string Wishing = "Wishing";          // 福利大转盘 

    public const string Copper = "Copper";          // 铜钱兑换 

    public const string LimitHero = "LimitHero";            // 限时武将

    public const string ArmyGroup = "ArmyGroup";            // vip 军团商店

    public const string VipWelfare = "VipWelfare";          // vip 福利

    public const string BecomeStrong = "BecomeStrong";      // 变强

    public const string MonthCard = "MonthCard";    // 月卡系统 

    /// <summary>
    /// The value Tactics differs from ResourceType.Tactics, which is form_method.
    /// </summary>
    public const string Tactics = "Tactics";        // 阵法

    public const string HellBattle = "HellBattle";  // 地狱之门 

    public const string Fighting = "Fighting";      // 战役 

    public const string WelfareActivity = "WelfareActivity";      // 福利活动

    public const string Explore = "Explore";       // 探索

	public const string GrabPearl = "GrabPearl"; //抢夺龙珠

    /// <summary>
    /// The value is NewDragonBossBattle, while the identifier lacks the New prefix.
    /// </summary>
    public const string DragonBossBattle = "NewDragonBossBattle";       // 世界Boss战

    public const string HeroPresents = "HeroPresents";       // 赠送武将

    public const string BoxPresents = "BoxPresents";       // 赠送宝箱   

    public const string LuxuryDraw = "LuxuryDraw";       // 大奖抽奖 

    public const string Expedition = "Expedition";       // 出征   

    public const string ShareBliss = "ShareBliss";       // 福利分享  

    public const string LuckyPlate = "LuckyPlate";       // 九宫抽卡

    public const string SevenDay = "SevenDay";       // 七天登录／乱世活动头

    public const string CommonActivity = "CommonActivity";       // 通用活动头

    public const string SundriesShop = "SundriesShop"; // 杂货铺

    /// <summary>
    /// The value Stone differs from ResourceType.Stone, which is fushi.
    /// </summary>
    public const string Stone = "Stone"; // 符石

    public const string HellStore = "HellStore";    // 地狱之门商城

    public const string BoxActivity = "BoxActivity";    // 限时宝箱活动

    public const string Linkage = "Linkage";    // 联动活动

    public const string AccPayGift = "AccPayGift";   // 累充有礼

    /// <summary>
    /// Holds the same text as GlobalEventType.EQUIP_FORGE, which is also EquipForce.
    /// </summary>
    public const string EquipForce = "EquipForce";   // 炉装备

    public const string TreasureMap = "TreasureMap";    // 藏宝图

    public const string DiamondBattle = "DiamondBattle";    // 虎符令

    public const string DiamondBattleStore = "DiamondBattleStore";  // 虎符令积分商店

    /// <summary>
    /// ForgeEquip is a string separate from EquipForce above, so these two modules never share a
    /// key.
    /// </summary>
    public const string ForgeEquip = "ForgeEquip";  // 锻造专场

    public const string AbilityRank = "AbilityRank";    // 战力排行榜

    public const string GroupWar = "GroupWar";  // 乱天下活动

    public const string Awake = "Awake";        // 元神之书

    /// <summary>
    /// Holds the same text as CityEventType.HERO_SHOW_ACTIVITY.
    /// </summary>
    public const string HeroShowActivity = "HeroShowActivity";    // 武将展活动

    /// <summary>
    /// The value keeps the spelling TreasureEvoluation.
    /// </summary>
    public const string TreasureEvoluation = "TreasureEvoluation";    // 秘宝进阶

    /// <summary>
    /// Differs from ResourceType.TreasureStone, which is treasure_gem.
    /// </summary>
    public const string TreasureStone = "TreasureStone";        // 秘宝宝石

    public const string CollectActivity = "CollectActivity";    // 集齐活动

    public const string AttributeGame = "AttributeGame";    // 运营活动拼点游戏

    public const string FestivalActivity = "FestivalActivity";  //节日活动
}
