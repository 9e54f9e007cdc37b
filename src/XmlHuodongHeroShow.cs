/// <summary>
/// Holds id, name and huodongid, show and gift as text, and realid.
/// </summary>
public class XmlHuodongHeroShow
{
	public int id;
	public string name;
	public int huodongid;
	public string show;
	public string gift;
	public int realid;
}
