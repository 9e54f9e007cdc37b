/// <summary>
/// hell_difficulty_ is preallocated to three strings at indexes 0 to 2; the remaining fields are
/// ids, coin worth and text.
/// </summary>
public class XmlHellArmy
{
	public int id;
	public string hell_head;
	public int boss_ID;
	public int worth_coin;
	public string hell_level;
	public string reward_info;
	public string[] hell_difficulty_ = new string[3];
}
