/*
 * Field holders for accumulated pay rewards, arena standings and exchange, and family buildings,
 * instances, shops, teams, members and warehouse. Most types only carry fields and nest one
 * another, such as FamilyHallValue holding BuildInfoValue and FamilyTeachInfoValue. Three add a
 * Copy that overwrites fields from another instance: ArenaDefianterInfoValue and the two family
 * shop rows. The shop rows extend ResourceValue, so their Copy also sets the inherited bid, ctype,
 * id and num.
 */
using System.Collections.Generic;
public class AccPayRewardVO{
	public int has;
    public int ngold;
    /// <summary>
    /// Each AccPayRewardVO pairs has and ngold values with its own reward list.
    /// </summary>
    public List<ResourceValue> reward;
}
public class AccPayVO{
	/// <summary>
	/// Like FamilyWarehouseValue, AccPayVO carries its ActionResult as a plain field, which
	/// ActionResult.Check can test and which reads as failure when null.
	/// </summary>
	public ActionResult actionResult;
    public int pgold;
    public string time_str;
    public List<AccPayRewardVO> listvo;
    public int remainingTime;
}
public class ArenaAthleticsValue{
	public int endus;
    public int endu_max;
    public int order_num;
    public int score;
    public int next;
    public int refeash_count;
    public int refeash_gold;
    public int rewards_level;
    public int medal;
    public int max_order;
}
public class ArenaDefianterInfoValue{
	public int userid;
    public int user_level;
    public int order_num;
    public int order_level;
    public string nickname;
    public int score;
    public int medal;
    public string defeated;
    public string hero;
    /// <summary>
    /// Untyped array, and Copy makes this instance share the source's array rather than duplicating
    /// it.
    /// </summary>
    public object[] reward;
    public string rewards_level;
    public string family_name;
    public string huid;
    
