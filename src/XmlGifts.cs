/// <summary>
/// Holds id, name and an integer gift_type; no behavior.
/// </summary>
public class XmlGifts
{
	public int id;
	public string name;
	public int gift_type;
}
