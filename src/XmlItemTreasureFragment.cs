/// <summary>
/// Here major_type is a string, unlike in the other entries shown; treasure_id is an int.
/// </summary>
public class XmlItemTreasureFragment
{
	public int id;
	public string name;
	public string info;
	public string body_img;
	public string head_icon;
	public string major_type;
	public int quality;
	public int max_stack;
	public int treasure_id;
}
