/*
 * Plain data records for the game client, holding public fields with almost no behavior of their
 * own. None of these classes shares another's fields by inheritance except the three Copy*
 * equipment classes. Those derive from EquipItemValue and copy fields by hand to and from
 * EquipDressValue, EquipFragmentValue and EquipValue. ResourceValue is the only type marked for
 * protobuf serialization. Its ToValue and ToValueByBID turn one generic entry into a typed item
 * object, chosen by its ctype string or its bid number. When no case matches, they return the
 * ResourceValue itself. No class here keeps shared state or needs its methods called in a set
 * order.
 */
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Only fields, no logic: every int starts at 0, and self_hurt, last_win_name and listBoss stay
/// null until something assigns them, so code that reads a fresh instance must check them before
/// iterating.
/// </summary>
public class DragonBossBattleVO
{
	public int open_flag;
	public int boss_id;
	public int boss_hp;
	public int max_boss_hp;
	public int left_time;
	public string time_list;
	public int ht_add;
	public int cold_time;
	public int consume;
	/// <summary>
	/// An array rather than a list, so its length is fixed once assigned; growing it means
	/// replacing the whole array.
	/// </summary>
	public int[] self_hurt;
	public int cold_consume;
	public int auto_attack;
	public List<BossBattleLastWinName> last_win_name;
	public int inspire_time;
	public int level;
	public int reset_proc;
	public int inspir_proc;
	public int battle_status;
	public int bproc;
	public int cnum;
	public int mnum;
	public int bnum;
	public List<NewDragonBossData> listBoss;
}
public class ChangeHeroStarVO
{
	public int starGetRewardStateAndId;
	public int hasNum;
	public int starId;
}
public class DungeonGoldBuyFightData
{
	public int num;
	public int gold;
	public int proc_count;
}
public class DungeonNpcArmyInfoVO
{
	public int npc_id;
	public int is_beat;
	public int degree;
	public int fight;
	public int show;
	/// <summary>
	/// isPlay is a bool while is_beat and show are ints, so the two kinds of flag are tested
	/// differently: is_beat == 1 against isPlay directly.
	/// </summary>
	public bool isPlay;
}
public class FubenActivityListVO
{
	public int dungeon_id;
	public int proc;
	public int cost_energy;
}
public class FubenDungeonListVO
{
	public int dungeon_id;
	public int is_open;
	/// <summary>
	/// Array of per-NPC records; it stays null until assigned. The star and flag fields beside it
	/// are separate ints that nothing here ties to the array's contents.
	/// </summary>
	public DungeonNpcArmyInfoVO[] npc_info;
	public int cur_star;
	public int all_stars;
	public int[] change;
	public int isRedPoint;
}
public class FubenEliteListVO
{
	public int elite_id;
	public int is_open;
	public int search;
}
public class FubenMopUpRewardData
{
	public int silverNum;
	public int soulNum;
	public int expNum;
	public int difficulty;
	/// <summary>
	/// The item list is of the unshown ListCollection type, and it is not created here, so a new
	/// instance holds null.
	/// </summary>
	public ListCollection itemList;
}
public class FubenOrderListVO
{
	public int order;
	public string name;
	public int hero_id;
	public int level;
	public int star;
	public int type;
	public int battle_num;
	public int max_fuben_id;
	public int cuser_id;
	public string huid;
	public string family_name;
}
/// <summary>
/// FubenRewardVO has the same tid, bid, ctype, id and num fields as ResourceValue plus
/// silver_extra, but no conversion method. To reach ToValue, a caller has to copy the five shared
/// fields into a ResourceValue first.
/// </summary>
public class FubenRewardVO
{
	public int tid;
	public int bid;
	public string ctype;
	public int id;
	public int num;
	public int silver_extra;
}
public class ItemValue
{
	public int type;
	public int id;
	public int count;
}
public class NodeDifficultyData
{
	public int difficultyId;
	public string getStarDesc;
	public int soulNum;
	public int silverNum;
	public bool isBeat;
	public bool isOpen;
	public int fightCount;
	public int cdTime;
	public bool isDisplay;
	public int recommend;
}
public class RewardInfoVO
{
	/// <summary>
	/// The three arrays are independent and each may be null, so a reward display has to guard
	/// rewardinfo, spoils and luckyinfo separately.
	/// </summary>
	public FubenRewardVO[] rewardinfo;
	public FubenRewardVO[] spoils;
	public FubenRewardVO[] luckyinfo;
}
/// <summary>
/// CopyEquipDressValue mirrors EquipDressValue but sits in the EquipItemValue hierarchy, inheriting
/// etid, item_id, num and priceValue. EquipDressValue derives from nothing here, so values move
/// between them only through copy and GetEquipDressValue.
/// </summary>
public class CopyEquipDressValue : EquipItemValue
{
	public int major_type;
	public int level;
	public int hpos;

