/// <summary>
/// Shop item with two exchange costs, quality, pic, dec and open_lv.
/// </summary>
public class XmlExploreShop
{
	public int id;
	public string name;
	public int exchange_cost;
	public int exchange_costyb;
	public int quality;
	public string pic;
	public string dec;
	public int open_lv;
}
