/// <summary>
/// Event names for the recharge gift pack.
/// </summary>
public class RechargeRelaxEventType
{
    public const string OPEN_RECHARGE_RELAX_SUCC = "Open_recharge_relax_succ";		// 打开界面成功

    public const string RECEIVE_SUCCESS = "Receive_success";		// 领取成功

    public const string PREVIEW_BOX = "Preview_box";		// 预览宝箱后要做的事情
}
