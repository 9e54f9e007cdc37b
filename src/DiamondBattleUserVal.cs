/*
 * Per-user mine record: mine id, position, given resource and ctime.
 */
using UnityEngine;

public class DiamondBattleUserVal {
	public int mine_id;
	public int pos;
	public ResourceValue giveinfo;
	public int ctime;
}
