/// <summary>
/// Socket dest of the collection (equip buff) module.
/// </summary>
public enum EnumMessageCategory
{
    EQUIPBUFF = 36
}
