/*
 * Sorts gem values for gem lists through one shared IComparer instance, reading each gem's quality
 * and type from the XML table by item id.
 */
using System.Collections;

//按品质-类型-ID排序
public class TreasureStoneComparer : IComparer
{
	private static TreasureStoneComparer mInstance = null;
	public static TreasureStoneComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new TreasureStoneComparer();
			}
			return mInstance;
		}
	}
	/// <summary>
	/// Higher quality first, then ascending gem type, then ascending item id.
	/// </summary>
	public int Compare (object objA, object objB)
	{
		TreasureStoneValue valueA = objA as TreasureStoneValue;
		TreasureStoneValue valueB = objB as TreasureStoneValue;
		XmlItemTreasureGem gemA = XmlModel.Get<XmlItemTreasureGem>(valueA.item_id);
		XmlItemTreasureGem gemB = XmlModel.Get<XmlItemTreasureGem>(valueB.item_id);
		// The arguments are swapped so that quality sorts descending: quality 3 against quality 2
		// gives a negative result, so the quality 3 gem comes first.
		int r = gemB.quality.CompareTo(gemA.quality);
		if(r==0)
		{
			r = gemA.type.CompareTo(gemB.type);
		}
		if(r==0)
		{
			r = valueA.item_id.CompareTo(valueB.item_id);
		}
		return r;
	}
}
