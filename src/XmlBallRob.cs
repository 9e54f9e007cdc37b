/// <summary>
/// Holds three integer fields and building_change text; this class has no id field.
/// </summary>
public class XmlBallRob
{
	public int can_rob;
	public string building_change;
	public int recover_time;
	public int state_up;
}
