/*
 * Lists the player's genuine items in a scrolling bag panel with a carried/maximum count. Data
 * copies the given list. CommitData sorts the copy, resets fields on each item, hands them to the
 * list content, then springs the panel down and, once that finishes, back up. Start sizes the clip
 * region from the screen height and sets up the list before base.Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GenuineBagController : UIAutoCommitBehaviour
{
    public UIPanel pnlBag;
    protected UIListContent mBagContent;
    protected ListCollection mBagCollection;
    protected UILabel mLabelCapacity;
    /// <summary>
    /// This is the setter's own copy, so sorting does not reorder the caller's list. The items
    /// themselves are shared, so the field resets in CommitData also show in the caller's objects.
    /// </summary>
    protected List<GenuineValue> mData;

    protected override void CommitData()
    {
        if (this.mData != null)
        {
            this.mBagCollection.Clear();
            this.mData.Sort(GenuineValueComparer.Instance);
            foreach (GenuineValue value in this.mData)
            {
                // item_type, check and shop are cleared on every item before it is listed,
                // whatever values they had.
                value.item_type = 0;
                value.check = false;
                value.shop = 0;
                this.mBagCollection.Add(value);
            }
            this.mBagContent.DataProvider = this.mBagCollection;
            this.mBagContent.InvalidAnimateNow(1);
            // The count shown is the number of listed items against the user's max_genuine. For
            // example, 12 items with a maximum of 30 shows 12/30.
            this.mLabelCapacity.text = "攜帶數: [00ff00]" + this.mBagContent.DataProvider.Count + "/" + GlobalModel.GetUser().max_genuine;
            // Springs 100 units down at strength 50. SetPos then springs 100 back up from wherever
            // the panel is when the first spring finishes.
            SpringPanel.Begin(this.pnlBag.gameObject, new Vector3(0f, this.pnlBag.transform.localPosition.y - 100f, 0f), 50f).onFinished = new SpringPanel.OnFinished(this.SetPos);
        }
    }

    public static XmlZhenqi setXmlZhenqi(GenuineValue val)
    {
        XmlZhenqi xml = XmlModel.Get<XmlZhenqi>(val.item_id);
        return xml;
    }

    private void SetPos()
    {
        SpringPanel.Begin(this.pnlBag.gameObject, new Vector3(0f, this.pnlBag.transform.localPosition.y + 100f, 0f), 40f);
    }

    protected override void Start()
    {
        // Clip height is the screen height minus fixed margins of 50, 120, 37 and 80. A height of
        // 1136 gives 849.
        int num = (((((int) Config.RealHeight) - 0x32) - 120) - 0x25) - 80;
        UISprite sprite = UnityHelper.GetSprite(base.transform, "Bg");
        sprite.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f);
        Vector4 baseClipRegion = this.pnlBag.baseClipRegion;
        baseClipRegion.w = num;
        // y of minus half the height places the clip region's centre so it extends downward from
        // the panel origin.
        baseClipRegion.y = -baseClipRegion.w / 2f;
        this.pnlBag.baseClipRegion = baseClipRegion;
        this.pnlBag.transform.localPosition = new Vector3(0f, -167f, 0f);
        this.mBagCollection = new ListCollection();
        this.mBagContent = this.pnlBag.GetComponentInChildren<UIListContent>();
        // 0x9e is a row size of 158.
        this.mBagContent.itemSize = 0x9e;
        this.mBagContent.ItemRenderer = AssetManager.LoadAtModule("GenuineEquipItemRenderer", "Genuine");
        this.mLabelCapacity = UnityHelper.Get<UILabel>(base.transform, "Bottom/LabelCapacity");
        base.Start();
    }

    public List<GenuineValue> Data
    {
        set
        {
            this.mData = new List<GenuineValue>(value);
        }
    }
}
