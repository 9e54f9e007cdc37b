/*
 * Orders three candidate lists, one each for heroes, equips and treasures. Each puts selected
 * entries first, then higher level, then higher quality and qualifications, with ascending id as
 * the last tie-break. Table rows are fetched through XmlModel.Get only when the selection and
 * level keys tie, so many comparisons read no table.
 */
using System;
using System.Collections;
using System.Collections.Generic;

//祭祀将领比较器，出战将领＞等级＞品质＞拥有的ID
public class DragonHeroValueComparer : IComparer<HeroCheckValue>
{
	private static DragonHeroValueComparer mInstance = null;
	public static DragonHeroValueComparer Instance {
		get {
			if(mInstance == null){
				mInstance = new DragonHeroValueComparer();
			}
			return mInstance;
		}
	}
	public int Compare (HeroCheckValue valueA, HeroCheckValue valueB)
	{
		// Swapped arguments put the greater isSelected first; the same pattern makes hero_level
		// and qua descending.
		int r=valueB.isSelected.CompareTo(valueA.isSelected);
		if(r==0)
		{
			r=valueB.hero.hero_level.CompareTo(valueA.hero.hero_level);
		}
		if(r==0)
		{
			r=valueB.hero.qua.CompareTo(valueA.hero.qua);
		}
		if(r==0)
		{
            // Reached only when selection, level and qua all tie; qualifications then comes from
            // the hero's XmlHero row, not from the owned hero.
            XmlHero heroA = XmlModel.Get<XmlHero>(valueA.hero.hero_id);
            XmlHero heroB = XmlModel.Get<XmlHero>(valueB.hero.hero_id);
			r=heroB.qualifications.CompareTo(heroA.qualifications);
			if(r==0)
			{
				r=valueA.hero.hero_id.CompareTo(valueB.hero.hero_id);
			}
		}
		return r;
	}
}

//祭祀神兵比较器，出战神兵＞炼化等级＞品质＞拥有的ID
public class DragonEquipValueComparer : IComparer<EquipSaleValue>
{
    private static DragonEquipValueComparer mInstance = null;
    public static DragonEquipValueComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new DragonEquipValueComparer();
            }
            return mInstance;
        }
    }
    public int Compare (EquipSaleValue valueA, EquipSaleValue valueB)
    {
        // selectFalg and equip.level both sort descending; the quality and qualifications below
        // come from the XmlItemArm row for item_id.
        int r=valueB.selectFalg.CompareTo(valueA.selectFalg);
        if(r==0)
        {
            r=valueB.equip.level.CompareTo(valueA.equip.level);
        }
        if(r==0)
        {
            XmlItemArm equipA = XmlModel.Get<XmlItemArm>(valueA.equip.item_id);
            XmlItemArm equipB = XmlModel.Get<XmlItemArm>(valueB.equip.item_id);
            r = equipB.quality.CompareTo(equipA.quality);
            if (r == 0)
            {
                r = equipB.qualifications.CompareTo(equipA.qualifications);
            }
            if (r == 0)
            {
                r = valueA.equip.item_id.CompareTo(valueB.equip.item_id);
            }
        }
        return r;
    }
}

//祭祀宝物比较器，出战宝物＞炼化等级＞品质＞拥有的ID
public class DragonTreasureValueComparer : IComparer<TreasureCheckValue>
{
    private static DragonTreasureValueComparer mInstance = null;
    public static DragonTreasureValueComparer Instance {
        get {
            if(mInstance == null){
                mInstance = new DragonTreasureValueComparer();
            }
            return mInstance;
        }
    }
    public int Compare (TreasureCheckValue valueA, TreasureCheckValue valueB)
    {
        // Same order as the equip comparer: isSelected and treasure.level come from the value, and
        // quality and qualifications come from the XmlItemTreasure row.
        int r=valueB.isSelected.CompareTo(valueA.isSelected);
        if(r==0)
        {
            r=valueB.treasure.level.CompareTo(valueA.treasure.level);
        }
        if(r==0)
        {
            XmlItemTreasure treasureA = XmlModel.Get<XmlItemTreasure>(valueA.treasure.item_id);
            XmlItemTreasure treasureB = XmlModel.Get<XmlItemTreasure>(valueB.treasure.item_id);
            r = treasureB.quality.CompareTo(treasureA.quality);
            if (r == 0)
            {
                r = treasureB.qualifications.CompareTo(treasureA.qualifications);
            }
            if (r == 0)
            {
                r = valueA.treasure.item_id.CompareTo(valueB.treasure.item_id);
            }
        }
        return r;
    }
}
