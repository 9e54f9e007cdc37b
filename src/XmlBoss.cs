/// <summary>
/// Boss entry with id, dragon_id and two counters; ballneed, kill_reward_each and price are
/// strings.
/// </summary>
public class XmlBoss
{
	public int id;
	public int dragon_id;
	public string ballneed;
	public string kill_reward_each;
	public int times_reload;
	public int time_max;
	public string price;
}
