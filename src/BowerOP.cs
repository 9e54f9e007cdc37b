/// <summary>
/// Commands sent under SocketCallbackType.BOWER (the news board).
/// </summary>
public enum BowerOP
{
    GETINFORMATION = 1
}
