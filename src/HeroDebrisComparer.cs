/*
 * Sorts hero debris so that entries whose num reaches the XmlHerosDebris compose_num come first.
 * After that come higher quality of the hero they compose, larger num and ascending id.
 * HeroDebrisComparer casts objects for non-generic IComparer sorts and delegates.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//按将领碎片合成顺序，品质，数量，ID排序
public class HeroDebrisValueComparer : IComparer<HeroDebrisValue>
{
    private static HeroDebrisValueComparer mInstance = null;
    public static HeroDebrisValueComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new HeroDebrisValueComparer();
            }
            return mInstance;
        }
    }
    public int Compare (HeroDebrisValue valueA, HeroDebrisValue valueB)
    {
        XmlHerosDebris debrisDataA = XmlModel.Get<XmlHerosDebris>(valueA.id);
    XmlHerosDebris debrisDataB = XmlModel.Get<XmlHerosDebris>(valueB.id);
    int c = 0;
    // Only a mixed pair decides here; for example, A at 80 of 80 against B at 50 of 100 gives -1.
    if (valueA.num >= debrisDataA.compose_num && valueB.num < debrisDataB.compose_num)
    {
      c = -1;
    }
    else if (valueA.num < debrisDataA.compose_num && valueB.num >= debrisDataB.compose_num)
    {
      c = 1;
    }
    if (c == 0)
    {
            // Quality is read from the XmlHero row found through compose_hero_id, which is the
            // hero the debris makes, not from the debris row.
            XmlHero heroDataA = XmlModel.Get<XmlHero>(debrisDataA.compose_hero_id);
            XmlHero heroDataB = XmlModel.Get<XmlHero>(debrisDataB.compose_hero_id);
      c = heroDataB.quality.CompareTo(heroDataA.quality);
      if (c == 0)
      {
        c = valueB.num.CompareTo(valueA.num);
      }
      if (c == 0)
      {
        c = valueA.id.CompareTo(valueB.id);
      }
    }
    return c;
    }
}

public class HeroDebrisComparer : IComparer
{
    private static HeroDebrisComparer mInstance = null;
    public static HeroDebrisComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new HeroDebrisComparer();
            }
            return mInstance;
        }
    }
    public int Compare (object objA, object objB)
    {
        HeroDebrisValue a = objA as HeroDebrisValue;
        HeroDebrisValue b = objB as HeroDebrisValue;
        return HeroDebrisValueComparer.Instance.Compare(a, b);
    }
}
