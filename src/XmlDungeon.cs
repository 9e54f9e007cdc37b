/// <summary>
/// Dungeon entry with map and cover images, next_dungeon, star and box strings, cpoint_sum,
/// dialogid, music and level_limit1. The cpoint array is preallocated to ten ints at indexes 0 to
/// 9.
/// </summary>
public class XmlDungeon
{
	public int id;
	public string name;
	public string map_image;
	public string mission_cover_image;
	public string mission_show_name;
	public int dungeon_type;
	public int next_dungeon;
	public int open_cpoint;
	public string star_level;
	public int all_stars;
	public string gold_box;
	public string silver_box;
	public string copper_box;
	public int cpoint_sum;
	public int dialogid;
	public string bgm_music;
	public int level_limit1;
	public int[] cpoint = new int[10];
}
