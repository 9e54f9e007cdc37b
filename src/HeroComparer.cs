/*
 * HeroComparer adapts the generic HeroValueComparer to the non-generic IComparer. The other
 * classes order GenuineValue items in three ways that share one skeleton: a hero_id or hpos key,
 * then quality, level and minor_type from the XmlZhenqi row. GenuineValueComparer puts equipped
 * items first, along with high quality and level. The reverse variant flips only the hpos step.
 * The Streng variant also flips that step and reverses quality, level and minor_type.
 * GenuineComparer and GenuineReverseComparer are the non-generic wrappers of the first two.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class HeroComparer : IComparer
{
    private static HeroComparer mInstance = null;
    public static HeroComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new HeroComparer();
            }
            return mInstance;
        }
    }
    public int Compare (object objA, object objB)
    {
        HeroValue a = objA as HeroValue;
        HeroValue b = objB as HeroValue;
        return HeroValueComparer.Instance.Compare(a, b);
    }
}

public class GenuineValueComparer : IComparer<GenuineValue>
{
    private static GenuineValueComparer mInstance = null;
    public static GenuineValueComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new GenuineValueComparer();
            }
            return mInstance;
        }
    }
    public int Compare (GenuineValue valueA, GenuineValue valueB)
    {
        // Descending hero_id is the default key, but a mixed hpos pair overwrites it, so an
        // equipped value beats an unequipped one whatever the ids. When both or neither are
        // equipped, the hero_id result stands: with both hpos 0 and hero_id 3 for A and 7 for B,
        // the result is 1, so B goes first; the table keys are reached only for equal hero_id.
        int v = valueB.hero_id.CompareTo(valueA.hero_id);
		if(valueA.hpos>0 && valueB.hpos==0)
		{
			v=-1;
		}
        else if(valueA.hpos==0 && valueB.hpos>0)
		{
			v=1;
		}
        if(v==0){
            // For equal hero_id, higher quality sorts first, then higher level, then lower
            // minor_type.
            XmlZhenqi valueC=XmlModel.Get<XmlZhenqi>(valueA.item_id);
            XmlZhenqi valueD = XmlModel.Get<XmlZhenqi>(valueB.item_id);
			v=valueD.quality.CompareTo(valueC.quality);
			if(v==0)
			{
				v = valueB.level.CompareTo(valueA.level);
			}
			if(v==0)
			{
				v=valueC.minor_type.CompareTo(valueD.minor_type);
			}
        }
        return v;
    }
}

public class GenuineValueReverseComparer : IComparer<GenuineValue>
{
    private static GenuineValueReverseComparer mInstance = null;
    public static GenuineValueReverseComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new GenuineValueReverseComparer();
            }
            return mInstance;
        }
    }
    public int Compare (GenuineValue valueA, GenuineValue valueB)
    {
        int v = valueB.hero_id.CompareTo(valueA.hero_id);
		// The hpos step is reversed, so an unequipped value (hpos 0) now sorts before an equipped
		// one; all later keys match GenuineValueComparer.
		if(valueA.hpos>0 && valueB.hpos==0)
		{
			v=1;
		}
        else if(valueA.hpos==0 && valueB.hpos>0)
		{
			v=-1;
		}
        if(v==0){
            XmlZhenqi valueC=XmlModel.Get<XmlZhenqi>(valueA.item_id);
            XmlZhenqi valueD = XmlModel.Get<XmlZhenqi>(valueB.item_id);
			v=valueD.quality.CompareTo(valueC.quality);
			if(v==0)
			{
				v = valueB.level.CompareTo(valueA.level);
			}
			if(v==0)
			{
				v=valueC.minor_type.CompareTo(valueD.minor_type);
			}
        }
        return v;
    }
}

public class GenuineStrengValueComparer : IComparer<GenuineValue>
{
    private static GenuineStrengValueComparer mInstance = null;
    public static GenuineStrengValueComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new GenuineStrengValueComparer();
            }
            return mInstance;
        }
    }
    public int Compare (GenuineValue valueA, GenuineValue valueB)
    {
        int v = valueB.hero_id.CompareTo(valueA.hero_id);
		if(valueA.hpos>0 && valueB.hpos==0)
		{
			v=1;
		}
        else if(valueA.hpos==0 && valueB.hpos>0)
		{
			v=-1;
		}
        if(v==0){
            XmlZhenqi valueC=XmlModel.Get<XmlZhenqi>(valueA.item_id);
            XmlZhenqi valueD = XmlModel.Get<XmlZhenqi>(valueB.item_id);
			// Unlike the other two comparers, quality and level sort ascending here and minor_type
			// sorts descending, after the same unequipped-first hpos step.
			v=valueC.quality.CompareTo(valueD.quality);
			if(v==0)
			{
				v=valueA.level.CompareTo(valueB.level);
			}
			if(v==0)
			{
				v=valueD.minor_type.CompareTo(valueC.minor_type);
			}
        }
        return v;
    }
}

public class GenuineComparer : IComparer
{
    private static GenuineComparer mInstance = null;
    public static GenuineComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new GenuineComparer();
            }
            return mInstance;
        }
    }
    public int Compare (object objA, object objB)
    {
        GenuineValue a = objA as GenuineValue;
        GenuineValue b = objB as GenuineValue;
        return GenuineValueComparer.Instance.Compare(a, b);
    }
}

public class GenuineReverseComparer : IComparer
{
    private static GenuineReverseComparer mInstance = null;
    public static GenuineReverseComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new GenuineReverseComparer();
            }
            return mInstance;
        }
    }
    public int Compare (object objA, object objB)
    {
        GenuineValue a = objA as GenuineValue;
        GenuineValue b = objB as GenuineValue;
        return GenuineValueReverseComparer.Instance.Compare(a, b);
    }
}
