/// <summary>
/// Entry with quality, major and minor types, suit, sell fields and max_stack as integers.
/// next_level, stat_max and the three cost fields are kept as strings.
/// </summary>
public class XmlFushi
{
	public int id;
	public string name;
	public string head_icon;
	public int quality;
	public int major_type;
	public int minor_type;
	public int suit;
	public int sell_able;
	public int sell_type;
	public int sell_num;
	public int max_stack;
	public string next_level;
	public string stat_max;
	public string perfect_cost;
	public string normal_cost;
	public string super_cost;
}
