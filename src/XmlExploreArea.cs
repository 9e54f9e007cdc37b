/// <summary>
/// Area entry with two open_need ints, dropshow strings, fighting_adv, picture names and
/// area_basis.
/// </summary>
public class XmlExploreArea
{
	public int id;
	public string name;
	public int open_need1;
	public int open_need2;
	public string boss_dropshow;
	public string explore_dropshow;
	public int fighting_adv;
	public string area_pic;
	public string area_image;
	public int area_basis;
}
