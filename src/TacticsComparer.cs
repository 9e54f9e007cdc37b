/*
 * Sorts TacticsValue items by descending combine, then ascending fid; TacticsComparer casts
 * objects and delegates for non-generic IComparer sorts.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//按阵法组合个数和ID排序
public class TacticsValueComparer : IComparer<TacticsValue>
{
    private static TacticsValueComparer mInstance = null;
    public static TacticsValueComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new TacticsValueComparer();
            }
            return mInstance;
        }
    }
    public int Compare (TacticsValue valueA, TacticsValue valueB)
    {
        // Comparing B against A makes combine descending: combine 3 against 1 gives -1, so A goes
        // first. Equal combine falls through to fid, which gives every pair with different fid a
        // fixed order.
        int r = valueB.combine.CompareTo(valueA.combine);
        if(r==0)
        {
            r = valueA.fid.CompareTo(valueB.fid);
        }
        return r;
    }
}

public class TacticsComparer : IComparer
{
    private static TacticsComparer mInstance = null;
    public static TacticsComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new TacticsComparer();
            }
            return mInstance;
        }
    }
    public int Compare (object objA, object objB)
    {
        TacticsValue a = objA as TacticsValue;
        TacticsValue b = objB as TacticsValue;
        return TacticsValueComparer.Instance.Compare(a, b);
    }
}
