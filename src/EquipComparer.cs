/*
 * Sorts EquipValue with equipped items (hpos above zero) before unequipped ones. Then it orders by
 * descending quality, level and qualifications, and finally by ascending table id. EquipComparer
 * forwards non-generic IComparer calls to it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//按将领装备上阵-品质-等级-ID排序
public class EquipValueComparer : IComparer<EquipValue>
{
	private static EquipValueComparer mInstance = null;
	public static EquipValueComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new EquipValueComparer();
			}
			return mInstance;
		}
	}
	public int Compare (EquipValue valueA, EquipValue valueB)
	{
		int r = 0;
		// Only a mixed pair decides here: hpos 2 against 0 gives -1, while two positive hpos
		// values or two zeros stay 0 and fall through to the table keys.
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
            XmlItemArm equipA = XmlModel.Get<XmlItemArm>(valueA.item_id);
            XmlItemArm equipB = XmlModel.Get<XmlItemArm>(valueB.item_id);
            r = equipB.quality.CompareTo(equipA.quality);
            if (r == 0)
                r = valueB.level.CompareTo(valueA.level);
            if (r == 0)
            {
                r = equipB.qualifications.CompareTo(equipA.qualifications);
            }
            if (r == 0)
            {
                // Ties end on the XmlItemArm row id rather than an instance id, so two copies of
                // the same item compare as 0.
                r = equipA.id.CompareTo(equipB.id);
            }
		}
		return r;
	}
}

public class EquipComparer : IComparer
{
	private static EquipComparer mInstance = null;
	public static EquipComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new EquipComparer();
			}
			return mInstance;
		}
	}
	public int Compare (object objA, object objB)
	{
		EquipValue a = objA as EquipValue;
		EquipValue b = objB as EquipValue;
		return EquipValueComparer.Instance.Compare(a, b);
	}
}
