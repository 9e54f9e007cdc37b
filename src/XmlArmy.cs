/// <summary>
/// Holds id, name and fort_id, with monster_id and boss_id stored as strings.
/// </summary>
public class XmlArmy
{
	public int id;
	public string name;
	public int fort_id;
	public string monster_id;
	public string boss_id;
}
