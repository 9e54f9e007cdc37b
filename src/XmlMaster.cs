/// <summary>
/// Holds id, reach_target, reach_level and level_level, with level_id and level_point as strings.
/// </summary>
public class XmlMaster
{
	public int id;
	public string reach_target;
	public int reach_level;
	public int level_level;
	public string level_id;
	public string level_point;
}
