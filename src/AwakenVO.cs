/*
 * Defines the data shapes of the awaken feature: bag contents, hero awaken state, equipped slots
 * and skill records, plus the string keys for awaken events. AwakeModel fills several of these
 * through ObjectHelper.Get from server responses, and the UI classes cast their data to them.
 */
using System.Collections.Generic;

public class AwakeBagVO
{
    public ActionResult actionResult;
    public int max;
    public List<AwakeBagValue> itemVO;
}

public class AwakeBagValue
{
    public int etid;
    public int bid;
    public string ctype;
    /// <summary>
    /// item_id is the key used to look up the awaken equipment config entry, for example to find
    /// its icon.
    /// </summary>
    public int item_id;
    public int num;
    public int major_type;
    public int place;
    public int equip;
    public int isShow;
}

/// <summary>
/// String keys shared by AwakeModel notifications and UI event handlers. Sender and receiver must
/// use the same field.
/// </summary>
public class AwakeEventType
{
    public AwakeEventType()
    {
    }

    public static string AWAKE_HERO_INFO = "awake_hero_info";
    public static string ON_CLICK_AWAKE_EQUIP = "on_click_awake_equip";
    public static string ON_CLICK_AWAKE_BAG = "on_click_awake_bag";
    public static string WASH_AWAKEN_SKILL_RESULT = "wash_awaken_skill_result";
    public static string ON_CLICK_AWAKEN_SKILL = "on_click_awaken_skill";
    public static string ON_CLICK_AWAKEN_SKILL_WASH = "on_click_awaken_skill_wash";
    public static string ON_CLICK_CHANGE_AWAKEN_SKILL = "on_click_change_awaken_skill";
    public static string ON_CLICK_AWAKEN_HERO = "on_click_awaken_hero";
    public static string ON_CLICK_AWAKEN_HERO_TO_AWAKE = "on_click_awaken_hero_to_awake";
    public static string ON_CLICK_AWAKE_EQUIP_TO_AWAKE = "on_click_awake_equip_to_awake";
    public static string ON_CLICK_AWAKE_EQUIP_TO_BUY = "on_click_awake_equip_to_buy";
    public static string DRESS_AWAKEN_ITEM_RESULT = "dress_awaken_item_result";


    public static string ON_CLICK_HERO_TO_AWAKE = "on_click_hero_to_awake";
    public static string ON_CLICK_AWAKE_EQUIP_SELL = "on_click_awake_equip_sell";

    public static string HERO_AWAKEN_RESULT = "hero_awaken_result";
    public static string REPLACE_AWAKEN_SKILL_RESULT = "replace_awaken_skill_result";
    public static string HERO_AWAKEN_CLEAR = "hero_awaken_clear";

    public static string ON_CLICK_STORE = "on_click_store";
}

public class AwakeVO
{
    public ActionResult actionResult;
    public HeroValue heroinfo;
}

public class AwakeValue
{
    public int awaken_lv;
    public AwakeEquipVO awaken_equip;
    public List<AwakenSkillVO> awaken_skill;
    public List<AwakenSkillVO> awaken_wash_skill;
}

/// <summary>
/// Equipped item ids for the four slots. DressAwakenItemCallback selects one of them by a 1-based
/// place from 1 to 4.
/// </summary>
public class AwakeEquipVO
{
    public int awaken_equip1;
    public int awaken_equip2;
    public int awaken_equip3;
    public int awaken_equip4;
}

public class AwakenSkillVO
{
    /// <summary>
    /// An id of 0 marks an empty, still-locked slot in AwakeSkillItemRenderer.
    /// </summary>
    public int id;
    public int level;
    /// <summary>
    /// 1-based slot number. It indexes the skill lists as place - 1 and is the key of the random
    /// wash config.
    /// </summary>
    public int place;
    /// <summary>
    /// Id of the pending washed skill. The wash screen matches it against the candidates to
    /// highlight the result and enable confirm.
    /// </summary>
    public int wash;
    /// <summary>
    /// Level that unlocks this slot. A positive value is shown in red on a locked slot.
    /// </summary>
    public int lvOpen;
}
