/*
 * Message list response, with its result check and a stat value.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondBattleMsgVO{
	public ActionResult actionResult;
	public List<DiamondBattleMsgValue> msgList;
	public int stat;
}
