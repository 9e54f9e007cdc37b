/// <summary>
/// Holds an action result plus time text, name, description and an integer remainingTime.
/// </summary>
public class WelfareActivityValue
{
	public ActionResult actionResult;
	public string time_str;
	public string aname;
	public string desc;
	public int remainingTime;
}
