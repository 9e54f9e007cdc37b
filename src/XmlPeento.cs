/// <summary>
/// Holds id, icon, base_output, base_time, extend_time, info and extend_cost text.
/// </summary>
public class XmlPeento
{
	public int id;
	public string icon;
	public int base_output;
	public int base_time;
	public int extend_time;
	public string info;
	public string extend_cost;
}
