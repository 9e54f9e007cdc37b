/*
 * Draws one checkable treasure entry in the reselection popup by nesting a generic goods renderer
 * and a checkbox. Checkbox changes are written into the bound value and reported as SELECT_REWARD
 * to the popup, which then updates every entry.
 */
using UnityEngine;

public class UITreasureEvoluationSelectItemRenderer : UIItemRenderer
{
    public bool isSelected = false;
    private UIGoodsItemRenderer mGoodsItemRenderer;
    private UIToggle mCheckBox;
    private UILabel mName;

    protected override void Start()
    {
        GameObject itemPrefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject go = Instantiate(itemPrefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        mGoodsItemRenderer = go.GetComponent<UIGoodsItemRenderer>();
        mName = UnityHelper.GetLabel(go, "Name");
        // The nested renderer's name label is hidden so that only the icon shows beside the
        // checkbox.
        mName.gameObject.SetActive(false);
        mCheckBox = UnityHelper.Get<UIToggle>(transform, "CheckBox");
        EventDelegate.Add(mCheckBox.onChange, OnChange);
        base.Start();
    }

    private void OnChange()
    {
        // The value object is shared with the popup's data, so writing isSelected here is what the
        // popup reads on confirm.
        var item = (TreasureEvoluationSelectItemValue)mData;
        if(item != null)
        {
            item.isSelected = mCheckBox.value;
        }
        if (eventHandler != null)
        {
            eventHandler("SELECT_REWARD", mData);
        }
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            var item = (TreasureEvoluationSelectItemValue)mData;
            mGoodsItemRenderer.Data = item.treasureValue;
            mGoodsItemRenderer.eventHandler = OnClickItem;
            // Setting the toggle may raise onChange and resend SELECT_REWARD; the popup ignores
            // that for unchecked entries.
            mCheckBox.value = item.isSelected;
        }
    }
}
