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
}
