/// <summary>
/// Holds an id with info, battle_reward and zuhui kept as strings.
/// </summary>
public class XmlGvGBattle
{
	public int id;
	public string info;
	public string battle_reward;
	public string zuhui;
}
