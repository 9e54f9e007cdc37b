/// <summary>
/// Set entry with an integer next_set, and suit and suit_desc as strings.
/// </summary>
public class XmlFushiSet
{
	public int id;
	public string name;
	public int next_set;
	public string suit;
	public string suit_desc;
}
