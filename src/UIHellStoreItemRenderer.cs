/*
 * Store slot renderer: InitView finds the price, name and buy controls and adds a goods renderer
 * as a child. CommitData fills them from a HellStoreItemValue and its shop table entry. The buy
 * button sends the slot's data to the owner under click_buy.
 */
using UnityEngine;
using System;

public class UIHellStoreItemRenderer : UIItemRenderer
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
        // The goods renderer's own name label is hidden; its text and color are copied to
        // labelItemName instead.
        go2.transform.localPosition = new Vector3(-95f, -2f, 0f);
        itemRenderer = go2.GetComponent<UIGoodsItemRenderer>();

        mName = UnityHelper.GetLabel(go2, "Name");
        mName.gameObject.SetActive(false);
    }
    private void OnClickBuy()
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("click_buy", mData);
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
        HellStoreItemValue item = mData as HellStoreItemValue;
        if (item != null)
        {
            if (itemRenderer != null)
            {
                // The item's bid, id and num are wrapped in a ResourceValue so the goods renderer
                // receives the converted display object.
                ResourceValue rv = new ResourceValue();
                rv.bid = item.bid;
                rv.id = item.id;
                rv.num = item.num;
                itemRenderer.Data = rv.ToValueByBID();
                itemRenderer.eventHandler = OnClickItem;

                labelItemName.color = mName.color;
                labelItemName.text = mName.text;
            }
            XmlHellShop hell = XmlModel.Get<XmlHellShop>(item.sid);
            // spend_type is a comma list. The second branch reads spend[1], so any value other
            // than the exact first pair needs at least one comma. When neither branch matches, the
            // icon keeps its previous sprite.
            string[] spend = hell.spend_type.Split(new char[] { ',' });
            // 精元丹图标设置
            if (hell.spend_type == "6,12093")
            {
                spriteTypeIcon.spriteName = "daoju_yanghun";
            }
            // 离火圣焰兑换的特殊处理
            else if (spend[0] == "9" && spend[1] == "99902")
            {
                spriteTypeIcon.spriteName = "daoju_05";
            }
            labelItemPrice.text = hell.spend_num.ToString();
            // Buying is enabled only while has is 0; the model sets has to 1 after a successful
            // buy.
            buttonBuy.isEnabled = item.has == 0;
            // Name text and color are taken from the goods renderer after its data has been set.
            labelItemName.color = itemRenderer.GoodName.color;
            labelItemName.text = itemRenderer.GoodName.text;
        }
    }
}
