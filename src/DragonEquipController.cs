/*
 * List cell for a sellable equipment item. It hosts a UIEquipItemRenderer that shows data.equip
 * with its strengthen and refine buttons hidden, mirrors selectFalg in a checkbox, and forwards
 * checkbox changes upward as "Change" with the cell's EquipSaleValue.
 */
using System;
using UnityEngine;

public class DragonEquipController : UIItemRenderer
{
    private UIEquipItemRenderer mItemRender;

    private UIToggle mToggle;

    protected override void Start()
    {
        GameObject equip_item = AssetManager.LoadAtModule("EquipItemRenderer", "Equip");

        GameObject ei_go = Instantiate(equip_item) as GameObject;
        ei_go.transform.parent = gameObject.transform;
        ei_go.transform.localPosition = Vector3.zero;
        ei_go.transform.localScale = Vector3.one;

        mItemRender = ei_go.GetComponent<UIEquipItemRenderer>();
        mItemRender.eventHandler = OnShow;
        UIButton btn_s = UnityHelper.Get<UIButton>(mItemRender, "ButtonStrengthen");
        btn_s.gameObject.SetActive(false);
        UIButton btn_r = UnityHelper.Get<UIButton>(mItemRender, "ButtonRefine");
        btn_r.gameObject.SetActive(false);

        mToggle = UnityHelper.Get<UIToggle>(gameObject.transform, "CheckBox");
        EventDelegate.Add(mToggle.onChange, OnCheckChange);
        base.Start();
    }

    private void OnShow(string type, System.Object data)
    {
        if (type == "Show_equip_item")
        {
            // The child passes a CopyEquipValue, which is turned into an EquipValue with
            // GetEquipValue before the popup opens.
            EquipPopup.Show((data as CopyEquipValue).GetEquipValue(), "Back");
        }
    }

    private void OnCheckChange()
    {
        // A null mData is skipped, while any type other than EquipSaleValue makes the cast throw.
        EquipSaleValue data = (EquipSaleValue)mData;
        if(data != null)
        {
            data.selectFalg = mToggle.value;
        }
        if(eventHandler != null)
        {
            eventHandler("Change", mData);
        }
    }

    protected override void CommitData()
    {
        EquipSaleValue data = (EquipSaleValue)mData;
        if(data != null)
        {
            mItemRender.Data = data.equip;
            // If the value differs, assigning the toggle can raise OnCheckChange, which stores the
            // same flag and emits Change.
            mToggle.value = data.selectFalg;
        }
    }
}
