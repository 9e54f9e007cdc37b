/// <summary>
/// Socket dests and the tower's commands.
/// </summary>
public class SocketDataDefine
{
    public enum HandlerType
    {
        TOWER = 8,
        /// <summary>
        /// Dest of the server's pushes (101 and up).
        /// </summary>
        PUSH = 100
    }

    /// <summary>
    /// Commands under HandlerType.TOWER; 3 is the tower fight that BattleModel sends.
    /// </summary>
    public enum TowerCallType
    {
        GETTOWERLIST = 1,
        RESETTOWER = 2,
        WIPEOUTTOWER = 4,
        TOWERRANKLIST = 5,
        BUYCHALLENGETOWER = 6,
        STOPWIPETOWER = 7,
        PREBUYTOWER = 8,
        BUYTOWERRESET = 9
    }
}
