/// <summary>
/// Shop entry with purchase_type, two gold costs, two times limits, show strings and
/// need_cost_change text.
/// </summary>
public class XmlItemShop
{
	public int id;
	public int purchase_type;
	public string name;
	public string desc;
	public int gold_cost_ex;
	public int gold_cost;
	public int times_limit_every;
	public int times_limit;
	public string goods_show;
	public string vip_show;
	public string need_cost_change;
}
