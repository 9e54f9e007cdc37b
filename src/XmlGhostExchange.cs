/// <summary>
/// Holds id, exchange_quality, exchange_gitem as text and an integer ghost_need.
/// </summary>
public class XmlGhostExchange
{
	public int id;
	public int exchange_quality;
	public string exchange_gitem;
	public int ghost_need;
}
