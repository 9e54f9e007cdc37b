/// <summary>
/// Holds an id, an integer vitality_limit and vitality_reward kept as text.
/// </summary>
public class XmlEverydayGift
{
	public int id;
	public int vitality_limit;
	public string vitality_reward;
}
