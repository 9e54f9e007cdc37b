/// <summary>
/// Socket dests of the fighting and first-charge features.
/// </summary>
public enum SocketCommand
{
    FIGHTING = 19,
    DAY = 25
}
