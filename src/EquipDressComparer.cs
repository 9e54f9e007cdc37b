/*
 * Sorts EquipDressValue in the same way as the equip comparer, but reads quality, qualifications
 * and id from the XmlDress row. Worn entries come before unworn ones by hpos, then come descending
 * quality, level and qualifications, then ascending row id. EquipDressComparer casts objects for
 * non-generic IComparer callers and delegates to the shared instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//按将领神兵上阵-品质-等级-ID排序
public class EquipDressValueComparer : IComparer<EquipDressValue>
{
    private static EquipDressValueComparer mInstance = null;
    public static EquipDressValueComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new EquipDressValueComparer();
            }
            return mInstance;
        }
    }
    public int Compare (EquipDressValue valueA, EquipDressValue valueB)
    {
        int r = 0;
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
            // valueC and valueD are the XmlDress rows of A and B. Every key below compares D
            // against C, or B against A, to sort descending, except the final id, which sorts
            // ascending.
            XmlDress valueC = XmlModel.Get<XmlDress>(valueA.item_id);
            XmlDress valueD = XmlModel.Get<XmlDress>(valueB.item_id);
            r = valueD.quality.CompareTo(valueC.quality);
            if (r == 0)
                r = valueB.level.CompareTo(valueA.level);
            if (r == 0)
            {
                r = valueD.qualifications.CompareTo(valueC.qualifications);
            }
            if (r == 0)
            {
                r = valueC.id.CompareTo(valueD.id);
            }
        }
        return r;
    }
}

public class EquipDressComparer : IComparer
{
    private static EquipDressComparer mInstance = null;
    public static EquipDressComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new EquipDressComparer();
            }
            return mInstance;
        }
    }
    public int Compare (object objA, object objB)
    {
        EquipDressValue a = objA as EquipDressValue;
        EquipDressValue b = objB as EquipDressValue;
        return EquipDressValueComparer.Instance.Compare(a, b);
    }
}
