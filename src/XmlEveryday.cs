/// <summary>
/// Daily entry with level and mission limits, an integer main_reward, show_minor, minor_reward
/// text, and logic and module fields.
/// </summary>
public class XmlEveryday
{
	public int id;
	public string discriminate;
	public int level_limit;
	public string mission_info;
	public int mission_limit;
	public int main_reward;
	public int show_minor;
	public string minor_reward;
	public string logic_info;
	public string module_name;
	public int module_type;
}
