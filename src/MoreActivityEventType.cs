/// <summary>
/// Event names for the more-activities panel.
/// </summary>
public class MoreActivityEventType
{
    public const string INIT_MORE_ACTIVITY_SUCC = "Init_more_activity_succ";		//初始化成功

    public const string CLICK_ACTIVITY_BUTTON = "Click_activity_button";		//点击活动按钮

    public const string CHANGE_ACTIVITY = "ChangeActivity";		//切换活动
}
