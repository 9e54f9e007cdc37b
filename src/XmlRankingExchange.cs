/// <summary>
/// Exchange entry with exchage_things text, two exchange costs, moretimes and two times limits.
/// </summary>
public class XmlRankingExchange
{
	public int id;
	public string name;
	public string exchage_things;
	public int exchange_cost;
	public int exchange_cost_hz;
	public int moretimes;
	public int times_limit_every;
	public int times_limit;
}
