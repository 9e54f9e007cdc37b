/*
 * Holds an action result, a fragment list and two counters; it has no logic of its own.
 */
using System.Collections.Generic;

public class SnatchTreasureValue
{
	public ActionResult actionResult;
	/// <summary>
	/// This list is null until it is assigned, because this class never creates it.
	/// </summary>
	public List<SnatchTreasureItemValue> fragment;
	public int times;		//抢宝物次数大于零才可以进入
	public int num;			//次数
}
