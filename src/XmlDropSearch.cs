/// <summary>
/// Holds id, name, major_type, race and minor_type, search_dungeon text and if_god.
/// </summary>
public class XmlDropSearch
{
	public int id;
	public string name;
	public int major_type;
	public int race;
	public int minor_type;
	public string search_dungeon;
	public int if_god;
}
