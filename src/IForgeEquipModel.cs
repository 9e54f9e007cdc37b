/// <summary>
/// An IModel contract exposing the forge data, an equipment ListCollection and the selected
/// equipment, two settable flags, and two calls taking an etid.
/// </summary>
public interface IForgeEquipModel : IModel
{
    ForgeEquipBaseValue Data { get; }
    ListCollection EquipsListCollection { get; }
    EquipValue SelectedEquip { get; }
    bool IsSelectedEquip { get; set; }
    bool IsCanLoop { get; set; }
    void DoInitialize(int etid);
    void DoForgeEquip(int etid);
}
