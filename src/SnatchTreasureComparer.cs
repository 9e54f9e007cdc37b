using System.Collections;

//按可合成-品质-ID排序
public class SnatchTreasureComparer : IComparer
{
	private static SnatchTreasureComparer mInstance = null;
	public static SnatchTreasureComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new SnatchTreasureComparer();
			}
			return mInstance;
		}
	}
	/// <summary>
	/// Treasures whose fragments are all owned (composable, as UpdateSelected judges it) come first,
	/// then higher quality, then ascending treasure id.
	/// </summary>
	public int Compare (object objA, object objB)
	{
		SnatchTreasureItemValue valueA = objA as SnatchTreasureItemValue;
		SnatchTreasureItemValue valueB = objB as SnatchTreasureItemValue;
		int r = IsCanCompose(valueB).CompareTo(IsCanCompose(valueA));
		if(r==0)
		{
			XmlItemTreasure treasureA = XmlModel.Get<XmlItemTreasure>(valueA.treaid);
			XmlItemTreasure treasureB = XmlModel.Get<XmlItemTreasure>(valueB.treaid);
			r = treasureB.quality.CompareTo(treasureA.quality);
		}
		if(r==0)
		{
			r = valueA.treaid.CompareTo(valueB.treaid);
		}
		return r;
	}

	private bool IsCanCompose(SnatchTreasureItemValue value)
	{
		for(int i = 0; i < value.frag.Count; i++)
		{
			if(value.frag[i].num <= 0)
			{
				return false;
			}
		}
		return true;
	}
}
