using System;
using System.Collections.Generic;

/// <summary>
/// Works out an equipment's stats and the texts that show them. Growth values are stored in
/// hundredths and apply once per level above 1, as for heroes: grow_hp 250 at level 11 adds 25.
/// </summary>
public class EquipHelper
{
    /// <summary>
    /// The stats of the item's level alone: base plus growth.
    /// </summary>
    public static AttributeValue CalculateEquipAttribute(EquipValue value)
    {
        XmlItemArm xml = XmlModel.Get<XmlItemArm>(value.item_id);
        AttributeValue attribute = new AttributeValue();
        int levels = Math.Max(value.level - 1, 0);
        attribute.hp = xml.base_hp + xml.grow_hp / 100f * levels;
        attribute.damage = xml.base_attack + xml.grow_attack / 100f * levels;
        attribute.phyDefend = xml.base_physical_defend + xml.grow_physical_defend / 100f * levels;
        attribute.magDefend = xml.base_magic_defend + xml.grow_magic_defend / 100f * levels;
        return attribute;
    }

    /// <summary>
    /// The level stats plus what evolving added (evolve_show); def_area raises both defences.
    /// Forging is not included: it is shown on its own by GetForgeAttributeString.
    /// </summary>
    public static AttributeValue CalculateCurrentAttribute(EquipValue value)
    {
        AttributeValue attribute = CalculateEquipAttribute(value);
        if (value.evolve_show != null)
        {
            attribute.hp += value.evolve_show.hp_area;
            attribute.damage += value.evolve_show.attack_area;
            attribute.phyDefend += value.evolve_show.phy_def + value.evolve_show.def_area;
            attribute.magDefend += value.evolve_show.mag_def + value.evolve_show.def_area;
        }
        return attribute;
    }

    /// <summary>
    /// Everything the item adds to its hero: the current stats plus the forged ones.
    /// </summary>
    public static AttributeValue CalculateAttribute(EquipValue value)
    {
        AttributeValue attribute = CalculateCurrentAttribute(value);
        if (value.property_add != null)
        {
            attribute.hp += value.property_add.hp_area;
            attribute.damage += value.property_add.attack_area;
            attribute.phyDefend += value.property_add.phy_def;
            attribute.magDefend += value.property_add.mag_def;
        }
        return attribute;
    }

    /// <summary>
    /// Adds "id,value" pairs split by '|' (a suit bonus) to the map. Ids the map was not seeded
    /// with, and pairs missing a value, are skipped.
    /// </summary>
    public static void GetParameterAttribute(string attr, Dictionary<int, float> numericMap)
    {
        if (string.IsNullOrEmpty(attr))
        {
            return;
        }
        string[] attrArray = attr.Split('|');
        for (int i = 0; i < attrArray.Length; i++)
        {
            string[] attrParam = attrArray[i].Split(',');
            //0:属性ID,1:属性值
            if (attrParam.Length < 2)
            {
                continue;
            }
            int attrId = int.Parse(attrParam[0]);
            if (numericMap.ContainsKey(attrId))
            {
                numericMap[attrId] += float.Parse(attrParam[1]);
            }
        }
    }

    /// <summary>
    /// One line per stat above zero, e.g. "生命: +120".
    /// </summary>
    public static string GetBaseAttributeString(AttributeValue value)
    {
        string s = string.Empty;
        if (value.hp > 0)
        {
            s += "生命: +" + Math.Floor(value.hp) + "\n";
        }
        if (value.damage > 0)
        {
            s += "攻擊: +" + Math.Floor(value.damage) + "\n";
        }
        if (value.phyDefend > 0)
        {
            s += "物防: +" + Math.Floor(value.phyDefend) + "\n";
        }
        if (value.magDefend > 0)
        {
            s += "法防: +" + Math.Floor(value.magDefend) + "\n";
        }
        return s;
    }

    /// <summary>
    /// One line per forged stat above zero; empty for an item never forged.
    /// </summary>
    public static string GetForgeAttributeString(EquipValue value)
    {
        string s = string.Empty;
        AttributeAddValue add = value.property_add;
        if (add == null)
        {
            return s;
        }
        if (add.hp_area > 0)
        {
            s += "生命: +" + add.hp_area + "\n";
        }
        if (add.attack_area > 0)
        {
            s += "攻擊: +" + add.attack_area + "\n";
        }
        if (add.phy_def > 0)
        {
            s += "物防: +" + add.phy_def + "\n";
        }
        if (add.mag_def > 0)
        {
            s += "法防: +" + add.mag_def + "\n";
        }
        if (add.attack_add > 0)
        {
            s += "最終傷害: +" + add.attack_add + "\n";
        }
        if (add.def_reduce > 0)
        {
            s += "最終免傷: +" + add.def_reduce + "\n";
        }
        return s;
    }

    /// <summary>
    /// The growth per level of each stat the item grows, e.g. "每級生命: +2.5".
    /// </summary>
    public static string GetGrowAttributeString(XmlItemArm xml)
    {
        string s = string.Empty;
        if (xml.grow_hp > 0)
        {
            s += "每級生命: +" + xml.grow_hp / 100f + "\n";
        }
        if (xml.grow_attack > 0)
        {
            s += "每級攻擊: +" + xml.grow_attack / 100f + "\n";
        }
        if (xml.grow_physical_defend > 0)
        {
            s += "每級物防: +" + xml.grow_physical_defend / 100f + "\n";
        }
        if (xml.grow_magic_defend > 0)
        {
            s += "每級法防: +" + xml.grow_magic_defend / 100f + "\n";
        }
        return s;
    }
}
