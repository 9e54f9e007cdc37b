public class GrabPearlEventType
{
    /// <summary>
    /// The value spells gradon, as CHANGE_GRAB_GRADON_INFO does.
    /// </summary>
    public const string GET_GRAB_GRADON_INFO = "Get_grab_gradon_info";		//获取抢龙珠数据返回

    public const string CHANGE_GRAB_GRADON_INFO = "Change_grab_gradon_info";		//获取抢龙珠换一组数据返回

    public const string OPEN_SNATCH_WIN = "Open_snatch_win";		//打开抢龙珠窗口

    public const string OPEN_TEAM_WIN = "Open_team_win";		//打开队伍窗口

    public const string START_GRAB = "Start_grab";		//开始抢龙珠

    public const string SELECTED_TEAMMATE = "Selected_teammate";		//选中玩家

    public const string GO_PLAY = "Go_play";		// 前往游玩

    public const string OPEN_FIGHT = "Open_fight";		// 打开战斗界面前要做的事情

    public const string OPEN_LOG = "Open_log";		// 打开抢龙珠日志
}
