/// <summary>
/// Holds id, info, type and couple_group; the same as XmlHandbook minus limit.
/// </summary>
public class XmlHandbookTarget
{
	public int id;
	public string info;
	public int type;
	public string couple_group;
}