	/// <summary>
	/// Copies only when value is an EquipDressValue. A null or any other type fails the is test and
	/// leaves this object untouched without throwing. The source's num and ctime are never read, so
	/// this instance keeps its own num.
	/// </summary>
	public void copy(object value)
	{
		if (value is EquipDressValue)
		{
			EquipDressValue value2 = value as EquipDressValue;
			this.etid = value2.etid;
			this.item_id = value2.item_id;
			this.major_type = value2.major_type;
			this.level = value2.level;
			this.hpos = value2.hpos;
		}
	}

	/// <summary>
	/// Builds a fresh EquipDressValue from the five mirrored fields, so num and ctime come out as
	/// 0. Example: copy from {etid 3, item_id 50, num 2, level 4, ctime 9}, then call this. The
	/// result is {etid 3, item_id 50, num 0, level 4, ctime 0}, with major_type and hpos passed
	/// through.
	/// </summary>
	public EquipDressValue GetEquipDressValue()
	{
		return new EquipDressValue
		{
			etid = this.etid,
			item_id = this.item_id,
			major_type = this.major_type,
			level = this.level,
			hpos = this.hpos
		};
	}
}
/// <summary>
/// Every field of EquipFragmentValue already exists on the base class, so this type adds no fields
/// of its own.
/// </summary>
public class CopyEquipFragmentValue : EquipItemValue
{
	/// <summary>
	/// Same type guard as the dress copy. Here all three source fields are taken, so nothing from
	/// an EquipFragmentValue is lost.
	/// </summary>
	public void copy(object value)
	{
		if (value is EquipFragmentValue)
		{
			EquipFragmentValue value2 = value as EquipFragmentValue;
			this.etid = value2.etid;
			this.item_id = value2.item_id;
			this.num = value2.num;
		}
	}

	/// <summary>
	/// Returns a new instance of this same class carrying etid, item_id and num. priceValue is not
	/// carried over and stays false on the new object.
	/// </summary>
	public CopyEquipFragmentValue GetEquipFragmentValue()
	{
		return new CopyEquipFragmentValue
		{
			etid = this.etid,
			item_id = this.item_id,
			num = this.num
		};
	}
}
/// <summary>
/// Mirrors EquipValue except for major_type, onSuit_Count and isWash, which have no field here and
/// so cannot survive a round trip through this class.
/// </summary>
public class CopyEquipValue : EquipItemValue
{
	public int level;
	public int hero_id;
	public int hpos;
	public int sellPrice;
	public bool isNew;
	public int evolve_lv;
	public AttributeAddValue property_add;
	public AttributeAddValue wash_data;
	public ForgeEquipEvolveAddValue evolve_show;

	/// <summary>
	/// Copies only when value is an EquipValue; anything else, null included, is ignored. The three
	/// nested objects are assigned as they are, alongside the scalar fields.
	/// </summary>
	public void copy(object value)
	{
		if (value is EquipValue)
		{
			EquipValue value2 = value as EquipValue;
			this.etid = value2.etid;
			this.item_id = value2.item_id;
			this.level = value2.level;
			this.hero_id = value2.hero_id;
			this.hpos = value2.hpos;
			this.num = value2.num;
			this.sellPrice = value2.sellPrice;
			this.property_add = value2.property_add;
			this.wash_data = value2.wash_data;
			this.isNew = value2.isNew;
			this.evolve_lv = value2.evolve_lv;
			this.evolve_show = value2.evolve_show;
		}
	}

