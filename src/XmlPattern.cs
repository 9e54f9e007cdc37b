/// <summary>
/// Holds id, name and pic, plus part_id, part_lv and part_num ints.
/// </summary>
public class XmlPattern
{
	public int id;
	public string name;
	public string pic;
	public int part_id;
	public int part_lv;
	public int part_num;
}
