/// <summary>
/// Event names for VIP welfare.
/// </summary>
public class VipWelfareEventType
{
    public const string GET_VIP_WELFARE_DATA_SUCCESS = "get_vip_welfare_data_success";		//获取福利数据成功

    public const string GET_VIP_WELFARE_REWARD_SUCCESS = "get_vip_welfare_reward_success";		//获取福利奖励数据成功
}