    /// <summary>
    /// Copies every field except huid, which keeps its earlier value, so a copied record can pair
    /// new data with an old huid. A null data throws.
    /// </summary>
    public void Copy(ArenaDefianterInfoValue data){
		userid = data.userid;
	    user_level = data.user_level;
	    order_num = data.order_num;
	    order_level = data.order_level;
	    nickname = data.nickname;
	    score = data.score;
	    medal = data.medal;
        defeated = data.defeated;
        hero = data.hero;
        reward = data.reward;
        rewards_level = data.rewards_level;
	    family_name = data.family_name;
    }
}
public class ArenaExchangeListValue{
	public int exid;
	public string exname;
	public int moretimes;
	public int extime;
}
public class ArenaGoodsValue{
	public int exid;
	public int num;
	public int reputation;
	public int medal;
}
public class AllocationLogValue{
	public string timestr;
	public string nickname;
	public List<ResourceValue> reward;//道具
}
public class BuildInfoValue{
	public int id;
	public int s_cost;
	public int g_cost;
	public int build_exp;
	public int per_offer;
}
public class BuildSpendValue{
	public string type;
	public int num;
}
public class ExplainHeroValue{
	public int troops_num;
    public int hero_id;
}
public class FamilyAuditValue{
	public string nickname;
	public int level;
	public int hero_id;
	public int btscore;
	public int order_num;
    public int user_id;
}
public class FamilyBigTeamValue{
	public string teamname;
    public int cur_num;
    public int max_num;
    public int level;
    public int hero_id;
    public string team_id;
    public int fid;
}
public class FamilyFuBenValue{
	public ListCollection list;
	public int suproc;
	public int curproc;
	public int max_fight;
	public int max_sup;
	public FamilyTeachInfoValue teachInfo;
}
public class FamilyFubenListValue{
	public int fuid;
	public int num;
	public int status;
}
public class FamilyHallValue{
	public List<BuildInfoValue> buildInfo;
	/// <summary>
	/// historyInfo is an untyped object array, so its entries must be cast before use.
	/// </summary>
	public object[] historyInfo;
	public int status;
	public FamilyTeachInfoValue teachInfo;
}
public class FamilyHistoryInfoValue{
	public int user_id;
	public int hero_id;
	public int level;
	public string desc;
	public int mtime;
}
public class FamilyInfoValue{
	/// <summary>
	/// family_id, family_name and the player counts repeat in FamilyListValue, which adds list-only
	/// fields such as index and have_apply.
	/// </summary>
	public  int family_id;
    public string family_name;
    public int cur_player;
    public int max_player;
    public string inner_desc;
    public string owner_name;
    public int level;
    public int allscore;
    public string huid;
    public string desc;
    //******折叠*****
    public int dball;
    public int dragon;
    //******折叠*****
    public string pattern;//军旗
}
public class FamilyListValue{
	public  int family_id;
    public string family_name;
    public int cur_player;
    public int max_player;
    public string outside_desc;
    public string owner_name;
    public int have_apply;
    public int own_lv;
    public string huid;
    public int level;
    public int index;
    public int allscore;
    public int creator_time;
    public string pattern;// 军旗
}
public class FamilyMemberInfoValue{
	public int contribute;
	public string nickname;
	public int level;
	public int hero_id;
	public int family_place;
	public int onls;
	public int btscore;
	public int order_num;
    public int user_id;
    public string build_str;
    public string huid;
}
public class FamilySelfValue{
	public FamilyInfoValue familyInfo;
    /// <summary>
    /// Holds a list here, while FamilyHallValue, FamilyShopValue and FamilyFuBenValue each hold a
    /// single FamilyTeachInfoValue.
    /// </summary>
    public List<FamilyTeachInfoValue> teachInfo;
	public int pcon;
    //******折叠*****
    public int temple;
    public int dball;
    public int dragon;
    //******折叠*****
}
/// <summary>
/// A shop row that is also a ResourceValue, so it can sit wherever a ResourceValue is expected.
/// </summary>
public class FamilyShopListCommonValue : ResourceValue{
	public int price;
    public int limit;
    public int need_level;
    public int now_level;
    public int can_buy;
    public int buy_num;
    /// <summary>
    /// Copies the six fields declared here plus the inherited bid, ctype, id and num, one
    /// assignment each. A null data throws.
    /// </summary>
    public void Copy(FamilyShopListCommonValue data){
		bid = data.bid;
	    ctype = data.ctype;
	    id = data.id;
	    num = data.num;
	    price = data.price;
	    limit = data.limit;
	    need_level = data.need_level;
		now_level = data.now_level;
		can_buy = data.can_buy;
		buy_num = data.buy_num;
	}
}
public class FamilyShopListValue : ResourceValue{
	public int price;
    public int limit;
    public int seqid;
    public int has_buy;
    /// <summary>
    /// Same pattern as the common shop row, copying seqid and has_buy in place of the level and
    /// purchase fields.
    /// </summary>
    public void Copy(FamilyShopListValue data){
		bid = data.bid;
	    ctype = data.ctype;
	    id = data.id;
	    num = data.num;
	    price = data.price;
	    limit = data.limit;
	    seqid = data.seqid;
	    has_buy = data.has_buy;
	}
}
public class FamilyShopValue{
	/// <summary>
	/// ListCollection fields here and in FamilyFuBenValue and FamilyValue hold the row lists, and
	/// these declarations do not fix their element types.
	/// </summary>
	public ListCollection shopListVO;
	public FamilyTeachInfoValue teachInfo;
	public int devote;
	public int ctime;
}
public class FamilySmallTeamValue{
	public string nickname;
	public int pri;
	public int id;
	public int userid;
	public int hero_id;
	public int level;
	public int battle_num;
	public int cur_num;
	public int max_num;
	//******折叠*****
	public int fid;
	//******折叠*****
}
public class FamilyTeachInfoValue{
	public int tid;
	public int lv;
	public int cur;
	public int max;
	public int status;
}
public class FamilyValue{
	public int can_create;
	public ListCollection listVO;
    /// <summary>
    /// Each BuildSpendValue pairs a type string with a num.
    /// </summary>
    public BuildSpendValue[] spend_list;
    public int ctime;
}
public class FamilyWarehouseValue{
	public ActionResult actionResult;
	public int have;
	/// <summary>
	/// itemListVO is a typed List of ResourceValue, unlike the ListCollection fields above.
	/// </summary>
	public List<ResourceValue> itemListVO;
}
public class FamliyFuBenStaticValue{
	public string hit_name;
	public int min_num;
	public int max_num;
	public int army_num;
	public int army_level;
}
public class ManageButtonValue{
	public string name;
	public string ctype;
}
public class ModifyMainifestoValue{
	public string text;
	public int type;
	public string title;
}
