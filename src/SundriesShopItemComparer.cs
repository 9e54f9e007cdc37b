using System.Collections.Generic;

//按可兑换-ID排序
public class SundriesShopItemComparer : IComparer<SundriesShopItemValue>
{
	private static SundriesShopItemComparer mInstance = null;
	public static SundriesShopItemComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new SundriesShopItemComparer();
			}
			return mInstance;
		}
	}
	/// <summary>
	/// Goods with exchanges left (hnum above 0) come first, then ascending id.
	/// </summary>
	public int Compare (SundriesShopItemValue valueA, SundriesShopItemValue valueB)
	{
		int r = 0;
		if(valueA.hnum>0 && valueB.hnum<=0)
		{
			r=-1;
		}
		else if(valueA.hnum<=0 && valueB.hnum>0)
		{
			r=1;
		}
		if(r==0)
		{
			r = valueA.id.CompareTo(valueB.id);
		}
		return r;
	}
}
