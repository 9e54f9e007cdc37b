/// <summary>
/// Event name that opens the first-purchase window.
/// </summary>
public class FirstChargeEventType
{
    public const string OPEN_FIRST_PAY = "Open_first_pay";     //打开首冲窗口
}
