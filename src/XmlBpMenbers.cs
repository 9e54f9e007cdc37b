/// <summary>
/// Holds an id and lv, which is preallocated to 21 ints at indexes 0 to 20.
/// </summary>
public class XmlBpMenbers
{
	public int id;
	public int[] lv = new int[21];
}
