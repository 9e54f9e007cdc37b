public class LoginEventType
{
    public const string LOGIN_SUCCEED = "LoginSucceed";

    public const string LOGIN_FAILED = "LoginFailed";

    public const string REGISTER_SUCCEED = "RegisterSucceed";

    public const string REGISTER_FAILED = "RegisterFailed";

    /// <summary>
    /// CREATE_CHARACTER has a string distinct from the CREATE_SUCCEED and CREATE_FAILED outcome
    /// keys below.
    /// </summary>
    public const string CREATE_CHARACTER = "CreateCharacter";       // 创建角色

    public const string CREATE_SUCCEED = "CreateSucceed";

    public const string CREATE_FAILED = "CreateFailed";

    public const string ENTER_SUCCEED = "EnterSucceed";

    public const string ENTER_FAILED = "EnterFailed";

    public const string LOAD_COMPLETE = "LoadComplete";

    public const string SET_CHANNEL = "SetChannel";

    public const string CONTINUE_GAME = "ContinueGame";         // 继续游戏

    public const string CHANGE_NAME_SUCCEED = "ChangeNameSucceed";

    public const string RESET_LOGIN = "ResetLogin";         //游客重复登录进行连续登录
}
