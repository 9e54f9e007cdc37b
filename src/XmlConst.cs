/// <summary>
/// Kinds and ids used in the "kind,id,amount" cost strings of the XML tables.
/// </summary>
public class XmlConst
{
    public enum PropType
    {
        ITEM = 1,
        TREASURE = 3,
        /// <summary>
        /// A direct item, counted through GlobalModel.GetDirectByID.
        /// </summary>
        CAPACITY = 6,
        /// <summary>
        /// A resource such as silver.
        /// </summary>
        DIRECT = 9
    }

    public enum DirectType
    {
        SILVER = 99901
    }
}
