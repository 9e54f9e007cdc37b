/// <summary>
/// Commands sent under SocketCallbackType.ARENA (the shop dest).
/// </summary>
public enum ArenaOP
{
    BUYBOX = 4,
    BOXKEYLIST = 8
}
