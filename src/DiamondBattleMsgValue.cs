/*
 * Holds one message entry as a single record string.
 */
using UnityEngine;

public class DiamondBattleMsgValue {
	public string record;
}
