/// <summary>
/// Gem socket rules of a treasure.
/// </summary>
public class TreasureStoneHelper
{
    /// <summary>
    /// Number of sockets open at the treasure's refine level. add_position lists the refine level
    /// that opens each socket, as the socket screen reads it: "0,5,10,15" with refine 7 gives 2.
    /// </summary>
    public static int openCount(TreasureValue value)
    {
        XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
        if (string.IsNullOrEmpty(xml.add_position))
        {
            return 0;
        }
        int count = 0;
        string[] openPosition = xml.add_position.Split(',');
        for (int i = 0; i < openPosition.Length; i++)
        {
            if (value.refine >= int.Parse(openPosition[i]))
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Shows a gem as its detail views do: its sprites and coloured name, and its attribute from
    /// add_attribute "attributeId,value" as the socket screen reads it ("+30", with "%" when the
    /// attribute's num_type is 2). An attribute missing from the numeric table leaves the label as it is.
    /// </summary>
    public static void ShowGem(TreasureStoneValue value, UISprite stone, UISprite shine, UILabel name, UILabel attribute)
    {
        XmlItemTreasureGem gem = XmlModel.Get<XmlItemTreasureGem>(value.item_id);
        stone.spriteName = "stone_" + gem.type;
        shine.spriteName = "stone_shine_" + gem.quality;
        name.text = ColorConfig.GetTresureStoneColorStr(gem.type) + gem.name;

        string[] attributes = gem.add_attribute.Split(',');
        XmlNumericBaseCell numericBase = XmlModel.Get<XmlNumericBaseCell>(attributes[0]);
        if (numericBase != null)
        {
            string addition = numericBase.display + " +" + attributes[1];
            if (numericBase.num_type == 2)
            {
                addition += "%";
            }
            attribute.text = addition;
        }
    }
}
