/// <summary>
/// Plain holders for drop-search settings and a chart entry's state.
/// </summary>
public class ChartDropSearchVO{
    public int type;
    public int search_dungeon;
    public int search_stronghold;
    public int max_strong;
    public int elite;
}
public class ChartVO{
    public XmlDropSearch dropSearch;
    public int state;
}
