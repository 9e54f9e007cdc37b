/// <summary>
/// Dungeon entry with images, open_bpdungeon_lv, team_num, costs, mission_rewards, army count and
/// ids, next_bpdungeon, and army_standfor and army_show strings.
/// </summary>
public class XmlBpDungeon
{
	public int id;
	public string name;
	public string head_icon;
	public string name_image;
	public string cover_image;
	public int dungeon_type;
	public int open_bpdungeon_lv;
	public int team_num;
	public int cost_energy;
	public int general_soul;
	public int coins;
	public int army_num_simple;
	public string army_ids_simple;
	public string mission_rewards;
	public int next_bpdungeon;
	public string army_standfor;
	public string army_show;
}
