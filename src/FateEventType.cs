/// <summary>
/// Event names for the fate screen. These values are all lowercase, unlike most other tables.
/// </summary>
public class FateEventType
{
    public const string GET_FATE_LIST_SUCCEED = "get_fate_list_succeed";

    public const string UP_FATE_LEVEL_SUCCEED = "up_fate_level_succeed";

    public const string UP_FATE_LEVEL_DEFAIL = "up_fate_level_defail";
}
