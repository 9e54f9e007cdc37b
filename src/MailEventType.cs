public class MailEventType
{
    public const string GET_MAIL_LIST_SUCC = "Get_mail_list_succ";      // 获得邮件列表成功

    public const string CLICK_GO_TO_ARENA = "Click_go_to_arena";        // 点击去竞技场挑战

    public const string CLICK_GO_TO_INDIANA = "Click_go_to_indiana";    // 点击去夺宝
    public const string CLICK_FRIEND_REPLY = "Click_friend_reply"; //点击邮件回复

    /// <summary>
    /// Holds the same text as FriendEventType.FRIENDS, so string-only comparisons treat them as one
    /// key.
    /// </summary>
    public const string FRIENDS = "Friends";

    public const string GANG_INVITE = "Gang_invite";

    public const string SEND_NEW_MAIL = "Send_new_mail";        // 发送新邮件

    public const string GET_MORE_MAIL = "Get_more_mail";        // 获取更多邮件

    public const string NO_MAIL = "No_mail";              // 没有邮件

    public const string UPDATE_MAIL = "Update_mail";        // 更新邮件

}
