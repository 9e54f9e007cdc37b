/*
 * Draws one shop slot: a nested goods renderer for the item, its name, a price with a currency
 * icon, and a buy button. CommitData builds a resource from the entry's bid, id and num for the
 * goods renderer. It reads the price and currency from the shop table by sid and enables buying
 * only when the entry's has field is zero. The buy button raises CLICK_BUY with the entry, which
 * the store turns into a purchase.
 */
using UnityEngine;
using System;

public class UITreasureEvoluationStoreItemRenderer : UIItemRenderer
{
    protected GameObject itemPrice;
    protected UILabel labelItemName;
    protected UILabel labelItemPrice;
    protected UISprite spriteTypeIcon;
    protected UIButton buttonBuy;
    protected GameObject atlas;
    protected GameObject atlasBg;
    protected object dataObject;
    protected UIGoodsItemRenderer itemRenderer;
    protected UILabel mName;

    protected override void Start()
    {
        InitView(transform);
        base.Start();
    }



    protected void InitView(Transform go)
    {
        itemPrice = UnityHelper.GetObject(go, "ItemPrice");
        labelItemName = UnityHelper.Get<UILabel>(go, "ItemName");
        labelItemPrice = UnityHelper.Get<UILabel>(itemPrice, "Price");
        buttonBuy = UnityHelper.Get<UIButton>(go, "Buy");
        spriteTypeIcon = UnityHelper.GetSprite(itemPrice, "TypeIcon");
        EventDelegate.Add(buttonBuy.onClick, OnClickBuy);
        GameObject prefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject go2 = Instantiate(prefab) as GameObject;
        go2.transform.parent = go;
        go2.transform.localScale = Vector3.one;
        go2.transform.localPosition = new Vector3(-95,-2,0);
        itemRenderer = go2.GetComponent<UIGoodsItemRenderer>();
        // The nested renderer's own name label is hidden; its text and colour are copied into this
        // slot's name label instead.
        mName = UnityHelper.GetLabel(go2, "Name");
        mName.gameObject.SetActive(false);
    }
    private void OnClickBuy()
    {
        AudioManager.PlayButtonSound();
        eventHandler("CLICK_BUY", mData);

    }

    protected void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }


    protected override void CommitData()
    {
        var item = (TreasureEvoluationStoreItemValue) mData;
        if (item!=null)
        {
            if(itemRenderer != null)
            {
                // The entry is repacked as a resource so the goods renderer can resolve it by bid
                // into a displayable value.
                ResourceValue res = new ResourceValue();
                res.bid = item.bid;
                res.id = item.id;
                res.num = item.num;
                itemRenderer.Data = res.ToValueByBID();
                itemRenderer.eventHandler = OnClickItem;
                labelItemName.color = mName.color;
                labelItemName.text = mName.text;
    }
            XmlEvolvedShop xml = XmlModel.Get<XmlEvolvedShop>(item.sid);
            // spend_type is a comma-separated pair. An exact match on the first string picks one
            // icon; first part 9 with second part 99902 picks another; any other value keeps the
            // previous sprite. An entry whose first part is 9 must have a second part for that
            // index to exist.
            string[] spendType = xml.spend_type.Split(',');
            if (xml.spend_type == "6,12118")
            {
                spriteTypeIcon.spriteName = "daoju_lingbao";
            }
            else if (spendType[0] == "9" && spendType[1] == "99902" )
            {
                spriteTypeIcon.spriteName = "daoju_05";
            }

             labelItemPrice.text = xml.spend_num.ToString();
            // has equal to zero enables buying; any other value disables the button.
            buttonBuy.isEnabled = item.has == 0;
            // The name is copied from the goods renderer's GoodName, overwriting the copy taken
            // above.
            labelItemName.color = itemRenderer.GoodName.color;
            labelItemName.text = itemRenderer.GoodName.text;
        }
    }
}
