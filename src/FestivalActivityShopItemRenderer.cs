/*
 * Wraps a sundries shop goods renderer inside a list item and reskins it for one festival
 * template. Start instantiates the inner renderer as a child, finds its background, button and
 * old-price widgets, and routes the inner renderer's events to OnClickShopItem. CommitData expects
 * mData to be an ASObject with "templeId" and "itemData" entries. It picks a sprite suffix from
 * the template, applies it to the background and button using the SevenDay atlas, and passes the
 * item value on to the inner renderer.
 */
using UnityEngine;

public class FestivalActivityShopItemRenderer : UIItemRenderer
{
    /// <summary>
    /// Created in Start; CommitData hands it the SundriesShopItemValue, and its events come back
    /// through OnClickShopItem.
    /// </summary>
    private UISundriesShopGoodItemRenderer mItemRender;
    private UISprite mBg;
    private UIButton mBtn;
    private GameObject mOld;

    protected override void Start()
    {
        GameObject ItemRenderer = AssetManager.LoadAtModule("SundriesShopGoodItemRenderer",
                                                            "SundriesShop");
        GameObject obj = Instantiate(ItemRenderer) as GameObject;
        obj.transform.parent = this.gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        mItemRender = obj.GetComponent<UISundriesShopGoodItemRenderer>() as UISundriesShopGoodItemRenderer;
        mItemRender.eventHandler = OnClickShopItem;

        mBg = UnityHelper.GetSprite(obj, "Background");
        mBtn = UnityHelper.GetButton(obj, "Change");
        mOld = UnityHelper.GetObject(obj, "OldPrice");
        // The old price is hidden whenever a renderer is built.
        mOld.gameObject.SetActive(false);

        // The child lookups above must be done before CommitData touches mBg and mBtn, or those
        // fields are null.
        base.Start();
    }

    private void OnClickShopItem(string type, object data)
    {
        // Only "BuyShopGoods" is passed on; other event types from the inner renderer are dropped.
        if (eventHandler != null && type == "BuyShopGoods")
        {
            // Sends this item's own mData, the whole ASObject with templeId, rather than the data
            // the inner renderer sent.
            eventHandler("BuyShopGoods", mData);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            ASObject dataObj = (ASObject)mData;

            string templeId = (string)dataObj["templeId"];
            // Suffix rule: XY_SEVEN_A1 gives "", XY_SEVEN_A2 gives "_ny", XY_SEVEN_A3 gives "_mc",
            // and any other id keeps "", the plain sprites. For example, A2 yields "canvas_ny" and
            // "btn_select_ny".
            string sign = string.Empty;
            if (templeId == FestivalActivityEventType.XY_SEVEN_A1)
            {
                sign = string.Empty;
            }
            if (templeId == FestivalActivityEventType.XY_SEVEN_A2)
            {
                sign = "_ny";
            }
            if (templeId == FestivalActivityEventType.XY_SEVEN_A3)
            {
                sign = "_mc";
            }
            GameObject atlasGo = AssetManager.LoadAtModule("SevenDay",
                                                           "FestivalActivity");
            UIAtlas atlas = atlasGo.GetComponent<UIAtlas>() as UIAtlas;
            mBg.atlas = atlas;
            mBg.spriteName = "canvas" + sign;
            mBtn.GetComponent<UISprite>().atlas = atlas;
            mBtn.normalSprite = "btn_normal" + sign;
            // Hover deliberately reuses the normal sprite.
            mBtn.hoverSprite = "btn_normal" + sign;
            mBtn.pressedSprite = "btn_select" + sign;
            mBtn.disabledSprite = "btn_disable" + sign;

            // The cast throws if "itemData" is not a SundriesShopItemValue.
            SundriesShopItemValue siv = (SundriesShopItemValue)dataObj["itemData"];
            mItemRender.Data = siv;
        }
    }
}
