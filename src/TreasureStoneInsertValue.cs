/// <summary>
/// One gem socket of the selected treasure: its 1-based pos, the refine level that opens it, and
/// the gem set in it, or null.
/// </summary>
public class TreasureStoneInsertValue
{
    public int pos;
    public bool isShow;
    public bool isLock;
    public int openLevel;
    public TreasureStoneValue treasureStone;
}
