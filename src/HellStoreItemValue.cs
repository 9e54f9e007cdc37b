/// <summary>
/// One store entry; has stays 0 until bought, which enables buying.
/// </summary>
public class HellStoreItemValue
{
    public int bid;
    public string ctype;
    public int id;
    public int sid;
    public int num;
    public int has;
}
