/*
 * One mine's data: position, resource, coordinates and a time that defaults to 30.
 */
using UnityEngine;

public class DiamondBattleMineVal {
	public int pos;
	public ResourceValue sw;
	public int qa;
	public int xPos;
	public int yPos;
	public int time = 30;
	public int getDiamond;
	public int outLine;
}
