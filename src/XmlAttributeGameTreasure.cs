/// <summary>
/// Holds an id with random and reward strings; nothing here parses them.
/// </summary>
public class XmlAttributeGameTreasure
{
	public int id;
	public string random;
	public string reward;
}
