/// <summary>
/// Holds two string fields, damage_rate and rewards_coins, stored as plain text.
/// </summary>
public class XmlActivityCoins
{
	public string damage_rate;
	public string rewards_coins;
}
