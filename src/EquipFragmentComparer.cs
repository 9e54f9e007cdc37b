/*
 * Sorts equipment fragments so that those whose num reaches the XmlItemFragment need_part come
 * first. After that come descending quality, descending num and ascending item_id.
 * EquipFragmentComparer wraps it for non-generic IComparer sorts.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//按照碎片数量
public class EquipFragmentValueComparer : IComparer<EquipFragmentValue>
{
  private static EquipFragmentValueComparer mInstance = null;
	public static EquipFragmentValueComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new EquipFragmentValueComparer();
			}
			return mInstance;
		}
	}
	public int Compare (EquipFragmentValue valueA, EquipFragmentValue valueB)
	{
    XmlItemFragment xmlFragmentA = XmlModel.Get<XmlItemFragment>(valueA.item_id);
    XmlItemFragment xmlFragmentB = XmlModel.Get<XmlItemFragment>(valueB.item_id);
    int c = 0;
    // Example: A with num 30 and need_part 30 against B with num 10 and need_part 20 gives -1, so
    // the completable A goes first; two completable or two incomplete fragments stay 0.
    if (valueA.num >= xmlFragmentA.need_part && valueB.num < xmlFragmentB.need_part)
    {
      c = -1;
    }
    else if (valueA.num < xmlFragmentA.need_part && valueB.num >= xmlFragmentB.need_part)
    {
      c = 1;
    }
    if (c == 0)
    {
      c = xmlFragmentB.quality.CompareTo(xmlFragmentA.quality);
    }
    if (c == 0)
    {
      // Among fragments of the same quality, the larger stack comes first.
      c = valueB.num.CompareTo(valueA.num);
    }
    if (c == 0)
    {
      c = valueA.item_id.CompareTo(valueB.item_id);
    }
    return c;
	}
}

public class EquipFragmentComparer : IComparer
{
	private static EquipFragmentComparer mInstance = null;
	public static EquipFragmentComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new EquipFragmentComparer();
			}
			return mInstance;
		}
	}
	public int Compare (object objA, object objB)
	{
		EquipFragmentValue a = objA as EquipFragmentValue;
		EquipFragmentValue b = objB as EquipFragmentValue;
		return EquipFragmentValueComparer.Instance.Compare(a, b);
	}
}
