/// <summary>
/// Holds id and name, with spend_exp and get_attribute as strings.
/// </summary>
public class XmlImprovement
{
	public int id;
	public string name;
	public string spend_exp;
	public string get_attribute;
}
