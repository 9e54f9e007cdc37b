/// <summary>
/// Holds id, info, an integer reward_type and rank_reward text.
/// </summary>
public class XmlGvGPerson
{
	public int id;
	public string info;
	public int reward_type;
	public string rank_reward;
}
