/// <summary>
/// Here the id is a string, unlike most entries shown; lv is an int.
/// </summary>
public class XmlGVGZuHui
{
	public string id;
	public string name;
	public string info;
	public string logo_pic;
	public int lv;
}
