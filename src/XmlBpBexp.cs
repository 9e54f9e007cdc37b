/// <summary>
/// Holds an id, a name and lv, which is preallocated to 150 ints at indexes 0 through 149.
/// </summary>
public class XmlBpBexp
{
	public int id;
	public string name;
	public int[] lv = new int[150];
}
