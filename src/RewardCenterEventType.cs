/// <summary>
/// Event names for the reward center.
/// </summary>
public class RewardCenterEventType
{
    public const string INIT_SUCCEED = "InitSucceed";       // 初始化成功

    public const string GET_SUCCEED = "GetSucceed";       // 领取成功

    public const string GET_ALL_SUCCEED = "GetAllSucceed";       // 全部领取成功
}
