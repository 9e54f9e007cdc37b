/// <summary>
/// Holds a string id, name, open_point, point_out texts and guide_step.
/// </summary>
public class XmlOpenConditions
{
	public string id;
	public string name;
	public int open_point;
	public string point_out;
	public string point_out_desc;
	public int guide_step;
}
