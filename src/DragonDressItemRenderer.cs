/*
 * List cell for a sellable dress. It hosts a DressBackupItemRenderer that shows data.dress with
 * its Setup button hidden, keeps a checkbox in step with selectFalg, and reports each checkbox
 * change upward as "Change" with mData.
 */
using UnityEngine;

public class DragonDressItemRenderer : UIItemRenderer
{
    private DressBackupItemRenderer mItemRender;

    private UIToggle mToggle;

    protected override void Start()
    {
        GameObject backup_item = AssetManager.LoadAtModule("DressBackupItemRenderer", "Dress");
        GameObject bi_go = Instantiate(backup_item) as GameObject;
        bi_go.transform.parent = gameObject.transform;
        bi_go.transform.localPosition = Vector3.zero;
        bi_go.transform.localScale = Vector3.one;

        mItemRender = bi_go.GetComponent<DressBackupItemRenderer>();
        // The child's ShowDress event opens the dress popup here and is not passed on to
        // eventHandler.
        mItemRender.eventHandler = OnShow;
        UIButton btn = UnityHelper.Get<UIButton>(mItemRender, "Setup");
        btn.gameObject.SetActive(false);

        mToggle = UnityHelper.Get<UIToggle>(gameObject.transform, "CheckBox");
        EventDelegate.Add(mToggle.onChange, OnCheckChange);
        base.Start();
    }

    private void OnCheckChange()
    {
        // A null mData is skipped, while any type other than EquipDressSaleValue makes the cast
        // throw.
        EquipDressSaleValue data = (EquipDressSaleValue)mData;
        if (data != null)
        {
            data.selectFalg = mToggle.value;
        }
        if (eventHandler != null)
        {
            eventHandler("Change", mData);
        }
    }

    private void OnShow(string type, object data)
    {
        EquipDressValue equip = data as EquipDressValue;
        if(type == "ShowDress")
        {
            DressPopup.Show(equip,8);
        }
    }

    protected override void CommitData()
    {
        EquipDressSaleValue data = (EquipDressSaleValue)mData;
        if (data != null)
        {
            mItemRender.Data = data.dress;
            // If the value differs, setting the toggle can raise OnCheckChange, which writes the
            // same flag back and emits Change.
            mToggle.value = data.selectFalg;
        }
    }
}
