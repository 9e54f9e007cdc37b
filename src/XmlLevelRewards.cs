/// <summary>
/// Holds id, need_level and level_rewards kept as text.
/// </summary>
public class XmlLevelRewards
{
	public int id;
	public int need_level;
	public string level_rewards;
}
