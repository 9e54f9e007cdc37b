/// <summary>
/// Defines the string keys for arena events: fetching and refreshing the challenge list, ranking
/// fights, rank and exchange lists, item exchanges and their failure, and the steps around the
/// player's own rank change and win effect. A sender and a listener match only when they use
/// exactly the same text, case included.
/// </summary>
public class ArenaEventType
{
    public const string GET_CHALLENGE_LIST_SUCC = "Get_challenge_list_succ";
    public const string REFRESH_CHALLENGE_LIST = "Refresh_challenge_list";

    public const string RANKING_FIGHT = "Ranking_fight";

    public const string GET_RANK_LIST_SUCC = "Get_rank_list_succ";

    public const string GET_EXCHANGE_LIST_SUCC = "Get_exchange_list_succ";

    public const string EXCHANGE_ITEM = "Exchange_item";
    public const string EXCHANGE_ITEM_NUM = "Exchange_item_num";


    public const string UPDATE_AREA_USER = "Update_area_user";

    public const string SHOW_HERO = "Show_hero";

    public const string CHANGE_MY_RANK = "change_my_rank";

    public const string CHANGE_MY_RANK_FINISH = "change_my_rank_finish";

    public const string MARK_MY_RANK = "mark_my_rank";

    public const string WIN_EFFECT_FINISH = "win_effect_finish";

    public const string HIDE_ARENA_RANK = "hide_arena_rank";

    public const string EXCHANGE_FAIL = "exchange_fail";
}
