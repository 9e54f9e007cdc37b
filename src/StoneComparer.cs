/*
 * Sorts StoneValue with stones that have a non-zero suit before those with suit 0. Then it orders
 * by descending quality and ascending minor_type from the XmlFushi row, and then by longer
 * wash_add first. StoneComparer wraps it for non-generic IComparer sorts.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//按套装-品质-类型-洗练条数排序
public class StoneValueComparer : IComparer<StoneValue>
{
    private static StoneValueComparer mInstance = null;
	public static StoneValueComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new StoneValueComparer();
			}
			return mInstance;
		}
	}
	public int Compare (StoneValue valueA, StoneValue valueB)
	{
		int r = 0;
		// The two ifs cannot both match, so r is -1 or 1, or stays 0 when both or neither stone
		// has a suit.
		if(valueA.suit!=0 && valueB.suit==0)
		{
			r=-1;
		}
		if(valueA.suit==0 && valueB.suit!=0)
		{
			r=1;
		}
		if(r==0)
		{
            XmlFushi fushiA = XmlModel.Get<XmlFushi>(valueA.item_id);
            XmlFushi fushiB = XmlModel.Get<XmlFushi>(valueB.item_id);
            // A stone with no table row sorts after those with one.
            if (fushiA == null || fushiB == null) return (fushiA == null).CompareTo(fushiB == null);
            r = fushiB.quality.CompareTo(fushiA.quality);
            if (r == 0)
            {
                r = fushiA.minor_type.CompareTo(fushiB.minor_type);
            }
            if (r == 0)
            {
                // No id tie-break follows, so stones equal on all four keys compare as 0.
                r = valueB.wash_add.Length.CompareTo(valueA.wash_add.Length);
            }
		}
		return r;
	}
}

public class StoneComparer : IComparer
{
	private static StoneComparer mInstance = null;
	public static StoneComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new StoneComparer();
			}
			return mInstance;
		}
	}
	public int Compare (object objA, object objB)
	{
		StoneValue a = objA as StoneValue;
		StoneValue b = objB as StoneValue;
		return StoneValueComparer.Instance.Compare(a, b);
	}
}
