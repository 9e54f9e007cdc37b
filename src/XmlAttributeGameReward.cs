/// <summary>
/// Reward entry with id and exchang_num; random, name and reward are text.
/// </summary>
public class XmlAttributeGameReward
{
	public int id;
	public int exchang_num;
	public string random;
	public string name;
	public string reward;
}
