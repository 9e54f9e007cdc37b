/// <summary>
/// Holds id, info and type, with limit and couple_group as strings.
/// </summary>
public class XmlHandbook
{
	public int id;
	public string info;
	public int type;
	public string limit;
	public string couple_group;
}
