/// <summary>
/// Keyed by day_id, with up_rewards text, an integer total_recharge and recharge_rewards.
/// </summary>
public class XmlLoginGift
{
	public int day_id;
	public string up_rewards;
	public int total_recharge;
	public string recharge_rewards;
}