	/// <summary>
	/// Builds an EquipValue from the twelve mirrored fields. major_type, onSuit_Count and isWash
	/// stay 0, so a caller that needs them must set them on the result afterwards.
	/// </summary>
	public EquipValue GetEquipValue()
	{
		return new EquipValue
		{
			etid = this.etid,
			item_id = this.item_id,
			level = this.level,
			hero_id = this.hero_id,
			hpos = this.hpos,
			num = this.num,
			sellPrice = this.sellPrice,
			property_add = this.property_add,
			wash_data = this.wash_data,
			isNew = this.isNew,
			evolve_lv = this.evolve_lv,
			evolve_show = this.evolve_show
		};
	}
}
/// <summary>
/// Base of the three Copy* classes. None of their copy or Get methods touches priceValue, so it
/// keeps whatever a caller last assigned.
/// </summary>
public class EquipItemValue
{
	public int etid;
	public int item_id;
	public int num;
	public bool priceValue;
}
public class ItemModelValue
{
	/// <summary>
	/// Unlike most collection fields in these records, item is created with the instance, so a new
	/// ItemModelValue never holds null here.
	/// </summary>
	public ListCollection item = new ListCollection();
	public int max;
}
public class LvUpChangeValue
{
	public string afterStr;
	public string beforeStr;
}
public class SellItemValue
{
	public bool value;
	public int itid;
	public int num;
	public int sellPrice;
	public int sellType;
}
public class StarBtnValue
{
	public bool select;
	public int quality;
}
public class WashBonusesValue
{
	public string name;
	public int num;
	public int add;
	public int washAdd;
	public int max;
	public bool isBase;
	public bool isReplace;
}
public class EquipDressValue
{
	public int etid;
	public int item_id;
	public int num;
	public int major_type;
	public int level;
	public int hpos;
	/// <summary>
	/// ctime has no counterpart in CopyEquipDressValue, so it is dropped on any conversion through
	/// that class.
	/// </summary>
	public int ctime;
}
public class EquipFragmentValue
{
	public int etid;
	public int item_id;
	public int num;
}
/// <summary>
/// When ToValue or ToValueByBID creates an EquipValue, only item_id and num are set; every other
/// field starts at 0, null or false.
/// </summary>
public class EquipValue
{
	public int etid;
	public int item_id;
	public int major_type;
	public int level;
	public int hero_id;
	public int num;
	public int sellPrice;
	public int hpos;
	public AttributeAddValue property_add;
	public AttributeAddValue wash_data;
	public int onSuit_Count;
	public bool isNew;
	public int isWash;
	public ForgeEquipEvolveAddValue evolve_show;
	public int evolve_lv;
}
public class ExploreAdvValue
{
	public int idx;
	public int advid;
}
public class ExploreAreaValue
{
	public int dstatus;
	public int area_id;
	public int ctime;
	public int nexttime;
	public int adv_cout;
	public int battle_num;
	/// <summary>
	/// Null until assigned; an area with no events may hold null rather than an empty list.
	/// </summary>
	public List<ExploreEventValue> eventlist;
}
public class ExploreEventValue
{
	public int etype_id;
	public int event_id;
	public int win;
	public string fn;
	public string uname;
	public string reward;
	public int idx;
	public int hero_id;
	public int battle_num;
}
public class ExploreNodeValue
{
	public int area_id;
	public int opened;
	public int wb;
	public int wpvp;
	public int status;
	public int time;
}
public class ExploreReportValue
{
	public int etype;
	public int ak_user_id;
	public int ak_hero_id;
	public string ak_name;
	public string ak_fn_name;
	public int btime;
	public int df_user_id;
	public int df_hero_id;
	public string df_name;
	public string df_fn_name;
	public int win;
	public string battle_key;
	public string battle_type;
}
/// <summary>
/// Groups three result records. The PvP group splits further into separate win and lost
/// ExploreResultValue entries, each with its own proc and reward array.
/// </summary>
public class ExploreTotalValue
{
	public ExploreCommonValue commonlist;
	public ExploreBossValue bosslist;
	public ExplorePvPValue pvplist;
}
public class ExploreCommonValue
{
	public int proc;
	public int win;
	public ResourceValue[] reward;
}
public class ExploreBossValue
{
	public int proc;
	public int win;
	public int lost;
	public ResourceValue[] reward;
}
public class ExploreResultValue
{
	public int proc;
	public ResourceValue[] reward;
}
public class ExplorePvPValue
{
	public ExploreResultValue win;
	public ExploreResultValue lost;
}
public class FateBallValue
{
	public bool isSelected;
	public int ball_pos;
	public int ball_id;
	public bool ball_status;
}
public class FateValue
{
	public ActionResult actionResult;
	public int fate_level;
	public int star;
}
/// <summary>
/// A single type/value pair. FightingObjectinfoVO holds exactly one of these, not a list.
/// </summary>
public class FightingAttributeVO
{
	public int type;
	public int value;
}
public class FightingBattleVO
{
	public int time;
	public string key;
	public int win;
	public List<FightingBattleAwardVO> award;
}
public class FightingDayVO
{
	public ActionResult actionResult;
	public FightingInfoVO info;
	public int action;
}
/// <summary>
/// akinfo and dfinfo share one type, so both sides carry the same shape: user info, costnum, a chip
/// array and one attribute pair. battle is an array of per-round records that is null until
/// assigned.
/// </summary>
public class FightingInfoVO
{
	public FightingObjectinfoVO akinfo;
	public FightingObjectinfoVO dfinfo;
	public int ttime;
	public int win;
	public FightingBattleVO[] battle;
	public int tact;
	public int auto;
}
public class FightingItemInfoVO
{
	public int bid;
	public string ctype;
	public int id;
	public int num;
}
public class FightingMailInfoVO
{
	public string title;
	public string message;
}
public class FightingObjectinfoVO
{
	public FightingUserInfoVO info;
	public int costnum;
	public ResourceValue[] chip;
	public FightingAttributeVO attribute;
}
public class FightingUserInfoVO
{
	public int userid;
	public int heroid;
	public int power;
	public string nickname;
}
/// <summary>
/// The stat fields are floats, unlike the int stats elsewhere, so fractional values survive here.
/// </summary>
public class AttributeByHtidValue
{
	public int htid;
	public float hp;
	public float damage;
	public float phyDefend;
	public float magDefend;
}
public class EditorGridValue
{
	public string pos_1;
	public string pos_2;
}
public class FetterItemValue
{
	public int fetterId;
	public bool isReach;
	public string fetterName;
}
public class FormationEditorItemValue
{
	public string smallHero_resName;
	public int hero_tid;
	public int level;
	public int hero_pos;
}
public class FormationGenuineItemValue
{
	public GenuineValue genuine;
	public bool isEmpty;
	public bool isLock;
	public int lockLevel;
	public int hpos;
}
/// <summary>
/// All flags start false, so a new item reads as neither empty nor locked until set. Nothing links
/// isEmpty to whether hero is null, so the two must be kept consistent by whoever fills the item.
/// </summary>
public class FormationItemValue
{
	public HeroValue hero;
	public bool isSelected;
	public bool isEmpty;
	public bool isPartner;
	public bool isLock;
	public int lockLevel;
	public int hpos;
	public bool isTactics;
	public bool isLockTactics;
	public bool isStone;
	public bool isLockStone;
	public bool isCollection;
	public bool isLockCollection;
}
public class FormationPartnerItemValue
{
	public HeroValue hero;
	public string unions;
	public int maxUnion;
	public int nowAcitveUnions;
	/// <summary>
	/// A list of lists: the outer list and each inner list have to be created before anything is
	/// added, and neither exists on a new instance.
	/// </summary>
	public List<List<ParnerHeadItemValue>> parnerHeadItemData;
}
public class HeadItemValue
{
	public int index;
	public int id;
	public string head;
	public string background;
	public bool isSelected;
}
public class ParnerGroupValue
{
	public List<FormationPartnerItemValue> parnerItemData;
}
public class ParnerHeadItemValue
{
	public XmlHero hero;
	public bool isOnLine;
	/// <summary>
	/// Both strings start with fixed non-empty defaults, so a new head item already names a
	/// background and head resource. They stay that way until overwritten.
	/// </summary>
	public string background = "officer_3";
	public string head = "head_111111";
}
/// <summary>
/// A Unity component. Unity serializes the public string, but FormationItemValue is not marked
/// Serializable. headValue is therefore not saved by Unity and stays null until code assigns it.
/// </summary>
public class ParnerItemItemRenderer : MonoBehaviour
{
	public string attribute;
	public FormationItemValue[] headValue;

