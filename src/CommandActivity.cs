/// <summary>
/// Commands sent under Command.CMD_ACTIVITY.
/// </summary>
public enum CommandActivity
{
    CMD_GET_JIUGONGGE_INFO = 13,
    CMD_JIUGONGGE_RECY = 14,
    CMD_GET_LUXURYDRAW_INFO_RESPONSE = 15,
    CMD_EXECUTE_LUXURYDRAW = 16,
    CMD_GET_LUXURYDRAW_GIFTBAG = 18
}
