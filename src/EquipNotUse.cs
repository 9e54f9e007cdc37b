/*
 * Marks equipped high-quality equipment whose six bonus properties are all still zero, and sets
 * the city model's "Formation" flag from the result. The one static method reads the player's
 * equips from GlobalModel. It writes isWash on each candidate's entry, which it looks up again by
 * etid. It raises the flag if at least one candidate qualifies and lowers it otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipNotUse
{
    public EquipNotUse()
    {
    }

    public static void SetEquipNotWash()
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        CityModel model2 = ModelManager.GetModel<CityModel>();
        int num = 0;
        XmlOpenConditions conditions = XmlModel.Get<XmlOpenConditions>("EquipForce");
        // Below the level required by the EquipForce open condition nothing runs, so isWash values
        // and the Formation flag keep whatever they held before.
        if (GlobalModel.GetUser().level >= conditions.open_point)
        {
            List<EquipValue> list = new List<EquipValue>();
            for (int i = 0; i < model.Equips.Count; i++)
            {
                // A candidate needs a non-zero hpos and an arm quality of 4 or more; a quality 3
                // item is skipped even when it has no bonuses.
                if ((model.Equips[i].hpos != 0) && (XmlModel.Get<XmlItemArm>(model.Equips[i].item_id).quality >= 4))
                {
                    list.Add(model.Equips[i]);
                }
            }
            for (int j = 0; j < list.Count; j++)
            {
                // num3 counts how many of the six property_add fields are zero; only a count of 6
                // means no bonus of any kind.
                int num3 = 0;
                if (list[j].property_add.attack_add == 0)
                {
                    num3++;
                }
                if (list[j].property_add.attack_area == 0)
                {
                    num3++;
                }
                if (list[j].property_add.def_reduce == 0)
                {
                    num3++;
                }
                if (list[j].property_add.hp_area == 0)
                {
                    num3++;
                }
                if (list[j].property_add.mag_def == 0)
                {
                    num3++;
                }
                if (list[j].property_add.phy_def == 0)
                {
                    num3++;
                }
                EquipValue equipByTID = model.GetEquipByTID(list[j].etid);
                // isWash is cleared on every candidate before the check, so an item that has
                // gained a bonus loses its mark on the next run.
                equipByTID.isWash = 0;
                if (num3 == 6)
                {
                    // The mark also needs a DirectValue with ID 12061 to exist; without it no item
                    // is marked and the flag ends false.
                    DirectValue directByID = model.GetDirectByID(12061);
                    if (directByID != null)
                    {
                        num = 1;
                        equipByTID.isWash = 1;
                        model2.UpdateFlag("Formation", true, 0);
                    }
                }
            }
            // num is 1 if any candidate was marked; the flag is lowered only here, after the loop,
            // so a true set inside the loop is never undone.
            if (num == 0)
            {
                model2.UpdateFlag("Formation", false, 0);
            }
        }
    }
}