	private void Start()
	{
	}

	private void Update()
	{
	}
}
public class ParnerItemItemValue
{
	public List<FormationItemValue> parnerItemData;
}
public class FriendEnduraceValue
{
	public int tid;
	public int send_uid;
	public string nickname;
	public int level;
	public int btscore;
	public int status;
	public string huid;
}
/// <summary>
/// FriendsValue and MyFriendValue declare identical fields but are separate types with no
/// conversion between them, so a value of one cannot be passed where the other is expected.
/// </summary>
public class FriendsValue
{
	public int user_id;
	public string nickname;
	public int level;
	public int btscore;
	public int status;
	public int onls;
	public string huid;
}
public class MyFriendValue
{
	public int user_id;
	public string nickname;
	public int level;
	public int btscore;
	public int status;
	public int onls;
	public string huid;
}
public class GenuineVO
{
	public int cur_star;
	public int gold;
	public int max;
	/// <summary>
	/// listvo and resultvo are separate fields; resultvo is not required to be one of the list's
	/// entries, and both start null.
	/// </summary>
	public List<GenuineValue> listvo;
	public int status;
	public GenuineValue resultvo;
}
public class GenuineValue
{
	public int etid;
	public int item_id;
	public int major_type;
	public int level;
	public int num;
	public int exp;
	public int hero_id;
	public int hpos;
	public int position;
	public int item_type;
	public int shop;
	public bool check;
}
public class GhostChooseValue
{
	public int pos;
	public int targetid;
	public int status;
}
public class GhostExchangeDataValue
{
	public int exid;
	public int status;
	public int ghost_need;
	public ResourceValue reward;
}
public class GhostListValue
{
	public ActionResult actionResult;
	public int gold;
	public int cur;
	public int max;
	public int num;
	public GhostTargetListValue target;
	public int ghost_gas;
	public List<GhostChooseValue> choose;
	public int reset_num;
	public int proc_target;
}
public class GhostTargetListValue
{
	public string title;
	public List<GhostTargetValue> list;
}
public class GhostTargetValue
{
	public int pos;
	public int target;
	public int status;
}
public class FamilyDragonInfValue
{
	public int family_id;
	public string family_name;
	public int level;
	public int dragon_ball_num;
	public int crew_num;
	public int battle_num;
	public string defend_rate;
}
public class GrabLogValue
{
	public int time;
	public string nickname;
	public int enemy_family_id;
	public string enemy_family_name;
	public int win_flag;
	public int dragon_type;
	public int dragon_num;
	public string fight_side;
}
public class GrabPearlValue
{
	public ActionResult actionResult;
	public int grab_num;
	public List<FamilyDragonInfValue> family_list;
	/// <summary>
	/// Holds bare ints rather than records.
	/// </summary>
	public List<int> hostile_list;
	public int recover_time;
	public List<MyCrewInfoValue> crew_list;
	public ListCollection page_list;
}
public class MyCrewInfoValue
{
	public int user_id;
	public int img_id;
	public string nick_name;
	public int level;
	public int battle_num;
	public int call_num;
	public bool have_call;
	public int selected;
}
public class PearlToggleValue
{
	public int id;
	public int selected;

