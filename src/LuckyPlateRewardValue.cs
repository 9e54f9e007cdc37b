
/// <summary>
/// 大转盘奖励值
/// </summary>
public class LuckyPlateRewardValue
{
    public ResourceValue rewardinfo;
    /// <summary>
    /// inkey marks the slot the wheel stops on.
    /// </summary>
    public int inkey;   // 当前位置
}
