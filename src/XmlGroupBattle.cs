/// <summary>
/// Holds id, name, an integer type and reward text.
/// </summary>
public class XmlGroupBattle
{
	public int id;
	public string name;
	public int type;
	public string reward;
}
