/*
 * Store cell that copies the hell-store item prefab as its view, then fills it from a
 * HellStoreItemValue. The price and currency icon come from the XmlRedShop row for the item's sid.
 */
using UnityEngine;

public class DiamondBattleStoreItemRenderer : UIHellStoreItemRenderer {

	protected override void Start(){
		GameObject go = AssetManager.LoadAtModule("HellStoreItemRenderer", "HellStore");
		GameObject pre = (GameObject)Instantiate(go);
		pre.transform.parent = gameObject.transform;
		pre.transform.localPosition = Vector3.zero;
		pre.transform.localScale = Vector3.one;
		// The copy's own renderer component is removed so that only this object drives the view,
		// which InitView then binds to.
		Destroy(pre.GetComponent<UIHellStoreItemRenderer>());
		InitView(pre.transform);
		mIsStart = true;
		enabled = false;
		Validate();
	}

	protected override void CommitData(){
		HellStoreItemValue data = (HellStoreItemValue)mData;
		if(data != null){
			if(itemRenderer != null){
				ResourceValue resValue = new ResourceValue();
				resValue.bid = data.bid;
				resValue.id = data.id;
				resValue.num = data.num;
				itemRenderer.Data = resValue.ToValueByBID();
				itemRenderer.eventHandler = OnClickItem;
				labelItemName.color = mName.color;
				labelItemName.text = mName.text;
			}
			XmlRedShop xmlData = XmlModel.Get<XmlRedShop>(data.sid);
			// spend_type holds comma-separated text. "6,12113" selects the red-diamond icon and
			// "9,99902" another icon; any other value keeps the current icon.
			string[] typeStr = xmlData.spend_type.Split(',');
			if(xmlData.spend_type == "6,12113"){
				spriteTypeIcon.spriteName = "Red_Dimon";
			}else if(typeStr[0] == "9" && typeStr[1] == "99902"){
				spriteTypeIcon.spriteName = "daoju_05";
			}
			labelItemPrice.text = xmlData.spend_num.ToString();
			// The buy button is enabled only while has is 0, and the shop controller sets has to 1
			// after a successful buy.
			buttonBuy.isEnabled = data.has == 0;
			// This overwrites the mName copy made above with the item renderer's GoodName.
			labelItemName.color = itemRenderer.GoodName.color;
			labelItemName.text = itemRenderer.GoodName.text;
		}
	}
}
