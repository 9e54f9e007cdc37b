/// <summary>
/// Plain record of a collect entry's level, activation, cost and buff.
/// </summary>
public class CollectInfoVO{
    public int id;
    public int level;
    public int activate;
    public int need_num;
    public string buff;
    public string type;
    public int sliver;
    public int redDot;
}
