/// <summary>
/// Dungeon entry with id, name, image names, type, costs and rewards, army ids in one string,
/// fight_times and open_lv; it has no methods.
/// </summary>
public class XmlActivityDungeon
{
	public int id;
	public string name;
	public string head_icon;
	public string name_image;
	public string cover_image;
	public int dungeon_type;
	public int cost_energy;
	public int general_soul;
	public int coins;
	public string army_ids_simple;
	public int fight_times;
	public string fire_scene;
	public string fire_music;
	public int open_lv;
}
