/// <summary>
/// Achievement entry: id, level_limit, text fields, and module name and type; no behavior.
/// </summary>
public class XmlAchievement
{
	public int id;
	public string discriminate;
	public int level_limit;
	public string title;
	public string achievement_info;
	public string achievement_limit;
	public string reward;
	public string logic_info;
	public string module_name;
	public int module_type;
}
