/// <summary>
/// Holds id, name, dec and select_dec strings; no behavior.
/// </summary>
public class XmlExploreAdv
{
	public int id;
	public string name;
	public string dec;
	public string select_dec;
}
