/// <summary>
/// Keyed by exchang_id, with price and sell_rewards as text and an integer sell_sum.
/// </summary>
public class XmlExchange
{
	public int exchang_id;
	public string price;
	public string sell_rewards;
	public int sell_sum;
}
