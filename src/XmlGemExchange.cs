/// <summary>
/// Holds id, name, direct_id as text, and integer buy_cuilian and buy_price.
/// </summary>
public class XmlGemExchange
{
	public int id;
	public string name;
	public string direct_id;
	public int buy_cuilian;
	public int buy_price;
}
