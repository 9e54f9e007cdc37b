/*
 * Shows an expedition hero's head. The hero_id is looked up in XmlHero to pick frame and colour
 * sprites by quality and the icon by head_icon. An unknown id falls back to quality-1 frames and
 * the "null" icon, and null data leaves the sprites unchanged.
 */
using UnityEngine;

public class UIExpeditionHead : UIScriptBehaviour
{
	private UISprite mBorder;
	private UISprite mColor;
	private UISprite mIcon;
	
	protected override void Start()
	{
		mBorder = UnityHelper.GetSprite(transform, "Border");
		mColor = UnityHelper.GetSprite(transform, "Color");
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		ExpeditionHeroValue data = mData as ExpeditionHeroValue;
		
		if(data != null)
		{
			XmlHero xmlHero = XmlModel.Get<XmlHero>(data.hero_id);
			
			if(xmlHero != null)
			{
				mBorder.spriteName = "hero_frame_" + xmlHero.quality;
				mColor.spriteName = "frame_color_" + xmlHero.quality;
				mIcon.spriteName = xmlHero.head_icon;
			}
			else
			{
				mBorder.spriteName = "hero_frame_1";
				mColor.spriteName = "frame_color_1";
				mIcon.spriteName = "null";
			}
		}
	}
}
