/// <summary>
/// Holds id, name, info, icon and num, which is preallocated to four strings.
/// </summary>
public class XmlGemReward
{
	public int id;
	public string name;
	public string info;
	public string icon;
	public string[] num = new string[4];
}
