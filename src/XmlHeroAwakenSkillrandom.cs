/// <summary>
/// Holds an id and two spend strings, clear_awaken_spend and awaken_spend.
/// </summary>
public class XmlHeroAwakenSkillrandom
{
	public int id;
	public string clear_awaken_spend;
	public string awaken_spend;
}
