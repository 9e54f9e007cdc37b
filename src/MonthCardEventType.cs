/// <summary>
/// Event names for the monthly card panel.
/// </summary>
public class MonthCardEventType
{
    public const string OPEN_MONTH_PAY = "Open_month_pay";     // 打开月卡面板

	public const string GET_MONTH_PAY_REWARD = "Get_month_pay_reward";     // 领取月卡奖励

    public const string GET_MONTH_PAY_REWARD_SUCC = "Get_month_pay_reward_succ";     // 领取月卡奖励成功

	public const string TO_RECHARGE = "To_recharge";     // 去充值
}