	/// <summary>
	/// Declaring any constructor removes the one C# would otherwise supply, so this empty one is
	/// what keeps new PearlToggleValue() and object initializers working.
	/// </summary>
	public PearlToggleValue()
	{
	}

	/// <summary>
	/// sel defaults to 0, so new PearlToggleValue(7) gives {id 7, selected 0}, the same as the
	/// empty constructor followed by setting id.
	/// </summary>
	public PearlToggleValue(int tid, int sel = 0)
	{
		this.id = tid;
		this.selected = sel;
	}
}
public class GrowthProjectItemValue
{
	public int level;
	public int gold;
	public int status;
}
public class GrowthProjectValue
{
	public ActionResult actionResult;
	public int get;
	public int buy;
	public string list;
}
public class HellBattleBuyVO
{
	public ActionResult actionResult;
	public int gold;
	public int has_buy;
	public int vip_lv;
	public int max_buy;
}
public class HellBattleCopyVO
{
	public int hell_id;
	public int type_level;
	public string hell_head;
	public string name;
	public int star;
	public int boss_ID;
	public int worth_coin;
}
public class HellBattleLastProperty
{
	public int total_star;
	public string add_percent;
}
public class HellBattleProperty
{
	public int type;
	/// <summary>
	/// value is a string that starts as "0" rather than null, so code reading a fresh property gets
	/// a number-shaped text instead of a null.
	/// </summary>
	public string value = "0";
}
public class HellBattleRankVO
{
	public int user_id;
	public int order_num;
	public int level;
	public int hero_id;
	public string nickname;
	public string fname;
	public int floor;
	public int total_day;
}
public class HellBattleVO
{
	public int hell_id;
	public int reset_num;
	public int relive;
	public int is_break;
	public string break_start_time;
	public int floor;
	public int total_star;
	public int consume_star;
	public int last_day_add;
	/// <summary>
	/// property, tmp_property and battleAuto are all null until assigned; tmp_property holds
	/// win-buff records with their own string value fields.
	/// </summary>
	public List<HellBattleProperty> property;
	public List<HellBattleWinBuffVO> tmp_property;
	public HellBattleLastProperty last_property;
	public List<HellBattleAutoVO> battleAuto;
}
public class HellBattleWinBuffVO
{
	public int star;
	public int type;
	public int cc;
	/// <summary>
	/// Same "0" default as HellBattleProperty.value, so fresh buffs also read as zero text.
	/// </summary>
	public string value = "0";
}
public class GetHeroListVO
{
	public List<HeroValue> herolist;
	public int max;
}
public class GetHeroPieceListVO
{
	public int etid;
	public int id;
	public int num;
}
public class HeroSaleValue
{
	public HeroValue hero;
	public bool selectFalg;
}
public class HeroCheckValue
{
	public HeroValue hero;
	public bool isSelected;
}
/// <summary>
/// Same three fields as GetHeroPieceListVO but a separate type. The converters set id and num, not
/// etid.
/// </summary>
public class HeroDebrisValue
{
	public int etid;
	public int id;
	public int num;
}
/// <summary>
/// ToValue and ToValueByBID fill only hero_id and num on a HeroValue. htid, hero_level and the
/// awaken fields stay at defaults on those converted values.
/// </summary>
public class HeroValue
{
	public int htid;
	public int hero_id;
	public string hero_name;
	public int hero_level;
	public int qua;
	public int num;
	public int physical_add;
	public int strength_add;
	public int magic_add;
	public int relive_level;
	public int is_on;
	public int nature_add;
	public int form_id;
	public int hpos;
	public int exp;
	public bool isNew;
	public bool isRevivable;
	public int awaken_lv;
	public AwakeEquipVO awaken_equip;
	public List<AwakenSkillVO> awaken_skill;
	public List<AwakenSkillVO> awaken_wash_skill;
}
public class LevelGiftVO
{
	public int flag;
	public List<ResourceValue> award;
	public int level;
}
public class LimitGiftValue
{
	public int rank;
	public LimitRewardValue[] awardVO;
}
public class LimitHeroValue
{
	public List<LimitRewardValue> newHeroVO;
	public List<LimitGiftValue> rankGiftVO;
	public List<LimitRankValue> rankListVO;
	public int remainingTime;
	public int my_rank;
	public int my_core;
	public int next_num;
	public int free_time;
	public int gold_cost;
	public string time_str;
}
public class LimitRankValue
{
	public int rank;
	public string nickname;
	public int score;
}
public class LimitRewardValue
{
	public int heroid;
	public int num;
}
public class LockDemonTowerData
{
	public int cur;
	public int max;
	public int reset_num;
	public int num;
	public int gold;
	public int status;
	public int left_time;
}
public class TowerOrderVO
{
	public int order;
	public string nickname;
	public int hero_id;
	public int level;
	public int floor;
	public int type;
	public int battle_num;
	public int cuser_id;
	public string huid;
}
public class TowerSpecialRewardData
{
	public int floor;
	public ItemValue[] itemValues;
}
public class VipPreBuyData
{
	public int type;
	public int gold;
	public int has_buy;
	public int vip_lv;
	public int max_buy;
}
public class AccountValue
{
	public string username;
	public string password;
}
public class ChannelValue
{
	public int id;
	public string name;
	public string host;
	public int port;
	public int flag;
	public bool isSelected;
}
public class UdidValue
{
	public string type;
	public int status;
	public int server_id;
	public int user_id;
	public string user_name;
	public string p_name;
	public string p_uid;
	public int p_status;
	public int is_ios_version;
	public int is_ios_update;
	public string is_ios_url;
	public string check_key;
}

