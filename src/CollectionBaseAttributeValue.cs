// 基础属性值
public class CollectionBaseAttributeValue
{
    /// <summary>
    /// type pairs with value to form one attribute entry.
    /// </summary>
    public int type;
    public int value;
}
