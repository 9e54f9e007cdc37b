/*
 * Adapts SundriesShopItemComparer to the non-generic IComparer interface through a lazily created
 * shared Instance, casting both objects to SundriesShopItemValue with as before delegating.
 */
using System.Collections;
using System.Collections.Generic;

public class SundriesShopItemValueComparer : IComparer
{
	private static SundriesShopItemValueComparer mInstance = null;
	public static SundriesShopItemValueComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new SundriesShopItemValueComparer();
			}
			return mInstance;
		}
	}
	public int Compare (object objA, object objB)
	{
		SundriesShopItemValue a = objA as SundriesShopItemValue;
		SundriesShopItemValue b = objB as SundriesShopItemValue;
		return SundriesShopItemComparer.Instance.Compare(a, b);
	}
}
