/// <summary>
/// Altar entry with id, name, info, an add_attribute string and an icon name.
/// </summary>
public class XmlAttributegameAltar
{
	public int id;
	public string name;
	public string info;
	public string add_attribute;
	public string icon;
}
