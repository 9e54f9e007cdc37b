/// <summary>
/// Plain data for the expedition screens: event name strings (the node and user-info views send the
/// same "ClickBody", "ClickChest" and "ClickFight" literals), one floor's opponent with its hero
/// list, and the whole expedition state holding the floor array.
/// </summary>
public class ExpeditionEventType
{
	public const string INIT_SUCCEED = "InitSucceed";
	public const string FIGHT_SUCCEED = "FightSucceed";
	public const string GET_REWARD_SUCCEED = "GetRewardSucceed";
	public const string BUY_TIMES_SUCCEED = "BuyTimesSucceed";
	public const string RESET_FIGHT_SUCCEED = "ResetFightSucceed";

	public const string CLICK_BODY = "ClickBody";
	public const string CLICK_CHEST = "ClickChest";
	public const string CLICK_FIGHT = "ClickFight";
}

public class ExpeditionHeroValue
{
	public int hero_id;
	public int is_show;
}

public class ExpeditionNodeValue
{
	public int df_userid;
	public int floor_id;
	public int battle_num;
	public int level;
	public string nickname;
	public string fname;
	public int is_beat;
	public int open;
	/// <summary>
	/// In UIExpeditionNode, 0 draws the closed chest sprite and any other value the open one; 1
	/// also turns on the effect and 2 greys the chest.
	/// </summary>
	public int box;
	public ExpeditionHeroValue[] maginfo;
}

public class ExpeditionValue
{
	public ExpeditionNodeValue[] floorinfo;
	public int is_break;
	public int dreset;
	public int bnum;
	public int rnum;
}