public class LuxuryDrawItemVO
{
	public int type;
	public ResourceValue consume;
	public int point;
	public List<ResourceValue> list;
}
public class LuxuryDrawVO
{
	public ActionResult actionResult;
	public List<LuxuryDrawItemVO> item;
	public int scoreCur;
	public int scoreMax;
	public int levelFirCur;
	public int levelFirMax;
	public int levelTwoCur;
	public int levelTwoMax;
	public int levelThreeCur;
	public int levelThreeMax;
	public int levelSpec;
	public string time_str;
	public List<ResourceValue> item_reward;
	public int activity_id;
	public int remainingTime;
	public int type;
}
public class MailInfoValue
{
	public int id;
	public string src_name;
	public string mtitle;
	public string battle_key;
	public int mtype;
	public string text;
	public int status;
	public int ctype;
	public int mtime;
}

public class MagicBattleInfo
{
	public int ak;
	public string ak_name;
	public int ak_hero_id;
	public string ak_fn;
	public int df;
	public string df_name;
	public int df_hero_id;
	public string df_fn;
	public int id;
	public int win;
	public string battle_key;
	public int sup;
	public int round;
	/// <summary>
	/// Each battle carries its own support list, while MagicBattleReviseVO also keeps a top-level
	/// one; nothing here keeps the two in step.
	/// </summary>
	public List<MagicBattleSupport> support;
}
public class MagicBattleReviseVO
{
	public int round;
	public List<MagicBattleSupport> support;
	public List<MagicBattleInfo> battle_info;
}
public class MagicBattleSupport
{
	public int bid;
	public string ctype;
	public int id;
	public int num;
	public int bet_id;
	public int bonus;
	public int select;
}
public class MatchMagicalLastChamp
{
	public string nickname;
	public int cuid;
	public int hero_id;
	public string family_name;
	public int dress_id;
	public string pattern;
}
public class MatchMagicalMyGameVO
{
	public int hero_id;
	public int hf_user_id;
	public int hf_level;
	public string hf_nickname;
	public string hf_fname;
	public int round;
	public int win;
	public string battle_key;
}
public class MatchMagicalVO
{
	public int sign_status;
	public List<int> worship;
	public MatchMagicalLastChamp last_champ;
	public List<MatchMagicalWchamp> wchamp;
	public int lefttime;
}
public class MatchMagicalWchamp
{
	public int ctype;
	public int cnum;
	public int gtype;
	public int gcum;
}
public class MonthCardValue
{
	public ActionResult actionResult;
	public int buy_status;
	public int left_day;
	public int is_get;
	public List<ResourceValue> reward;
	public int max_day;
	public int have_pay;
	public int need_gold;
	public LuxuryMonthCardValue luxury;
}

