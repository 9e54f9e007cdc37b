/// <summary>
/// Keyed by ranking, with rewards_level, next_ranking and two rewards item strings.
/// </summary>
public class XmlRankingDrops
{
	public int ranking;
	public int rewards_level;
	public string rewards_item;
	public int next_ranking;
	public string next_rewards_item;
}
