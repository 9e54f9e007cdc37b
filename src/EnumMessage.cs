/// <summary>
/// Commands sent under EnumMessageCategory.EQUIPBUFF.
/// </summary>
public enum EnumMessage
{
    EQUIPBUFF_ACTIVATION = 2,
    EQUIPBUFF_UP = 3,
    TREASURE_UP = 7
}
