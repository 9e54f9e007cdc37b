/// <summary>
/// Event names for the wishing wheel.
/// </summary>
public class WishingEventType
{
    public const string GET_WISHING_DATA_SUCCESS = "get_wishing_data_success";		// 获取福利转盘数据成功

    public const string GET_WISHING_AWARD_SUCCESS = "get_wishing_award_success";		// 获取福利转盘奖励数据成功

    public const string GET_WISHING_AWARD_FAILURE = "get_wishing_award_failure";		// 获取福利转盘奖励数据失败

    /// <summary>
    /// Sent after a spin finishes and the rewards have been reordered, so the wheel redraws in the
    /// new order.
    /// </summary>
    public const string FINISH_ONE_WISHING_ROLLING = "finish_one_wishing_rolling";		// 完成一次转盘对奖励重新排序后刷新 
}
