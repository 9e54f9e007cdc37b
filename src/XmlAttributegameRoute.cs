/// <summary>
/// Route entry. level_style_01 is a string, while level_style is an int.
/// </summary>
public class XmlAttributegameRoute
{
	public int id;
	public string level_style_01;
	public string level_next_levelid;
	public string position;
	public int level_style;
}
