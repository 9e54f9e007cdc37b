using System.Collections.Generic;

/// <summary>
/// Works out a treasure's stats, its strengthen experience and the texts that show them.
/// Attribute ids are XmlNumericBaseCell ids. The tables are read as: base_attr1 the attributes at
/// level 0 and add_attribute their growth per level, both "id,value" pairs split by '|';
/// refine_attr "id,value" pairs added once per refine level; active_skill "needLevel,id,value"
/// entries split by '|', each unlocked once the treasure reaches needLevel.
/// </summary>
public class TreasureHelper
{
    private static void AddAttribute(Dictionary<int, float> result, int type, float value)
    {
        if (result.ContainsKey(type))
        {
            result[type] += value;
        }
        else
        {
            result.Add(type, value);
        }
    }

    /// <summary>
    /// Adds each "id,value" pair of config, times factor. Pairs missing a value are skipped.
    /// </summary>
    private static void AddPairs(Dictionary<int, float> result, string config, float factor)
    {
        if (string.IsNullOrEmpty(config))
        {
            return;
        }
        string[] pairs = config.Split('|');
        for (int i = 0; i < pairs.Length; i++)
        {
            string[] pair = pairs[i].Split(',');
            if (pair.Length < 2)
            {
                continue;
            }
            AddAttribute(result, int.Parse(pair[0]), float.Parse(pair[1]) * factor);
        }
    }

    private static Dictionary<int, float> CalculateLevelAttribute(XmlItemTreasure xml, int level)
    {
        Dictionary<int, float> result = new Dictionary<int, float>();
        AddPairs(result, xml.base_attr1, 1);
        AddPairs(result, xml.add_attribute, level);
        return result;
    }

    private static Dictionary<int, float> CalculateRefineAttribute(XmlItemTreasure xml, int refine)
    {
        Dictionary<int, float> result = new Dictionary<int, float>();
        AddPairs(result, xml.refine_attr, refine);
        return result;
    }

    /// <summary>
    /// Formats one attribute as "display +value", with "%" for num_type 2. Unknown ids give an
    /// empty string.
    /// </summary>
    private static string FormatAttribute(int type, float value)
    {
        XmlNumericBaseCell cell = XmlModel.Get<XmlNumericBaseCell>(type);
        if (cell == null)
        {
            return string.Empty;
        }
        string text = cell.display + " +" + value.ToString("0.##");
        if (cell.num_type == 2)
        {
            text += "%";
        }
        return text;
    }

    private static string FormatAttributes(Dictionary<int, float> attributes, string separator)
    {
        string text = string.Empty;
        foreach (KeyValuePair<int, float> pair in attributes)
        {
            string line = FormatAttribute(pair.Key, pair.Value);
            if (line == string.Empty)
            {
                continue;
            }
            if (text != string.Empty)
            {
                text += separator;
            }
            text += line;
        }
        return text;
    }

    /// <summary>
    /// Everything the treasure adds to its hero: level and refine attributes, the unlocked
    /// attributes and the socketed gems' add_attribute.
    /// </summary>
    public static Dictionary<int, float> CalculateAttribute(TreasureValue value)
    {
        XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
        Dictionary<int, float> result = CalculateLevelAttribute(xml, value.level);
        AddPairs(result, xml.refine_attr, value.refine);

        string[] unlocks = (xml.active_skill ?? string.Empty).Split('|');
        for (int i = 0; i < unlocks.Length; i++)
        {
            if (string.IsNullOrEmpty(unlocks[i]))
            {
                continue;
            }
            string[] param = unlocks[i].Split(',');
            if (param.Length > 2 && value.level >= int.Parse(param[0]))
            {
                AddAttribute(result, int.Parse(param[1]), float.Parse(param[2]));
            }
        }

        for (int i = 0; i < value.listStone.Count; i++)
        {
            XmlItemTreasureGem gem = XmlModel.Get<XmlItemTreasureGem>(value.listStone[i].item_id);
            AddPairs(result, gem.add_attribute, 1);
        }
        return result;
    }

    /// <summary>
    /// Level and refine attributes on one line, for list rows.
    /// </summary>
    public static string GetAttributeString(TreasureValue value)
    {
        XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
        Dictionary<int, float> result = CalculateLevelAttribute(xml, value.level);
        AddPairs(result, xml.refine_attr, value.refine);
        return FormatAttributes(result, " ");
    }

