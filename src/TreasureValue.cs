/*
 * Treasure record. Each instance gets its own empty listStone at construction, so callers can add
 * stones without creating the list first.
 */
using System.Collections.Generic;

public class TreasureValue
{
	public int etid;
	public int item_id;
	public int num;
	public int level;
	public int hero_id;
	public int refine;
	public int exp;
	public int major_type;
	public int hpos;
	public List<TreasureStoneValue> listStone = new List<TreasureStoneValue>();

	public bool isNew;
}
