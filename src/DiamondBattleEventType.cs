/// <summary>
/// String event keys that models raise with NotifyAnObserver and controllers subscribe to with
/// AddObserver. Each value is the constant's name in lowercase. The store model raises
/// OPEN_DIAMONDSHOP_RESULT and BUY_HELL_STORE_ITEM_SUCCEED, and the shop controller listens for
/// both.
/// </summary>
public class DiamondBattleEventType
{
	public const string GET_DIAMONDBATTLEINFO_RESULT = "get_diamondbattleinfo_result";
	public const string OPEN_DIAMONDSHOP_RESULT = "open_diamondshop_result";
	public const string BUY_HELL_STORE_ITEM_SUCCEED = "buy_hell_store_item_succeed";
	public const string SEND_DIAMOND_RESULT = "send_diamond_result";
	public const string ON_CLICK_BATTLE = "on_click_battle";
	public const string OPEN_RANK_RESULT = "open_rank_result";
	public const string OPEN_MINING_INFO_RESULT = "open_mining_info_result";
	public const string MATCH_BATTLE_RESULT = "match_battle_result";
	public const string FIGHT_RESLUT = "fight_reslut";
	public const string DRIVER_REWARD_RESULT = "driver_reward_result";
	public const string CURRENT_REWARD_RESULT = "current_reward_result";
}
