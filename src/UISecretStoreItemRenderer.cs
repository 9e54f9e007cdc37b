/*
 * Renders one secret store slot: a goods icon, the item's name, its price with a currency icon,
 * and a buy button. Start finds the child widgets and clones a goods item renderer into the slot.
 * It also hides that renderer's own name label. CommitData builds a ResourceValue from the item so
 * the goods renderer can draw it. It then copies that renderer's name text and color into this
 * slot's label, and reads price and currency from the item's XmlMystery entry.
 */
using UnityEngine;

public class UISecretStoreItemRenderer : UIItemRenderer
{
    private GameObject itemPrice;
    private UILabel labelItemName;
    private UILabel labelItemPrice;
    private UISprite spriteTypeIcon;
    private UIButton buttonBuy;
    private GameObject atlas, atlasBg;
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

        // The cloned goods renderer sits at a fixed offset on the left of the slot.
        var go = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        var itemGo = Instantiate(go) as GameObject;
        itemGo.transform.parent = transform;
        itemGo.transform.localScale = Vector3.one;
        itemGo.transform.localPosition = new Vector3(-95, -2, 0);
        itemRenderer = itemGo.GetComponent<UIGoodsItemRenderer>();
        mName = UnityHelper.GetLabel(itemGo, "Name");
        // Its name label stays hidden. CommitData copies that label's text and color into
        // labelItemName instead.
        mName.gameObject.SetActive(false);
        base.Start();
    }

    private void OnClickBuy()
    {
        AudioManager.PlayButtonSound();
        // The owner receives "click_buy" with this slot's data. The controller uses that data as a
        // SecretStoreItemValue.
        eventHandler("click_buy", mData);
    }

    private void OnClickItem(string type, object data)
    {
        if (type == "clickGoodsItem" && data != null) {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    protected override void CommitData()
    {
        SecretStoreItemValue value = (SecretStoreItemValue)mData;
        if(value != null) {
            // Until Start has created itemRenderer, data commits skip the icon and name. Only the
            // price and button are updated then.
            if (itemRenderer != null) {
                ResourceValue resource = new ResourceValue();
                resource.bid = value.bid;
                resource.id = value.id;
                resource.num = value.num;
                itemRenderer.Data = resource.ToValueByBID();
                itemRenderer.eventHandler = OnClickItem;
                // The name is copied right after Data is set. This relies on the goods renderer
                // filling its Name label during that assignment.
                labelItemName.color = mName.color;
                labelItemName.text = mName.text;
            }
            XmlMystery xml = XmlModel.Get<XmlMystery>(value.sid);
            // Two spend_type codes map to the "gold" and "ghost" sprites. Any other code leaves
            // the previous sprite in place.
            if (xml.spend_type == 99902) {
                spriteTypeIcon.spriteName = "gold";
            } else if (xml.spend_type == 99906) {
                spriteTypeIcon.spriteName = "ghost";
            }
            labelItemPrice.text = xml.spend_num.ToString();
            // Buying is allowed only while has is 0. The model sets has to 1 after a successful
            // buy.
            buttonBuy.isEnabled = (value.has == 0);
        }
    }
}
