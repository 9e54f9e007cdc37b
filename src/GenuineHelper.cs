using System.Collections.Generic;

/// <summary>
/// Stat bonus of a power item.
/// </summary>
public class GenuineHelper
{
    /// <summary>
    /// base_attrl reads "id:base,id:step" with the attribute id before each colon; the item adds
    /// base + step × (level - 1) to that attribute, as GenuineAlert shows it. Ids the map was not
    /// seeded with are dropped, as with the hero's other bonus sources.
    /// </summary>
    public static void CalculateBaseAttribute(GenuineValue value, Dictionary<int, float> numericMap)
    {
        XmlZhenqi xml = XmlModel.Get<XmlZhenqi>(value.item_id);
        if (xml == null || string.IsNullOrEmpty(xml.base_attrl))
        {
            return;
        }
        int attrId = int.Parse(xml.base_attrl.Split(',')[0].Split(':')[0]);
        if (numericMap.ContainsKey(attrId))
        {
            numericMap[attrId] += GenuineAlert.SetBaseAttrlNum(xml.base_attrl, value.level);
        }
    }
}
