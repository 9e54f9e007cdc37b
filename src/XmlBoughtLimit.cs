/// <summary>
/// Holds id, name, relate_to, weaght, type as text, price and limit_price.
/// </summary>
public class XmlBoughtLimit
{
	public int id;
	public string name;
	public int relate_to;
	public int weaght;
	public string type;
	public int price;
	public int limit_price;
}
