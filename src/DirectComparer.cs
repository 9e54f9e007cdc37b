/*
 * Sorts DirectValue items by fields of their XmlItemDirect table row: ascending list_sort, then
 * descending quality, then ascending item_id. DirectComparer adapts this for APIs that take the
 * non-generic IComparer. It casts each object with as and hands both to the shared
 * DirectValueComparer instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//直通车按照排序，品质，itemid
public class DirectValueComparer : IComparer<DirectValue>
{
	private static DirectValueComparer mInstance = null;
	public static DirectValueComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new DirectValueComparer();
			}
			return mInstance;
		}
	}
	public int Compare (DirectValue valueA, DirectValue valueB)
	{
        XmlItemDirect xmlDirectA = XmlModel.Get<XmlItemDirect>(valueA.item_id);
        XmlItemDirect xmlDirectB = XmlModel.Get<XmlItemDirect>(valueB.item_id);
        // An item with no table row sorts after those with one.
        if (xmlDirectA == null || xmlDirectB == null) return (xmlDirectA == null).CompareTo(xmlDirectB == null);
    int num = xmlDirectA.list_sort.CompareTo(xmlDirectB.list_sort);
    if (num == 0)
    {
      // Comparing B against A makes quality descending, and item_id last gives rows with equal
      // quality a fixed order.
      num = xmlDirectB.quality.CompareTo(xmlDirectA.quality);
    }
    if (num == 0)
    {
      num = valueA.item_id.CompareTo(valueB.item_id);
    }
    return num;
	}
}

public class DirectComparer : IComparer
{
	private static DirectComparer mInstance = null;
	public static DirectComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new DirectComparer();
			}
			return mInstance;
		}
	}
	public int Compare (object objA, object objB)
	{
		// Arguments must be DirectValue, since as turns anything else into null.
		DirectValue a = objA as DirectValue;
		DirectValue b = objB as DirectValue;
		return DirectValueComparer.Instance.Compare(a, b);
	}
}
