/*
 * Derives a formation's attribute map and experience figures from its config tables.
 * CalculateAttribute gathers the bonuses unlocked by level and folds percentage types into their
 * base types. CalculateExperience and CalculateLevelIncrease both walk the per-level thresholds in
 * XmlHeroLevelUp.lv.
 */
using System;
using System.Collections.Generic;
using _CRC32 = System.IO.Hashing.Crc32;
using _Helper = WP.Plugins.Helper;

public class TacticsHelper
{
    /// <summary>
    /// Adds to an existing type or inserts it, so bonuses from several levels stack.
    /// </summary>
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

    public static Dictionary<int, float> CalculateAttribute(TacticsValue tactics)
    {
        Dictionary<int, float> result = new Dictionary<int, float>();
        XmlModel xmlModel = ModelManager.GetModel<XmlModel>();

        XmlFormation xmlItem = xmlModel.GetXmlItem<XmlFormation>(tactics.fid);
        // formation_att holds level:addId pairs separated by commas. A pair applies once
        // tactics.level reaches its level, and malformed pairs or unknown ids are skipped.
        string[] arr = xmlItem.formation_att.Split(',');
        for (int i = 0; i < arr.Length; i++)
        {
            string[] levelConfig = arr[i].Split(':');
            if (levelConfig.Length < 2)
            {
                continue;
            }
            int level = int.Parse(levelConfig[0]);
            if (tactics.level < level)
            {
                continue;
            }

            XmlFormationAdd XmlFormationAdd = XmlModel.Get<XmlFormationAdd>(levelConfig[1]);
            if (XmlFormationAdd == null)
            {
                continue;
            }

            string[] attributes = XmlFormationAdd.effect_add.Split('|');
            for (int j = 0; j < attributes.Length; j++)
            {
                levelConfig = attributes[j].Split(',');
                if (levelConfig.Length < 2)
                {
                    continue ;
                }
                int type = int.Parse(levelConfig[0]);
                // Config values are stored in hundredths, so "1,250" adds 2.5 to type 1.
                float value = float.Parse(levelConfig[1]) / 100f;
                AddAttribute(result, type, value);
            }
        }

        // The fold order matters. Types 11 and 12 scale 1 and 2 by a percent, 5 is added into 6
        // and 7, and 15 into 16 and 17. Only then do 16 and 17 scale 6 and 7, so 15 contributes to
        // that scaling. For example, {1: 100, 11: 10} becomes {1: 110}. Each folded key is removed
        // even when its base type is absent.
        if (result.ContainsKey(11))
        {
            if (result.ContainsKey(1))
            {
                result[1] *= (1 + result[11] / 100f);
            }
            result.Remove(11);
        }
        if (result.ContainsKey(12))
        {
            if (result.ContainsKey(2))
            {
                result[2] *= (1 + result[12] / 100f);
            }
            result.Remove(12);
        }
        if (result.ContainsKey(5))
        {
            if (result.ContainsKey(6))
            {
                result[6] += result[5];
            }
            else
            {
                result[6] = result[5];
            }
            if (result.ContainsKey(7))
            {
                result[7] += result[5];
            }
            else
            {
                result[7] = result[5];
            }
            result.Remove(5);
        }
        if (result.ContainsKey(15))
        {
            if (result.ContainsKey(16))
            {
                result[16] += result[15];
            }
            else
            {
                result[16] = result[15];
            }
            if (result.ContainsKey(17))
            {
                result[17] += result[15];
            }
            else
            {
                result[17] = result[15];
            }
            result.Remove(15);
        }
        if (result.ContainsKey(16))
        {
            if (result.ContainsKey(6))
            {
                result[6] *= (1 + result[16] / 100f);
            }
            result.Remove(16);
        }
        if (result.ContainsKey(17))
        {
            if (result.ContainsKey(7))
            {
                result[7] *= (1 + result[17] / 100f);
            }
            result.Remove(17);
        }

        return result;
    }

    /// <summary>
    /// Returns total experience: the current exp plus the threshold of every level passed, so level
    /// 3 adds lv[0] and lv[1]. A formation with levelup_exp 0 returns exp unchanged.
    /// </summary>
    public static int CalculateExperience(TacticsValue value)
    {
        int exp = value.exp;
        XmlFormation tacticsConfig = XmlModel.Get<XmlFormation>(value.fid);
        if (tacticsConfig.levelup_exp == 0)
        {
            return exp;
        }
        XmlHeroLevelUp expConfig = XmlModel.Get<XmlHeroLevelUp> (tacticsConfig.levelup_exp);
        for (int i = 2; i <= value.level; i++)
        {
            exp += expConfig.lv[i - 2];
        }
        return exp;
    }

    /// <summary>
    /// Counts how many levels adding exp would gain. The first threshold is lv[level - 1], and each
    /// further level adds the next entry. For example, level 1, exp 0 and a gain of 150, with lv
    /// starting 100, 200, gives 1, since 150 reaches 100 but not 300. The loop stops once the next
    /// index would pass the end of lv.
    /// </summary>
    public static int CalculateLevelIncrease(TacticsValue value, int exp)
    {
        XmlFormation xml = XmlModel.Get<XmlFormation>(value.fid);
        XmlHeroLevelUp expConfig = XmlModel.Get<XmlHeroLevelUp>(xml.levelup_exp);
        int tmp = value.exp + exp;
        int exceedExp = expConfig.lv[value.level - 1];
        int result = 0;
        while (tmp >= exceedExp)
        {
            result++;
            if (value.level + result - 1 >= expConfig.lv.Length)
            {
                break;
            }
            exceedExp += expConfig.lv[value.level + result - 1];
        }
        return result;
    }
}
