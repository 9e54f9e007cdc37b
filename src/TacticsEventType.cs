/// <summary>
/// String keys for tactics model notifications. The controllers shown here observe MOVE_TO_BODY,
/// COMPOSE_SUCCEED and ACTIVE_SUCCEED.
/// </summary>
public class TacticsEventType
{
    public const string MOVE_TO_BODY = "MoveToBody";
    public const string ADD_ABSORPTION = "AddAbsorption";
    public const string CLOSE_POPUP = "ClosePopup";

    public const string COMPOSE_SUCCEED = "ComposeSucceed";
    public const string ACTIVE_SUCCEED = "ActiveSucceed";
    public const string STRENGTHEN_SUCCEED = "StrengthenSucceed";
    public const string ABSORB_SUCCEED = "AbsorbSucceed";
}
