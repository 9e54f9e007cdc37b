/// <summary>
/// Holds id, name, skill info and icon, quality and add_attribute text.
/// </summary>
public class XmlHeroAwakenSkill
{
	public int id;
	public string name;
	public string awaken_skill_info;
	public string awaken_skill_icon;
	public int quality;
	public string add_attribute;
}
