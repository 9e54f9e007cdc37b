/// <summary>
/// Gem entry with major_type and type ints, quality, add_attribute text, up_id and icon.
/// </summary>
public class XmlItemTreasureGem
{
	public int id;
	public string name;
	public int major_type;
	public int type;
	public int quality;
	public string add_attribute;
	public int up_id;
	public string icon;
}
