/// <summary>
/// Holds an id with mission title, description and target, all strings.
/// </summary>
public class XmlFuliNew
{
	public int id;
	public string mission_title;
	public string mission_des;
	public string mission_target;
}
