/// <summary>
/// Holds an id with page_position, consume, info and special_time fields, all strings.
/// </summary>
public class XmlPeentoPage
{
	public int id;
	public string page_position;
	public string gold_consume;
	public string info;
	public string special_consume;
	public string special_time;
}
