/// <summary>
/// Event names for the preview announcement panel.
/// </summary>
public class PreAnnouncementEventType
{
    public const string OPEN_PRE_ANNOUNCEMENT = "Open_pre_announcement";		// 打开面板

    public const string OPEN_FRONTT = "Open_frontt";		// 打开面板后要做的事 
}
