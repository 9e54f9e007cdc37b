/// <summary>
/// Holds id, info, an integer effect_type and effect_add as text.
/// </summary>
public class XmlFormationAdd
{
	public int id;
	public string info;
	public int effect_type;
	public string effect_add;
}
