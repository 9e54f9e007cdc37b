/// <summary>
/// Holds id, a stacking count, name and desc; stacking defaults to zero.
/// </summary>
public class XmlBagBaseCell
{
	public int id;
	public int stacking;
	public string name;
	public string desc;
}
