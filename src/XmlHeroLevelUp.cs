/// <summary>
/// Holds id, name and lv, which is preallocated to 150 ints as in XmlBpBexp.
/// </summary>
public class XmlHeroLevelUp
{
	public int id;
	public string name;
	public int[] lv = new int[150];
}
