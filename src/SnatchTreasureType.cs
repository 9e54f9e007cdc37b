public class SnatchTreasureType
{
    public const string GET_FRAGMENT_LIST_SUCCEED = "get_fragment_list_succeed";

    public const string GET_INDIANA_LIST_SUCCEED = "get_indiana_list_succeed";

    public const string START_STEAL_SUCCEED = "start_steal_succeed";

    public const string OPEN_NO_WAR_SUCCEED = "open_no_war_succeed";

    public const string ONE_CLICK_SUCCEED = "one_click_succeed";

    public const string FRAGMENT_SYNTHESIS_SUCCEED = "fragment_synthesis_succeed";

    /// <summary>
    /// This failure key's value is fragment_synthesis_defail, and it pairs with
    /// FRAGMENT_SYNTHESIS_SUCCEED.
    /// </summary>
    public const string FRAGMENT_SYNTHESIS_DEFAIL = "fragment_synthesis_defail";

    public const string CLICK_FRAG = "click_frag";

    public const string CLICK_SNATCH_ENEMY = "click_snatch_enemy";

    /// <summary>
    /// Resembles FormationEventType.CLICK_HEAD but is the lower-case click_head, so exact
    /// comparisons keep the two apart.
    /// </summary>
    public const string CLICK_HEAD = "click_head";

    public const string CLOSE_SNATCH_ENEMY = "close_snatch_enemy";

    public const string CLICK_BODY = "click_body";

    public const string FINISH_COMPOSE_EFFECT = "finish_compose_effect";

    public const string AFTER_CHANGE_ENEMY = "after_change_enemy";

    public const string UPDATE_TREASURE_COMPOSE_STATE = "update_treasure_compose_state";
}
