/// <summary>
/// Three ints: id, spend_type and spend_num; unlike the shop entries, spend_type is not text here.
/// </summary>
public class XmlMystery
{
	public int id;
	public int spend_type;
	public int spend_num;
}
