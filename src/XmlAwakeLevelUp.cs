/// <summary>
/// Holds four parallel arrays, each preallocated to seven slots, so the valid indexes are 0 to 6.
/// </summary>
public class XmlAwakeLevelUp
{
	public int id;
	public string name;
	public int[] level_limit_lv = new int[7];
	public string[] spend_resouce_lv = new string[7];
	public string[] spend_oneself_lv = new string[7];
	public int[] change_charter_lv = new int[7];
}
