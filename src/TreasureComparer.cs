/*
 * Sorts TreasureValue with equipped treasures (hpos above zero) first. Then it orders by
 * descending quality, level and qualifications, and finally by ascending XmlItemTreasure row id.
 * TreasureComparer casts objects for non-generic IComparer sorts and delegates to the shared
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//按将领宝物上阵-品质-等级-ID排序
public class TreasureValueComparer : IComparer<TreasureValue>
{
    private static TreasureValueComparer mInstance = null;
	public static TreasureValueComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new TreasureValueComparer();
			}
			return mInstance;
		}
	}
	public int Compare (TreasureValue valueA, TreasureValue valueB)
	{
		int r = 0;
		// A mixed hpos pair decides at once, for example 1 against 0 gives -1; otherwise the table
		// keys below decide.
		if(valueA.hpos>0 && valueB.hpos==0)
		{
			r=-1;
		}
		else if(valueA.hpos==0 && valueB.hpos>0)
		{
			r=1;
		}
		if(r==0)
		{
            XmlItemTreasure treasureA = XmlModel.Get<XmlItemTreasure>(valueA.item_id);
            XmlItemTreasure treasureB = XmlModel.Get<XmlItemTreasure>(valueB.item_id);
            // A treasure with no table row sorts after those with one.
            if (treasureA == null || treasureB == null) return (treasureA == null).CompareTo(treasureB == null);
			// Quality and qualifications come from the table row while level comes from the owned
			// treasure, so treasures of the same item are split by level.
			r = treasureB.quality.CompareTo(treasureA.quality);
			if(r==0)
				r = valueB.level.CompareTo(valueA.level);
			if(r==0)
			{
				r = treasureB.qualifications.CompareTo(treasureA.qualifications);
			}
			if(r==0)
			{
				r = treasureA.id.CompareTo(treasureB.id);
			}
		}
		return r;
	}
}

public class TreasureComparer : IComparer
{
	private static TreasureComparer mInstance = null;
	public static TreasureComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new TreasureComparer();
			}
			return mInstance;
		}
	}
	public int Compare (object objA, object objB)
	{
		TreasureValue a = objA as TreasureValue;
		TreasureValue b = objB as TreasureValue;
		return TreasureValueComparer.Instance.Compare(a, b);
	}
}
