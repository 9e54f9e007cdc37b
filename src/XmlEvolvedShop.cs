/// <summary>
/// Holds an id, spend_type as text and an integer spend_num, the same fields as XmlHellShop and
/// XmlGvGShop.
/// </summary>
public class XmlEvolvedShop
{
	public int id;
	public string spend_type;
	public int spend_num;
}
