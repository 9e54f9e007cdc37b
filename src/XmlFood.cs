/// <summary>
/// Food item entry. Its types, quality, sell fields, max_stack and award_gifts are integers; name,
/// info and icon are text.
/// </summary>
public class XmlFood
{
	public int id;
	public string name;
	public string info;
	public string head_icon;
	public int major_type;
	public int quality;
	public int sell_able;
	public int sell_type;
	public int sell_num;
	public int max_stack;
	public int award_gifts;
}
