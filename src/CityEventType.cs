/// <summary>
/// Defines the city screen's string event keys as public constants. Because they are const, each
/// value is compiled into its callers, so changing a value needs every user rebuilt.
/// </summary>
public class CityEventType
{
    public const string UPDATE_VISIBLE = "UpdateVisible";
    
    public const string UPDATE_ENABLE = "UpdateEnable";

    public const string UPDATE_FLAG = "UpdateFlag";

    public const string UPDATE_TIME = "UpdateTime";

    public const string UPDATE_NEW = "UpdateNew";

    public const string SHOW_INVITE = "ShowInvite";     // 显示主动寻求邀请按钮

    public const string HIDE_INVITE = "HideInvite";

    /// <summary>
    /// Holds the same text as ModuleName.HeroShowActivity.
    /// </summary>
    public const string HERO_SHOW_ACTIVITY = "HeroShowActivity";

    public const string HERO_SHOW_ACTIVITY_LEVEL = "HeroShowActivityLevel";

    public const string GET_INVITE_TIMES_SUCCEED = "GetInviteTimesSucceed";     // 获取寻求邀请剩余次数成功
}
