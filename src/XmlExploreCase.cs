/// <summary>
/// Case entry with area_id and type_id, boss_id as text, quality, mon_power and boss_img.
/// </summary>
public class XmlExploreCase
{
	public int id;
	public string name;
	public int area_id;
	public int type_id;
	public string case_dec;
	public string boss_id;
	public int quality;
	public int mon_power;
	public string boss_img;
}
