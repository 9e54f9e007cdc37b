/*
 * Renders one attribute cell: a title chosen from the cell id and level, and a list of summed
 * attribute bonuses parsed from a packed string. The display name and percent flag of each
 * attribute come from XmlNumericBaseCell config.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAttributeCellRenderer : UIItemRenderer
{
    private UILabel mTitle;
    private UILabel mAttribute;
    /// <summary>
    /// Scratch list reused on each commit: id holds an attribute id and num_type holds the running
    /// sum of its values, not a config type.
    /// </summary>
    private List<XmlNumericBaseCell> mBaceCalls;

    /// <summary>
    /// Labels and the scratch list are set up before the base start runs.
    /// </summary>
    protected override void Start()
    {
        InitView();
        base.Start();
    }

    private void InitView()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title");
        mAttribute = UnityHelper.GetLabel(transform, "Attribute");
        mBaceCalls = new List<XmlNumericBaseCell>();
    }

    protected override void CommitData()
    {
        PartnerAttributeCellValue cellValue = (PartnerAttributeCellValue)mData;
        if (cellValue != null)
        {
            string[] attributes = cellValue.attributes.Split(new char[] { '|' });
            // Ids above 2 use the advance titles and ids 1 and 2 the strengthen titles; odd ids
            // take one title form and even ids the other.
            if (cellValue.id > 2)
            {
                if (cellValue.id % 2 == 1)
                {
                    mTitle.text = ColorConfig.YellowString + "當前進階：" + cellValue.level;
                }
                else
                {
                    mTitle.text = ColorConfig.YellowString + "進階目標：" + cellValue.level;
                }
            }
            else
            {
                if (cellValue.id % 2 == 1)
                {
                    mTitle.text = ColorConfig.YellowString + "當前強化：" + cellValue.level;
                }
                else
                {
                    mTitle.text = ColorConfig.YellowString + "強化目標：" + cellValue.level;
                }
            }
            // Level -1 replaces the level number with "Max". The plain attribute text set here is
            // replaced by the parsing branches below.
            if (cellValue.level == -1)
            {
                mAttribute.text = ColorConfig.GreenString + "無屬性附加";
                if (cellValue.id > 2)
                {
                    if (cellValue.id % 2 == 1)
                    {
                        mTitle.text = ColorConfig.YellowString + "當前進階：" + ColorConfig.RedString + "Max";
                    }
                    else
                    {
                        mTitle.text = ColorConfig.YellowString + "進階目標：" + ColorConfig.RedString + "Max";
                    }
                }
                else
                {
                    if (cellValue.id % 2 == 1)
                    {
                        mTitle.text = ColorConfig.YellowString + "當前強化：" + ColorConfig.RedString + "Max";
                    }
                    else
                    {
                        mTitle.text = ColorConfig.YellowString + "強化目標：" + ColorConfig.RedString + "Max";
                    }
                }
            }
            // Cleared per commit so sums from the previous data do not carry over.
            mBaceCalls.Clear();
            for (int i = 0; i < attributes.Length; i++)
            {
                // Format is '|'-separated groups of ';'-separated "id,value" pairs, all summed per
                // id. Example: "1,100;2,50|1,20" gives id 1 = 120 and id 2 = 50.
                string[] atts = attributes[i].Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int j = 0; j < atts.Length; j++)
                {
                    string[] valueAry = atts[j].Split(new char[] { ',' });
                    bool isContains = false;
                    for (int k = 0; k < mBaceCalls.Count; k++)
                    {
                        // Ids are parsed as int with int.Parse, so a malformed pair throws; the
                        // scan runs over the whole list because each id is only ever added once.
                        if (mBaceCalls[k].id == int.Parse(valueAry[0]))
                        {
                            isContains = true;
                            mBaceCalls[k].num_type += int.Parse(valueAry[1]);
                        }
                    }
                    if (!isContains)
                    {
                        XmlNumericBaseCell cell = new XmlNumericBaseCell();
                        cell.id = int.Parse(valueAry[0]);
                        cell.num_type = int.Parse(valueAry[1]);
                        mBaceCalls.Add(cell);
                    }
                }
            }
            // Only an attributes string with no pairs reaches here; that text has no colour
            // prefix.
            if (mBaceCalls.Count == 0)
            {
                mAttribute.text = "無屬性附加";
            }
            else
            {
                string result = string.Empty;
                foreach (XmlNumericBaseCell value in mBaceCalls)
                {
                    // The accumulated cell is only a holder; display name and percent flag come
                    // from the config row for the same id.
                    XmlNumericBaseCell cell = XmlModel.Get<XmlNumericBaseCell>(value.id);
                    if (cell != null)
                    {
                        if (result != string.Empty)
                        {
                            result += "\n";
                        }
                        result += cell.display + ": +" + value.num_type;
                        // Config num_type 2 marks a percent attribute, so "%" is appended after
                        // the summed value.
                        if (cell.num_type == 2)
                        {
                            result += "%";
                        }
                    }
                    else if(mBaceCalls.Count == 1)
                    {
                        result = "暫無加成";
                    }
                }
                // Odd ids show the bonuses in white and even ids in green.
                if (cellValue.id % 2 == 1)
                {
                    mAttribute.text = ColorConfig.WhiteString + result;
                }
                else
                {
                    mAttribute.text = ColorConfig.GreenString + result;
                }
            }
        }
    }
}
