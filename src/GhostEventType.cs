public class GhostEventType
{
    public const string GET_GHOST_LIST_SUCCEED = "get_ghost_list_succeed";

    public const string CATCH_GHOST_SUCCEED = "catch_ghost_succeed";

    public const string CATCH_GHOST_FAILED = "catch_ghost_failed";

    public const string REFRESH_CHOOSE_SUCCEED = "refresh_choose_succeed";

    public const string OPEN_EXCHANGE_SUCCEED = "open_exchange_succeed";

    public const string GHOST_EXCHANGE_SUCCEED = "ghost_exchange_succeed";

    /// <summary>
    /// The value is fisish_ghost_effect, so a literal finish_ghost_effect would not match it.
    /// </summary>
    public const string FINISH_GHOST_EFFECT = "fisish_ghost_effect";

    public const string FINISH_GHOST_TARGET_EFFECT = "finish_ghost_target_effect";

    public const string GHOST_REFRESH_EXCHANGE = "ghost_refresh_exchange";

    public const string HAS_CAN_EXCHANGE = "has_can_exchange";

    /// <summary>
    /// The confirm click has a key distinct from RESET_CATCH_SUCCEED, which reports the finished
    /// reset.
    /// </summary>
    public const string CLICK_RESET_CATCH_CONFIRM = "click_reset_catch_confirm";

    public const string RESET_CATCH_SUCCEED = "reset_catch_succeed";

    public const string ONE_KEY_CATCH_SUCCEED = "one_key_catch_succeed";
}