    /// <summary>
    /// The attributes at the treasure's level, one per line.
    /// </summary>
    public static string GetBaseAttributeString(TreasureValue value)
    {
        XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
        return FormatAttributes(CalculateLevelAttribute(xml, value.level), "\n");
    }

    /// <summary>
    /// The refine attributes, one per line; empty at refine 0.
    /// </summary>
    public static string GetRefineAttributeString(TreasureValue value)
    {
        XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
        return FormatAttributes(CalculateRefineAttribute(xml, value.refine), "\n");
    }

    /// <summary>
    /// The unlockable attributes, one per line: green once reached, grey with the level that
    /// unlocks them before.
    /// </summary>
    public static string GetAwawkeAttributeString(TreasureValue value)
    {
        XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
        string text = string.Empty;
        string[] unlocks = (xml.active_skill ?? string.Empty).Split('|');
        for (int i = 0; i < unlocks.Length; i++)
        {
            if (string.IsNullOrEmpty(unlocks[i]))
            {
                continue;
            }
            string[] param = unlocks[i].Split(',');
            if (param.Length < 3)
            {
                continue;
            }
            int needLevel = int.Parse(param[0]);
            string line = FormatAttribute(int.Parse(param[1]), float.Parse(param[2]));
            if (text != string.Empty)
            {
                text += "\n";
            }
            if (value.level >= needLevel)
            {
                text += ColorConfig.GreenString + line + "[-]";
            }
            else
            {
                text += ColorConfig.GrayString + line + " (" + needLevel + "級解鎖)[-]";
            }
        }
        return text;
    }

    /// <summary>
    /// Experience the treasure gives when fed: its value_exp, its current exp and the cost of every
    /// level it has passed. lv[i] is the cost from level i to i + 1.
    /// </summary>
    public static int CalculateExperience(TreasureValue value)
    {
        XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
        int exp = xml.value_exp + value.exp;
        if (xml.level_exp == 0)
        {
            return exp;
        }
        XmlHeroLevelUp levelUp = XmlModel.Get<XmlHeroLevelUp>(xml.level_exp);
        for (int i = 0; i < value.level; i++)
        {
            exp += levelUp.lv[i];
        }
        return exp;
    }

    /// <summary>
    /// How many levels exp would add from the current level, stopping at level_max.
    /// </summary>
    public static int CalculateLevelIncrease(TreasureValue value, int exp)
    {
        XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
        XmlHeroLevelUp levelUp = XmlModel.Get<XmlHeroLevelUp>(xml.level_exp);
        int currentExp = value.exp + exp;
        int result = 0;
        while (value.level + result < xml.level_max && currentExp >= levelUp.lv[value.level + result])
        {
            currentExp -= levelUp.lv[value.level + result];
            result++;
        }
        return result;
    }

    /// <summary>
    /// What levelIncrease more levels add, one "+value" per line in the order of the base
    /// attribute text, for the change column beside it.
    /// </summary>
    public static string GetLevelupAttributeString(TreasureValue value, int levelIncrease)
    {
        XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
        Dictionary<int, float> before = CalculateLevelAttribute(xml, value.level);
        Dictionary<int, float> after = CalculateLevelAttribute(xml, value.level + levelIncrease);
        string text = string.Empty;
        foreach (KeyValuePair<int, float> pair in after)
        {
            if (XmlModel.Get<XmlNumericBaseCell>(pair.Key) == null)
            {
                continue;
            }
            if (text != string.Empty)
            {
                text += "\n";
            }
            text += ColorConfig.GreenString + "+" + (pair.Value - before[pair.Key]).ToString("0.##") + "[-]";
        }
        return text;
    }

    /// <summary>
    /// The same gain as "display +value" lines, for the popup shown after strengthening.
    /// </summary>
    public static string GetLevelupAttributeLabel(TreasureValue value, int levelIncrease)
    {
        XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
        Dictionary<int, float> before = CalculateLevelAttribute(xml, value.level);
        Dictionary<int, float> after = CalculateLevelAttribute(xml, value.level + levelIncrease);
        Dictionary<int, float> change = new Dictionary<int, float>();
        foreach (KeyValuePair<int, float> pair in after)
        {
            change.Add(pair.Key, pair.Value - before[pair.Key]);
        }
        return FormatAttributes(change, "\n");
    }
}
