/// <summary>
/// Seven integer fields, all zero until set; there are no methods and no validation.
/// </summary>
public class TacticsValue
{
	public int tid;
	public int fid;
	public int level;
	public int exp;
	public int combine;
	public int is_on;
	public int battle_num;
}
