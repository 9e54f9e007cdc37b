/// <summary>
/// Socket dests (module ids) named by the older models; each value is the dest that the other
/// models send with literal numbers for the same module.
/// </summary>
public enum SocketCallbackType
{
    ITEM = 3,
    ARENA = 22,
    ACTIVITY = 24,
    BOWER = 29
}
