/*
 * Data shapes for an activity reply: the activity header and countdown, plus its tiers with
 * rewards, progress counts and reward state.
 */
using System.Collections.Generic;

public class CommonActivityVO  
{
	public ActionResult actionResult;
	public string aname;
	public string time_str;
	public string desc;
	public List<CommonActivityValue> list;
	public int remainingTime;

}
public class CommonActivityValue
{
	public List<ResourceValue> list;
	public int rget;
	public int cpro;
	public int chtype;
	public int neednum;
}
