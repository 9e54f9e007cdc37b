/*
 * Holds the button flag names that equipment popups split on '|', and Show routes an item to the
 * suit popup or the base popup by its XML record.
 */
using UnityEngine;

public class EquipPopup
{
    public const string Replace = "Replace";
    public const string Setdown = "Setdown";
    public const string Strengthen = "Strengthen";
    public const string Forge = "Forge";
    /// <summary>
    /// This default flag set gives four buttons; None ("Back") gives a single button that only
    /// closes.
    /// </summary>
    public const string All = "Replace|Setdown|Strengthen|Forge";
    public const string None = "Back";
    public const string DropSearch = "DropSearch";

    public enum Type
    {
        Owner = 0,
        Other = 1
    }

    public static void Show(EquipValue data, string flags = All, TypeEventHandler handler = null,Type type = Type.Owner)
    {
        XmlItemArm xml = XmlModel.Get<XmlItemArm>(data.item_id);
        // Items without an XmlItemArm record open no popup.
        if (xml == null)
        {
            return;
        }

        if (xml.suit != 0)
        {
            EquipSuitPopup.Show(data, flags, handler,type);
        }
        else
        {
            EquipBasePopup.Show(data, flags, handler,type);
        }
    }    
}