public class MoreActivityActiveValue
{
	public int id;
	public int active;
	public int ctype;
	public int seri;
}
public class MoreActivityBtnValue
{
	public string moduleName;
	public string activityIcon;
	public string activityDisableIcon;
	public string activityName;
	public int select;
	public int status;
	public int id;
	public int remainingTime;
}
public class NoticeValue
{
	public string type;
	public string userId;
}

public class OnlineRewardVO
{
	public int action;
	public int id;
	public int reward_cd;

	public List<ResourceValue> online_award;
}
public class PresentsValue
{
	public ActionResult actionResult;
	public string aname;
	public string time_str;
	public string desc;
	public int count;
	public int next_count;
	public List<ResourceValue> can_get_reward;
}
public class RechargeRelaxAccListValue
{
	public int day;
	public int has;
	public int cgold;
	public int ngold;
	public List<ResourceValue> reward;
}
public class RechargeRelaxValue
{
	public int curDay;
	public int remainingTime;
	public string time_str;
	public ListCollection listvo;
}
/// <summary>
/// Marked for protobuf-net: only the five tagged fields are serialized. Each is matched on the wire
/// by its number, not its declaration order, which is why ctype is member 3 though declared last.
/// Renumbering a field would make earlier encoded data land in the wrong field or be skipped.
/// </summary>
[ProtoContract]
public class ResourceValue
{
	[ProtoMember(1)]
	public int tid;

	[ProtoMember(2)]
	public int bid;

	[ProtoMember(4)]
	public int id;

	[ProtoMember(5)]
	public int num;

	[ProtoMember(3)]
	public string ctype;

	/// <summary>
	/// Picks a typed object by the exact ctype string. If nothing matches, including a null ctype,
	/// which matches no case, the result is this same ResourceValue, so callers must check the
	/// runtime type of what comes back. Example: ctype "hero_fragment", id 12, num 3 gives
	/// HeroDebrisValue {id 12, num 3}.
	/// </summary>
	public object ToValue()
	{
		// Starting from this is what makes an unknown ctype fall through to returning the entry
		// unchanged instead of null.
		object obj = this;
		switch (this.ctype)
		{
		case "item_consume":
			obj = new DirectValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case "item":
			obj = new EquipValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case "item_freagment":
			obj = new EquipFragmentValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case "dress":
			// Only item_id is set, so the returned dress has num 0 whatever this entry's num is.
			obj = new EquipDressValue
			{
				item_id = this.id
			};
			break;
		case "treasure":
			obj = new TreasureValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case "treasure_freagment":
			obj = new TreasureFragmentValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case "hero":
			// The entry's id goes into hero_id, not htid.
			obj = new HeroValue
			{
				hero_id = this.id,
				num = this.num
			};
			break;
		case "hero_fragment":
			// HeroDebrisValue takes id rather than item_id, so code reading a converted fragment
			// has to use that field.
			obj = new HeroDebrisValue
			{
				id = this.id,
				num = this.num
			};
			break;
		case "genuine_energy":
			obj = new GenuineValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case "form_method":
			obj = new TacticsFragmentValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case "fushi":
			obj = new StoneValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case "awaken_equip":
			obj = new AwakeBagValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case "awaken_skill":
			// Only id is set, and AwakenSkillVO is built from this case alone; ToValueByBID has no
			// case that produces one.
			obj = new AwakenSkillVO
			{
				id = this.id
			};
			break;
		case "treasure_gem":
			obj = new TreasureStoneValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		}
		return obj;
	}

