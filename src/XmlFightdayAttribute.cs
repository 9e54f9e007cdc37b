/// <summary>
/// Holds only an id and a cost string.
/// </summary>
public class XmlFightdayAttribute
{
	public int id;
	public string cost;
}
