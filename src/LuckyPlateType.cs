/// <summary>
/// 大转盘类型
/// </summary>
public class LuckyPlateType
{

    /// <summary>
    /// 初始化成功
    /// </summary>
    public const string INIT_SUCCEED = "InitSucceed";
    /// <summary>
    /// 抽奖成功
    /// </summary>
    public const string ROLL_LUCKY_PLATE_SUCCEED = "RollLuckyPlateSucceed";

}
