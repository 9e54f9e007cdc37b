/*
 * Builds a skill's description text with level-specific percentage values substituted for its X
 * and Y placeholders.
 */
using UnityEngine;

public class AwakeHelper
{
    public static string GetDesc(XmlBaseSkill xml, int lv, string color = "[823c14]", string addColor = "[006600]")
    {
        string desc = color + xml.info;
        // pre_grow entries look like "lv_a,b:c,d" joined by '|'. With lv 2 and "1_3,250|2_3,500",
        // X becomes addColor+"+5%[-]"+color. Only the first entry with a matching level is used. A
        // pre_grow with a single entry leaves the placeholders unchanged.
        string[] lvDesc = xml.pre_grow.Split('|');
        for (int i = 0; i < lvDesc.Length; i++)
        {
            string[] lvAttr = lvDesc[i].Split('_');
            if (lvDesc.Length > 1)
            {
                int nextLv = int.Parse(lvAttr[0]);
                if (lv == nextLv)
                {
                    string[] attrs = lvAttr[1].Split(':');
                    if (attrs.Length > 0)
                    {
                        string[] v = attrs[0].Split(',');
                        float value = (float.Parse(v[1])) / 100;
                        desc = desc.Replace("X", addColor + "+" + value + "%[-]" + color);
                    }

                    if (attrs.Length > 1)
                    {
                        string[] v = attrs[1].Split(',');
                        float value = (float.Parse(v[1])) / 100;
                        desc = desc.Replace("Y", addColor + "+" + value + "%[-]" + color);
                    }

                    break;
                }
            }
        }

        return desc;

    }
}
