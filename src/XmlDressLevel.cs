/// <summary>
/// Holds an id and LV, a string array preallocated to 100 entries.
/// </summary>
public class XmlDressLevel
{
	public int id;
	public string[] LV = new string[100];
}
