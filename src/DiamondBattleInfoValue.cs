/*
 * Battle status read by the start canvas: stat, a per-second downtime countdown, and remaining
 * tries.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondBattleInfoValue {
	public ActionResult actionResult;
	public int ctime;
	public int is_cross;
	public int downtime;
	public int stat;
	public int times;
	public int driver;
	public List<DiamondBattleRankVal> driver_list;
}
