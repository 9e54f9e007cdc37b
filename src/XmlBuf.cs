/// <summary>
/// Holds id, name, info and buf_icon_id, which is stored as a string.
/// </summary>
public class XmlBuf
{
	public int id;
	public string name;
	public string info;
	public string buf_icon_id;
}