	/// <summary>
	/// Does the same kind of mapping as ToValue but keys on the bid number, using the same target
	/// types and fields. Any bid not listed, such as 0 or 9 to 11, returns this ResourceValue
	/// unchanged. Example: bid 7, id 101, num 2 gives HeroValue {hero_id 101, num 2}.
	/// </summary>
	public object ToValueByBID()
	{
		object obj = this;
		switch (this.bid)
		{
		case 6:
			obj = new DirectValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case 1:
			obj = new EquipValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case 2:
			obj = new EquipFragmentValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case 5:
			// As in the string-keyed case, only item_id is passed on for bid 5, so num is 0 on the
			// result.
			obj = new EquipDressValue
			{
				item_id = this.id
			};
			break;
		case 3:
			obj = new TreasureValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case 4:
			obj = new TreasureFragmentValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case 7:
			obj = new HeroValue
			{
				hero_id = this.id,
				num = this.num
			};
			break;
		case 8:
			obj = new HeroDebrisValue
			{
				id = this.id,
				num = this.num
			};
			break;
		case 12:
			obj = new GenuineValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case 13:
			obj = new TacticsFragmentValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case 14:
			obj = new StoneValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case 15:
			obj = new AwakeBagValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		case 16:
			obj = new TreasureStoneValue
			{
				item_id = this.id,
				num = this.num
			};
			break;
		}
		return obj;
	}
}
public class RewardCenterValue
{
	public int tid;
	public int ctype;
	public string title;
	public string content;
	public int status;
	/// <summary>
	/// mtime is a long here, while MailInfoValue keeps its mtime as an int, so values moved between
	/// the two need a cast.
	/// </summary>
	public long mtime;
	public List<ResourceValue> rewarddata;
}
/// <summary>
/// Shares bid, ctype, id and num with ResourceValue and adds sid and has, but it has no conversion
/// method of its own.
/// </summary>
public class SecretStoreItemValue
{
	public int bid;
	public string ctype;
	public int id;
	public int sid;
	public int num;
	public int has;
}
public class SecretStoreRefreshValue
{
	public ActionResult actionResult;
	public List<SecretStoreItemValue> shopList;
	public int dfrom;
}
public class SecretStoreValue
{
	public ActionResult actionResult;
	public List<SecretStoreItemValue> shopList;
	public int seyen;
	public int fnum;
	public int ctime;
	public int fcount;
	public int ngold;
	public int max;
}
public class ServiceGiftVO
{
	public int flag;
	public List<ResourceValue> award;
	public int day;
	public int type;
}
public class RechargePromptValue
{
	public string type;
	public string msg;
	public int userId;
	public int ret;
	public string payValue;
}
public class ShopGoodsValue
{
	public int shopid;
	public int bproc;
	public int proc_count;
}

/// <summary>
/// Carries nothing but hero_id; any other hero detail has to come from elsewhere.
/// </summary>
public class ShopHeroValue
{
	public int hero_id;
}
public class ShopPacksValue
{
	public XmlItemShop item;
	public int isBuy;
}
public class ShopValue
{
	public int shopid;
	public int downtime;
	public int cur_num;
	public int gold_cost;
	public int gold_cost_ten;
	public int dis;
	public int has;
	public int next_count;
}
public class VipInfoValue
{
	public string get_gift;
	public int need_gold_max;
	public int vip_lv;
	public int need_gold;
	public int point;
}
public class VipPrivilegeValue
{
	public int vip_level;
	public string vip_info;
}
public class SnatchTreasureFragValue
{
	public int fragId;
	public int fragCount;
}
public class SnatchTreasureIndianaListValue
{
	public ActionResult actionResult;
	public List<SnatchTreasureUserList> userlist;
}
public class SnatchTreasureItemValue
{
	public int treaid;
	public int tpye;
	/// <summary>
	/// frag is null until assigned and isSelected starts false, so a new entry is unselected with
	/// no fragment list.
	/// </summary>
	public List<TreasureFragmentValue> frag;
	public bool isSelected;
}
/// <summary>
/// Same five fields as ResourceValue but without protobuf attributes or ToValue. To turn it into a
/// typed object, its fields have to be copied into a ResourceValue first.
/// </summary>
public class SnatchTreasureOneKeyRewardItemInfoValue
{
	public int tid;
	public int bid;
	public string ctype;
	public int id;
	public int num;
}
