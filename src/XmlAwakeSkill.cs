/// <summary>
/// Keyed by awake_id, with name, info, and attribute type and value as strings.
/// </summary>
public class XmlAwakeSkill
{
	public int awake_id;
	public string name;
	public string info;
	public string attribute_type;
	public string attribute_value;
}
