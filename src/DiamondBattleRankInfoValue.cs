/*
 * Ranking response; the top-rank canvas matches rankList entries by their rank.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondBattleRankInfoValue {
	public ActionResult actionResult;
	public List<DiamondBattleRankVal> rankList;
	public int order_num;
}
