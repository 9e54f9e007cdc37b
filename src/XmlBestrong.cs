/// <summary>
/// Entry with id, level_limit, text fields, show_icon, module name and type, and sort.
/// </summary>
public class XmlBestrong
{
	public int id;
	public string discriminate;
	public int level_limit;
	public string info;
	public string item_info;
	public int show_icon;
	public string logic_info;
	public string module_name;
	public int module_type;
	public int sort;
}
