/// <summary>
/// Commands sent under SocketCommand.DAY.
/// </summary>
public enum DayProtocol
{
    DAY_OPEN_FIRSTPAY = 8
}
