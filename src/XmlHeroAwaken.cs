/// <summary>
/// Holds an id with five spend and skill fields, all kept as strings.
/// </summary>
public class XmlHeroAwaken
{
	public int id;
	public string awaken_spend;
	public string special_spend;
	public string nomal_spend;
	public string add_baseskill;
	public string add_awaken_skill;
}
