/// <summary>
/// One member entry of small_team, as SetData stores it and TreasureMapUser reads it.
/// </summary>
public class TreasureMapUserValue
{
	public string nickname;
	public int pri;
	public int id;
	public int userid;
	public int hero_id;
	public int level;
	public int battle_num;
	public int fid;
	public string fname;
}
