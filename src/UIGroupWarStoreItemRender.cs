/*
 * Renders one group war shop row: a goods icon, a name, a price with its currency icon, and a buy
 * button. Start looks up the labels and builds a GoodsItemRenderer child; CommitData fills them
 * from a SecretStoreItemValue and its XmlGvGShop row. Buy clicks go to the owner's eventHandler as
 * click_buy with the row data, while icon clicks open the item details.
 */
using UnityEngine;

public class UIGroupWarStoreItemRender : UIItemRenderer
{
    private GameObject itemPrice;
    private UILabel labelItemName;
    private UILabel labelItemPrice;
    private UISprite spriteTypeIcon;

    private UIButton buttonBuy;

    private GameObject atlas;
    private GameObject atlasBg;

    private object dataObject;
    private UILabel mName;
    private UIGoodsItemRenderer itemRenderer;

    protected override void Start()
    {
        itemPrice = UnityHelper.GetObject(transform, "ItemPrice");
        labelItemName = UnityHelper.Get<UILabel>(transform, "ItemName");
        labelItemPrice = UnityHelper.Get<UILabel>(itemPrice, "Price");

        buttonBuy = UnityHelper.Get<UIButton>(transform, "Buy");
        spriteTypeIcon = UnityHelper.GetSprite(itemPrice, "TypeIcon");
        EventDelegate.Add(buttonBuy.onClick, OnClickBuy);

        GameObject go = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject item = GameObject.Instantiate(go) as GameObject;
        item.transform.parent = transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = new Vector3(-95, -2, 0);
        itemRenderer = item.GetComponent<UIGoodsItemRenderer>();
        mName = UnityHelper.GetLabel(item, "Name");
        // The child's own name label is hidden; CommitData copies its text and colour into this
        // row's ItemName label instead.
        mName.gameObject.SetActive(false);
        base.Start();
    }

    private void OnClickBuy()
    {
        AudioManager.PlayButtonSound();
        eventHandler("click_buy", mData);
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
        SecretStoreItemValue item = (SecretStoreItemValue)mData;
        if (item != null)
        {
            if (itemRenderer != null)
            {
                ResourceValue res = new ResourceValue();
                res.bid = item.bid;
                res.id = item.id;
                res.num = item.num;
                // bid, id and num are copied into a ResourceValue and converted with ToValueByBID
                // to fill the goods icon.
                itemRenderer.Data = res.ToValueByBID();
                itemRenderer.eventHandler = OnClickItem;
                labelItemName.color = mName.color;
                labelItemName.text = mName.text;
            }

            XmlGvGShop xmlShop = XmlModel.Get<XmlGvGShop>(item.sid);
            // The second comma field of spend_type picks the currency icon: 99902 shows gold,
            // 99922 shows godjade, and any other value keeps the sprite already set.
            string[] s_type = xmlShop.spend_type.Split(',');
            if (s_type[1] == "99902")
            {
                spriteTypeIcon.spriteName = "gold";
            }
            else if (s_type[1] == "99922")
            {
                spriteTypeIcon.spriteName = "godjade";
            }
            labelItemPrice.text = xmlShop.spend_num.ToString();
            // Buying is enabled only while has is 0.
            buttonBuy.isEnabled = item.has == 0;
        }
    }
}
