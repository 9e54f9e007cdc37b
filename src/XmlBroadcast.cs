/// <summary>
/// Holds an id and a content string; nothing else.
/// </summary>
public class XmlBroadcast
{
	public int id;
	public string content;
}
