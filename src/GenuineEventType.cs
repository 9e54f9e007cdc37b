/// <summary>
/// Event names for the spirit draw, summon and exchange screens.
/// </summary>
public class GenuineEventType
{
    public const string GET_GENUINE_LIST_RESULT = "getGenuineListResult";		// 获取战魂数据

    public const string START_GENUINE_RESULT = "startGenuineResult";		// 强化结果

    public const string CALL_GENUINE_RESULT = "CallGenuineResult";		// 召唤战魂结果

    /// <summary>
    /// Sent when a draw, summon or purchase reply ends without a result to animate, so the screen
    /// enables its buttons again.
    /// </summary>
    public const string BTN_RESULT = "BtnResult";		// 恢复按钮

    public const string OPEN_CHANGE_ENERGY_RESULT = "openChangeEnergyResult";		// 战魂兑换列表
}
