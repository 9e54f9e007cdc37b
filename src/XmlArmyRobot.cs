/// <summary>
/// Holds id, name and robot_monster_id, which is a string; fields only.
/// </summary>
public class XmlArmyRobot
{
	public int id;
	public string name;
	public string robot_monster_id;
}
