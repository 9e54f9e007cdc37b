/*
 * List row for one tactic, showing its icon frame, name, level, quality and description from the
 * XmlFormation record for its fid. The Insert button raises "AddAbsorption" with the row's data
 * through eventHandler.
 */
using UnityEngine;

public class UITacticsItemRender : UIItemRenderer
{
	private UISprite mItemColor;
	
	private UISprite mItemIcon;
	
	private UISprite mItemBorder;
	
	private UILabel mName;
	
	private UILabel mLevel;
	
	private UILabel mQuality;
	
	private UILabel mDescription;
	
	protected override void Start()
	{
		mItemColor = UnityHelper.GetSprite(transform, "Item/Color");
		mItemIcon = UnityHelper.GetSprite(transform, "Item/Icon");
		mItemBorder = UnityHelper.GetSprite(transform, "Item/Border");
		
		mName = UnityHelper.GetLabel(transform, "Name");
		
		mLevel = UnityHelper.GetLabel(transform, "Level/Label");
		mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
		
		mDescription = UnityHelper.GetLabel(transform, "Description/Label");
		
		UIButton triggerButton = UnityHelper.GetButton(transform, "Insert");
		EventDelegate.Add(triggerButton.onClick, OnClickInsert);
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		TacticsValue value = mData as TacticsValue;
		
		if (value != null)
		{
			XmlFormation xml = XmlModel.Get<XmlFormation>(value.fid);
			if(xml == null) return;
			// Colour and border sprites are picked by quality. For example, quality 3 gives
			// "frame_color_3" and "item_frame_3", and the same quality also picks the name colour.
			mItemColor.spriteName = "frame_color_" + xml.quality;
			mItemIcon.spriteName = xml.head_icon;
			mItemBorder.spriteName = "item_frame_" + xml.quality;
			
			mName.text = xml.name;
			mName.color = ColorConfig.GetColor(xml.quality);
			
			// Level comes from the player's TacticsValue, while the other fields come from the
			// static XML record.
			mLevel.text = value.level.ToString();
			mQuality.text = xml.quality.ToString();
			
			mDescription.text = xml.desc;
		}
	}
	
	private void OnClickInsert()
	{
		if (eventHandler != null)
		{
			eventHandler("AddAbsorption", mData);
		}
	}
}
