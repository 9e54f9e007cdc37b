/*
 * One ranking entry; headid is numeric text that renderers parse, and rank picks the sprites.
 */
using UnityEngine;

public class DiamondBattleRankVal {
	public string headid;
	public string serverid;
	public string familyName;
	public string nickname;
	public int goldNum;
	public string pattern;
	public int rank;
	public float delay;
}
