/*
 * Reward popup kept as one shared instance. The list overload converts resource values into
 * display objects and forwards them. The ArrayList overload creates the popup on first use, and on
 * later calls only swaps its title, close handler and data before redrawing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HellBattleRewardPopup : RewardPopup
{
    private static HellBattleRewardPopup mInstance = null;

    public static void Show(List<ResourceValue> data, EventHandler closeHandler = null, string tittle = "", int anima = 0, string btnName = "")
    {
        // A null list shows nothing, while an empty list still opens the popup with no entries.
        if (data == null)
        {
            return;
        }
        ArrayList listdata = new ArrayList();
        for (int i = 0; i < data.Count; i++)
        {
            // Entries whose conversion gives null are dropped, so the popup can show fewer items
            // than were passed in.
            object obj = data[i].ToValueByBID();
            if (obj != null)
            {
                listdata.Add(obj);
            }
        }
        Show(listdata, closeHandler, tittle, 0, string.Empty);
    }

    public static void Show(ArrayList data, EventHandler closeHandler = null, string tittle = "", int anima = 0, string btnName = "")
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("HellBattleRewardPopup", "HellBattle");

            GameObject go = Instantiate(prefab) as GameObject;
            go.name = "HellBattleRewardPopup";
            mInstance = go.GetComponent<HellBattleRewardPopup>();
            mInstance.Open();
        }
        mInstance.TitleString = tittle;
        mInstance.CloseHandler = closeHandler;
        mInstance.Data = data;
        mInstance.InvalidNow();
    }
}
