/// <summary>
/// Holds id and type, with couple_cell and attribute as strings.
/// </summary>
public class XmlHandbookCell
{
	public int id;
	public int type;
	public string couple_cell;
	public string attribute;
}
