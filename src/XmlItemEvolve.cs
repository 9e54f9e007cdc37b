/// <summary>
/// Holds an id plus five string fields, including evolve_spend, add_attribute and change_id.
/// </summary>
public class XmlItemEvolve
{
	public int id;
	public string evolve_spend;
	public string evolve_exp;
	public string add_attribute;
	public string change_id;
	public string deal_dec;
}
