/// <summary>
/// 装备出售数据
/// </summary>
public class EquipDressSaleValue{
    public EquipDressValue dress;
    /// <summary>
    /// Selection flag for bulk sale; the item itself is held by reference.
    /// </summary>
    public bool selectFalg;
}
/// <summary>
/// 装备出售数据
/// </summary>
public class EquipSaleValue{
    public CopyEquipValue equip;
    public bool selectFalg;
}
