using UnityEngine;

/// <summary>
/// Shop tab: the items that can be exchanged for fragments. Every entry is marked as a shop item,
/// so its card shows the fragment cost and the exchange button.
/// </summary>
public class GenuineShopController : UIAutoCommitBehaviour
{
    public UIPanel pnlShop;
    protected UIListContent mShopContent;
    protected ListCollection mData;

    protected override void CommitData()
    {
        if (this.mData != null)
        {
            for (int i = 0; i < this.mData.Count; i++)
            {
                GenuineValue value = (GenuineValue)this.mData[i];
                value.item_type = 0;
                value.check = false;
                value.shop = 1;
            }
            this.mShopContent.DataProvider = this.mData;
        }
    }

    protected override void Start()
    {
        // Same bands as the bag tab: the list takes the screen height less the header, tabs and
        // footer.
        int num = (((((int) Config.RealHeight) - 0x32) - 120) - 0x25) - 80;
        UISprite sprite = UnityHelper.GetSprite(base.transform, "Bg");
        sprite.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f);
        Vector4 baseClipRegion = this.pnlShop.baseClipRegion;
        baseClipRegion.w = num;
        baseClipRegion.y = -baseClipRegion.w / 2f;
        this.pnlShop.baseClipRegion = baseClipRegion;
        this.pnlShop.transform.localPosition = new Vector3(0f, -167f, 0f);
        this.mShopContent = UnityHelper.Get<UIListContent>(this.pnlShop, "ListContent");
        this.mShopContent.itemSize = 0x9e;
        this.mShopContent.ItemRenderer = AssetManager.LoadAtModule("GenuineEquipItemRenderer", "Genuine");
        base.Start();
    }

    public ListCollection Data
    {
        set
        {
            this.mData = value;
            this.InvalidNow();
        }
    }
}
