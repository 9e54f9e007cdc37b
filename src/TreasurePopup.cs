/// <summary>
/// Entry point for a treasure's detail popup, as EquipPopup is for equipment: the detail, its union
/// and its gems are shown by TreasureUnionPopup, which maps the '|'-separated flags to buttons.
/// </summary>
public class TreasurePopup
{
    public static void Show(TreasureValue data, string flags, TypeEventHandler handler = null)
    {
        TreasureUnionPopup.Show(data, flags, handler);
    }
}
