/// <summary>
/// Formation entry with images, fragment_id and fragment_nums, descriptions, original_effect,
/// quality, max_level and levelup_exp; formation_type and formation_att are kept as text.
/// </summary>
public class XmlFormation
{
	public int id;
	public string name;
	public string head_icon;
	public string swing_type;
	public string body_img;
	public int fragment_id;
	public int fragment_nums;
	public string desc;
	public string re_desc;
	public int original_effect;
	public int quality;
	public int max_level;
	public int levelup_exp;
	public string formation_type;
	public string formation_att;
}
