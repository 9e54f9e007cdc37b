/// <summary>
/// Holds id, name and ghost_head_icon; fields only.
/// </summary>
public class XmlGhost
{
	public int id;
	public string name;
	public string ghost_head_icon;
}
