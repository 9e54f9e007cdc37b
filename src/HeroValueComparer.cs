/*
 * Sorts hero records for display, with one shared comparer instance available through the static
 * property. Compare applies a chain of criteria in which each later test runs only while every
 * earlier one has tied: being on duty, then holding a slot, then rarity, relive level, hero level,
 * potential, and finally the id from the hero's static data.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 英雄Value物件比較方式
/// </summary>
public class HeroValueComparer : IComparer<HeroValue>
{
    public HeroValueComparer()
    {
    }

    /// <summary>
    /// Created lazily on the first read of Instance and kept for every later call.
    /// </summary>
    private static HeroValueComparer mInstance = null;
    public static HeroValueComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new HeroValueComparer();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// A negative result puts valueA first, so every criterion below is arranged to rank the
    /// preferred hero earlier.
    /// </summary>
    public int Compare(HeroValue valueA, HeroValue valueB)
    {
        int result = 0;

        //武將上陣最優先
        if (valueA.is_on == 1 && valueB.is_on != 1)
        {
            result = -1;
        }
        else if (valueA.is_on != 1 && valueB.is_on == 1)
        {
            result = 1;
        }

        //在陣位上的武將優先
        if (result == 0)
        {
            // Only slot values 1 through 6 count as being on a slot, so both 0 and anything from 7
            // up rank behind them.
            if (valueA.hpos > 0 && valueA.hpos < 7)
            {
                if (valueB.hpos == 0 || valueB.hpos >= 7)
                    result = -1;
            }
            else if (valueA.hpos == 0 || valueA.hpos >= 7)
            {
                if (valueB.hpos > 0 && valueB.hpos < 7)
                    result = 1;
            }
        }

        //稀有度由高至低
        if (result == 0)
        {
            XmlHero xmlHeroA = XmlModel.Get<XmlHero>(valueA.hero_id);
            XmlHero xmlHeroB = XmlModel.Get<XmlHero>(valueB.hero_id);

            // Operands are swapped to sort high to low: for quality 5 in A and 3 in B,
            // 3.CompareTo(5) gives -1 and A comes first.
            result = xmlHeroB.quality.CompareTo(xmlHeroA.quality);
        }

        //武將是否重生
        if (result == 0)
        {
            result = valueB.relive_level.CompareTo(valueA.relive_level);
        }

        //武將等級由高至低
        if (result == 0)
        {
            result = valueB.hero_level.CompareTo(valueA.hero_level);
        }

        //強化潛能
        if (result == 0)
        {
            XmlHero xmlHeroA = XmlModel.Get<XmlHero>(valueA.hero_id);
            XmlHero xmlHeroB = XmlModel.Get<XmlHero>(valueB.hero_id);

            result = xmlHeroB.qualifications.CompareTo(xmlHeroA.qualifications);
        }

        //武將ID
        if (result == 0)
        {
            XmlHero xmlHeroA = XmlModel.Get<XmlHero>(valueA.hero_id);
            XmlHero xmlHeroB = XmlModel.Get<XmlHero>(valueB.hero_id);

            // Unlike the criteria above, the id compares A against B, so the final tie-break runs
            // low to high.
            result = xmlHeroA.id.CompareTo(xmlHeroB.id);
        }

        return result;
    }
}
