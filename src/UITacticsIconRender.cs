/*
 * Icon cell for one tactic: colour frame, icon and border sprites, plus an optional name label.
 * All of them are chosen from the XmlFormation record for the value's fid. A click raises "Click"
 * with the cell's data.
 */
using UnityEngine;

public class UITacticsIconRender : UIItemRenderer
{
	private UISprite mColor;
	
	private UISprite mIcon;
	
	private UISprite mBorder;
	
	private UILabel mName;
	
	protected override void Start()
	{
		mColor = UnityHelper.GetSprite(transform, "Color");
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mBorder = UnityHelper.GetSprite(transform, "Border");
		
		// The Name child is optional. Without it, CommitData stops after the sprites.
		if (transform.Find("Name") != null)
		{
			mName = UnityHelper.GetLabel(transform, "Name");
		}
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		TacticsValue value = mData as TacticsValue;
		
		if (value != null)
		{
			XmlFormation xml = XmlModel.Get<XmlFormation>(value.fid);
			// An unknown fid leaves the cell showing whatever it showed before.
			if(xml == null) return;
			mColor.spriteName = "frame_color_" + xml.quality;
			mIcon.spriteName = xml.head_icon;
			mBorder.spriteName = "item_frame_" + xml.quality;
			
			if (mName == null)
			{
				return;
			}
			
			mName.text = xml.name;
			mName.color = ColorConfig.GetColor(xml.quality);
		}
	}
	
	private void OnClick()
	{
		if (eventHandler != null)
		{
			eventHandler("Click", mData);
		}
	}
}
