/// <summary>
/// Commands sent under SocketCallbackType.ACTIVITY.
/// </summary>
public enum ActivityOP
{
    GETBOXPRESENTS = 20
}
