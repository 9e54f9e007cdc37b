/// <summary>
/// Shop entry with free_time_cd, single and ten gold costs, cost_item, two times counters and gift
/// text.
/// </summary>
public class XmlHerosShop
{
	public int id;
	public string name;
	public int free_time_cd;
	public int gold_cost;
	public string cost_item;
	public int gold_cost_ten;
	public int new_special_times;
	public int special_times;
	public string gift;
}
