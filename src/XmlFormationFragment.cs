/// <summary>
/// Fragment entry carrying formation_id, formation_exp, quality, and fargment_dec and fargment_pic
/// strings.
/// </summary>
public class XmlFormationFragment
{
	public int id;
	public string name;
	public int major_type;
	public int quality;
	public int formation_exp;
	public int formation_id;
	public string fargment_dec;
	public string fargment_pic;
}
