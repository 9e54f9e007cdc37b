public class FriendEventType
{
    /// <summary>
    /// The string is Check_online_user_succ, which does not follow the constant's name, so code
    /// that listens by literal must use that value.
    /// </summary>
    public const string SET_FRIEND_LIST = "Check_online_user_succ";

	/// <summary>
	/// Holds the same text as MailEventType.FRIENDS, so a comparison on the string alone cannot
	/// tell the two apart.
	/// </summary>
	public const string FRIENDS = "Friends";

	public const string FRIENDS_SEND = "Friends_send";

	public const string SEND_ENDURACE = "Send_endurace";			// 赠送按钮

	public const string SEND_ENDURACE_SUCC = "Send_endurace_succ";			// 赠送耐力成功

	public const string INTERFLOW = "Interflow";			// 切磋按钮

	public const string LEAVE_A_MESSAGE = "Leave_a_message";			// 留言按钮

	public const string LEARN = "Learn";			// 学习按钮

	public const string VIEW_INFORMATION = "View_information";			// 查看资料按钮

	public const string REMOVE_FRIEND = "Remove_friend";			// 删除好友按钮

	public const string RETURNS = "Returns";			// 返回

	public const string REMOVE_FRIEND_SUCC = "Remove_friend_succ";			// 删除好友成功

	public const string SHOW_FRIENDS_REPLY = "Show_friends_reply";			// 显示回复好友

	public const string SHOW_FRIENDS = "Show_friends";			// 切换到好友界面

	public const string RECEIVE_ENDURANCE = "Receive_endurance";			// 领取耐力

	public const string RECEIVE_ALL_ENDURANCE = "Receive_all_endurance";			// 领取所有耐力

	public const string MORE_FRIEND = "More_friend";			// 显示更多好友
}
