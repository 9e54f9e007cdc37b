/*
 * Builds display text for combo skills: a fixed hint for each slot, and a description with
 * level-scaled bonuses filled in.
 */
using UnityEngine;

public class LinkageHelper
{
    /// <summary>
    /// Slots 1 to 3 have fixed hints; any other number returns an empty string.
    /// </summary>
    public static string GetTips(int pos)
    {
        switch (pos)
        {
            case 1:
                return "滿怒氣時100%施展";
            case 2:
                return "施展技能1後50%連鎖技能2";
            case 3:
                return "施展技能2後30%連鎖技能3";
        }
        return string.Empty;
    }

    public static string GetDesc(XmlLinkage xml, int lv)
    {
        string desc = xml.info;

        // Split always returns at least one element, so the X placeholder is always filled. Each
        // segment's third comma field is multiplied by the level. For example, segment "a,b,5" at
        // level 3 replaces every "X" in info with "+15%" in green. A second segment fills "Y" the
        // same way.
        string[] addition = xml.addition_pre.Split('|');
        if (addition.Length > 0)
        {
            string[] temp = addition[0].Split(',');
            int value = int.Parse(temp[2]) * lv;
            desc = desc.Replace("X", "[0cff00]+" + value + "%[-]");
        }
        if (addition.Length > 1)
        {
            string[] temp = addition[1].Split(',');
            int value = int.Parse(temp[2]) * lv;
            desc = desc.Replace("Y", "[0cff00]+" + value + "%[-]");
        }
        return desc;
    }
}
