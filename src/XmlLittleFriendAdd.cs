/// <summary>
/// Holds id, info, an integer qualifications, and advanced and strengthen strings.
/// </summary>
public class XmlLittleFriendAdd
{
	public int id;
	public string info;
	public int qualifications;
	public string advanced;
	public string strengthen;
}
