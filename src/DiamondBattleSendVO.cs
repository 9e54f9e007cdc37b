/*
 * Send payload: a mine id, the mine list, and a time that defaults to 30.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondBattleSendVO {
	public int mine_id;
	public List<DiamondBattleMineVal> mine_info;
	public ActionResult actionResult;
	public int time = 30;
}
