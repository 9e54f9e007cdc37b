/// <summary>
/// Holds a level id and level_num, with reward, rule and difficulty as strings.
/// </summary>
public class XmlAttributeGameLevel
{
	public int id;
	public int level_num;
	public string reward;
	public string rule;
	public string difficulty;
}
