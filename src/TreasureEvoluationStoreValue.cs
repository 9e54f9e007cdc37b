using UnityEngine;
using System.Collections.Generic;


public class TreasureEvoluationStoreValue
{
	public ActionResult actionResult;
	public List<TreasureEvoluationStoreItemValue> shopList;
	/// <summary>
	/// 下次刷新的时间
	/// </summary>
	public int ctime;
	/// <summary>
	/// 免费刷新的次数
	/// </summary>
	public int fcount;
	/// <summary>
	/// 最多刷新次数
	/// </summary>
	public int max;
	/// <summary>
	/// Gold cost of one paid refresh; the store divides by it.
	/// </summary>
	public int ngold;

}
