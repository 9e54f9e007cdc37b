/*
 * Renders one plain bag item row: icon, quality frame, name, count, description and a use button.
 * Tapping the button raises "UseItem" and tapping the icon raises "ClickItem", each with the row's
 * data, to whoever set eventHandler.
 */
using UnityEngine;

public class UIBagDirectRenderer : UIItemRenderer {

	private UISprite mColor;
	private UISprite mBorder;
	private UISprite mIcon;
	private GameObject mNew;
	private UILabel mName;
	private UILabel mNumber;
	private UILabel mDescription;
	private UIButton mButtonUse;

	protected override void Start ()
	{
		mColor			= UnityHelper.GetSprite(transform, "Item/Color");
		mBorder			= UnityHelper.GetSprite(transform, "Item/Border");
		mIcon			= UnityHelper.GetSprite(transform, "Item/Icon");
		mNew			= UnityHelper.GetObject(transform, "Item/New");
		mName			= UnityHelper.GetLabel(transform, "Name");
		mNumber			= UnityHelper.GetLabel(transform, "Number/Label");
		mDescription	= UnityHelper.GetLabel(transform, "Description/Label");
		mButtonUse		= UnityHelper.GetButton(transform, "ButtonUse");
		
		EventDelegate.Add(mButtonUse.onClick, OnUseItem);
        UIEventListener.Get(mIcon.gameObject).onClick = OnClickItem;
		base.Start ();
	}

	private void OnUseItem(){
		if(eventHandler != null){
			eventHandler("UseItem", mData);
		}
	}
    private void OnClickItem(GameObject go)
    {
        if( eventHandler != null)
        {
            eventHandler("ClickItem", mData);
        }
    }

	protected override void CommitData ()
	{
		DirectValue v = (DirectValue)mData;
		if(v != null){
			// Item details come from the static item table keyed by item_id; the row data supplies
			// only the owned count and the new flag.
			XmlItemDirect xml	= XmlModel.Get<XmlItemDirect>(v.item_id);
			mIcon.spriteName	= xml.head_icon;
			mNew.SetActive(v.isNew);
			// Quality picks the frame art and name colour: quality 3 gives "frame_color_3" and
			// "item_frame_3".
			mColor.spriteName	= "frame_color_"+xml.quality;
			mBorder.spriteName	= "item_frame_"+xml.quality;
			mName.color			= ColorConfig.GetColor(xml.quality);
			mName.text			= xml.name;
			mNumber.text		= "數量: "+v.num;
			mDescription.text	= xml.info;
			// Items with minor_type 4 get no use button.
			mButtonUse.gameObject.SetActive(xml.minor_type == 4 ? false : true);
		}
	}
}
