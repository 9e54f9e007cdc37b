/// <summary>
/// ability rank value.
/// </summary>
public class AbilityRankValue {

	/// <summary>
	/// This is one row of the listvo list in the ranking reply.
	/// </summary>
	public int order;
	public string name;
	public string family_name;
	public int hero_id;
	public int level;
	public int cuser_id;
	public int battle_num;
}
