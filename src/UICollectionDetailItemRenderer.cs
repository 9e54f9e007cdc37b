/*
 * Draws one collection summary row. The public type field, set on the instance, chooses which of
 * the value's three count pairs and attribute lists to show. Attributes are looked up in the
 * numeric table by their type and joined one per line. Attributes missing from that table are
 * skipped, and an empty result shows a gray placeholder instead.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One kind of another player's collection, chosen by type (1 partners, 2 equipment, 3 treasures):
/// its title, the count collected against the max, and the attributes the collection adds.
/// </summary>
public class UICollectionDetailItemRenderer : UIItemRenderer
{
    public int type;

    private UILabel mTitle;
    private UILabel mCount;
    private UILabel mAttribute;

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title");
        mCount = UnityHelper.GetLabel(transform, "Count");
        mAttribute = UnityHelper.GetLabel(transform, "Attribute");
        base.Start();
    }

    protected override void CommitData()
    {
        CheckFormationCollectionValue value = mData as CheckFormationCollectionValue;
        if (value != null)
        {
            int cur;
            int max;
            List<CollectionBaseAttributeValue> attributes;
            if (type == 1)
            {
                mTitle.text = "夥伴收集";
                cur = value.hero_cur;
                max = value.hero_max;
                attributes = value.herolist;
            }
            else if (type == 2)
            {
                mTitle.text = "裝備收集";
                cur = value.item_cur;
                max = value.item_max;
                attributes = value.itemlist;
            }
            else
            {
                // This branch is reached for every type other than 1 and 2, so values such as 0 or
                // 4 also show treasures.
                mTitle.text = "寶物收集";
                cur = value.treasure_cur;
                max = value.treasure_max;
                attributes = value.treasurelist;
            }
            // The current count is shown in green NGUI markup: cur 12 and max 30 give
            // "[00ff00]12[-]/30".
            mCount.text = "[00ff00]" + cur + "[-]/" + max;

            // One line per attribute, e.g. "生命 +120", with "%" when num_type is 2.
            string text = string.Empty;
            // A null list ends up with the same placeholder as an empty one.
            if (attributes != null)
            {
                for (int i = 0; i < attributes.Count; i++)
                {
                    XmlNumericBaseCell numericBase = XmlModel.Get<XmlNumericBaseCell>(attributes[i].type);
                    if (numericBase == null)
                    {
                        continue;
                    }
                    // A newline is added only between written entries, so skipped attributes leave
                    // no blank lines.
                    if (text != string.Empty)
                    {
                        text += "\n";
                    }
                    text += numericBase.display + " +" + attributes[i].value;
                    if (numericBase.num_type == 2)
                    {
                        text += "%";
                    }
                }
            }
            // This is also reached when every attribute was missing from the numeric table.
            if (text == string.Empty)
            {
                text = ColorConfig.GrayString + "暫無屬性加成";
            }
            mAttribute.text = text;
        }
    }
}
