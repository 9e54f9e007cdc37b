/// <summary>
/// Event names that TreasureMapModel sends to its observers; the screens subscribe by these
/// strings. CLICK_INVITE_FRIEND is instead the event type the friend row passes to its handler.
/// </summary>
public class TreasureMapEventType
{
	public const string CLICK_INVITE_FRIEND = "ClickInviteFriend";
	public const string GET_FRIEND_SUCCEED = "GetFriendSucceed";
	public const string DELETE_SUCCEED = "DeleteSucceed";
	public const string UPDATE_SUCCEED = "UpdateSucceed";
	public const string JOIN_SUCCEED = "JoinSucceed";
	public const string QUIT_SUCCEED = "QuitSucceed";
	public const string START_SUCCEED = "StartSucceed";
	public const string INVITE_SUCCEED = "InviteSucceed";
}
