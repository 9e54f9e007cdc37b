/*
 * Renders one plain item in the sell list with its sell price and a tick box. The tick state lives
 * on the DirectCheckValue wrapper rather than in the row. CommitData restores the tick when a row
 * is reused, and OnChange writes it back before raising "Change" with the data.
 */
using UnityEngine;

public class UIBagDirectSellRenderer : UIItemRenderer {

	private UISprite mColor;
	private UISprite mBorder;
	private UISprite mIcon;
	private UILabel mName;
	private UILabel mNumber;
	private UILabel mDescription;
	private UILabel mPrice;
	private UIToggle mCheckBox;
	
    protected override void Start ()
	{
	    mColor			= UnityHelper.GetSprite(transform, "Item/Color");
	    mBorder			= UnityHelper.GetSprite(transform, "Item/Border");
	    mIcon			= UnityHelper.GetSprite(transform, "Item/Icon");
	    mName			= UnityHelper.GetLabel(transform, "Name");
	    mNumber			= UnityHelper.GetLabel(transform, "Number/Label");
	    mDescription	= UnityHelper.GetLabel(transform, "Description/Label");
		mPrice			= UnityHelper.GetLabel(transform, "SilverCoin/Label");
		mCheckBox		= UnityHelper.Get<UIToggle>(transform, "CheckBox");
		
		EventDelegate.Add(mCheckBox.onChange, OnChange);
	    base.Start ();
	}
	
	private void OnChange(){
		DirectCheckValue v = (DirectCheckValue)mData;
		if(v != null){
			// The flag is written before the event is raised, so the owner reads the updated
			// isSelected from the data it receives.
			v.isSelected	= mCheckBox.value;
		}
		if(eventHandler != null){
			eventHandler("Change", mData);
		}
	}

	protected override void CommitData ()
	{
		DirectCheckValue v = (DirectCheckValue)mData;
		if(v != null){
		    XmlItemDirect xml	= XmlModel.Get<XmlItemDirect>(v.direct.item_id);
		    mIcon.spriteName	= xml.head_icon;
		    mColor.spriteName	= "frame_color_"+xml.quality;
		    mBorder.spriteName	= "item_frame_"+xml.quality;
		    mName.color			= ColorConfig.GetColor(xml.quality);
		    mName.text			= xml.name;
		    mNumber.text		= "數量: "+v.direct.num;
		    mDescription.text	= xml.info;
			// The shown price is the per-unit sell_num from the item table, not multiplied by the
			// owned count.
			mPrice.text			= xml.sell_num.ToString();
			mCheckBox.value		= v.isSelected;
		}
	}
}
