/// <summary>
/// Item entry with major_type, quality, add_attribute, max_stack, waken_resolve, icon and an
/// integer buy_price.
/// </summary>
public class XmlHeroAwakenDirect
{
	public int id;
	public string name;
	public string info;
	public int major_type;
	public int quality;
	public string add_attribute;
	public int max_stack;
	public string waken_resolve;
	public string icon;
	public int buy_price;
}
