/// <summary>
/// Holds an action result, time fields, current and maximum counts, two gold amounts and a notice
/// array.
/// </summary>
public class WishingValue
{
	public ActionResult actionResult;
	public int remainingTime;
	public string time_str;
	public int curNum;
	public int maxNum;
	public int goldConsume;
	public int goldRestore;
	public string[] notice;
}
