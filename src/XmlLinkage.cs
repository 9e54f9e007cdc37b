/// <summary>
/// Linkage entry with two icons, quality, open and level limits, png and effect names, levelup cost
/// and coins as text, info, cell_group and addition_pre.
/// </summary>
public class XmlLinkage
{
	public int id;
	public string name;
	public string icon;
	public string icon_1;
	public int quality;
	public int open_limit;
	public int level_limit;
	public string png;
	public string link_effect;
	public string link_brushes;
	public string levelup_cost;
	public string levelup_coins;
	public string info;
	public string tablet_effect;
	public string cell_group;
	public string addition_pre;
}
