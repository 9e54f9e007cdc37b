/*
 * Totals stone attribute bonuses into a map from attribute type to value. It first adds each
 * suited stone's wash_add entries, each scaled as value divided by cu. Then, for every XmlFushiSet
 * config entry, it adds the set tiers the player has reached.
 */
using System;
using System.Collections.Generic;
using _CRC32 = System.IO.Hashing.Crc32;
using _Helper = WP.Plugins.Helper;


public class StoneHelper
{
    /// <summary>
    /// Sums into an existing entry, so repeated types accumulate instead of throwing on a duplicate
    /// key.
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

    public static Dictionary<int, float> CalculateAttribute()
    {
        Dictionary<int, float> result = new Dictionary<int, float>();
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        XmlModel xmlModel = ModelManager.GetModel<XmlModel>();

        List<StoneValue> stoneValues = globalModel.GetStoneAllSuit();
        for (int i = 0; i < stoneValues.Count; i++)
        {
            TacticsAttributeValue[] attr = stoneValues[i].wash_add;
            for (int j = 0; j < attr.Length; j++)
            {
                float value = attr[j].value / attr[j].cu;
                AddAttribute(result, attr[j].type, value);
            }
        }

        //套装属性
        Dictionary<string, object> dict = xmlModel.GetXml(typeof(XmlFushiSet).Name);
        // The dictionary key is the set id as a string; it is parsed to look up the player's
        // stones in that set.
        foreach (KeyValuePair<string, object> pair in dict)
        {
            XmlFushiSet xmlSet = pair.Value as XmlFushiSet;
            List<StoneValue> suitValues = globalModel.GetStoneBySuit(int.Parse(pair.Key));

            // suit lists tiers as count,type,value separated by |, and entries with fewer than
            // three parts are skipped. A tier applies when its count is at most the stones held,
            // so tiers stack: with "2,1,50|4,1,100" and 3 stones, only 50 is added to type 1.
            string[] suit = xmlSet.suit.Split('|');
            for (int j = 0; j < suit.Length; j++)
            {
                string[] valueItem = suit[j].Split(',');
                if (valueItem.Length < 3)
                {
                    continue;
                }

                int rule = int.Parse(valueItem[0]);
                if (rule <= suitValues.Count)
                {
                    //激活了
                    int type = int.Parse(valueItem[1]);
                    int value = int.Parse(valueItem[2]);
                    AddAttribute(result, type, value);
                }
            }
        }

        return result;
    }
}
