/*
 * Shows one hero's frame, colour, icon, quality number and name, all keyed by the XmlHero's
 * quality. The typed Data setter stores the hero and calls InvalidNow from UIAutoCommitBehaviour.
 * OnClick opens the HeroPopup in owner mode for the stored hero.
 */
using System;
using UnityEngine;

public class UIShopHeroItemRender : UIAutoCommitBehaviour
{
	private UISprite mBorder;
	private UISprite mColor;
	private UISprite mIcon;
	private UILabel mQuality;
	private UILabel mName;
	// Use this for initialization
	protected override void Start () 
	{
		mBorder = UnityHelper.GetSprite(transform, "Border");
		mColor = UnityHelper.GetSprite(transform, "Color");
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mQuality = UnityHelper.GetLabel(transform, "Quality");
		mName = UnityHelper.GetLabel(transform, "Name");

		base.Start();
	}
	
	protected override void CommitData () 
	{
		if(mData != null)
		{
			// Quality selects both the frame sprite and the colour sprite. For example, quality 5
			// gives "hero_frame_5" and "frame_color_5".
			mBorder.spriteName = "hero_frame_" + mData.quality;
			mColor.spriteName = "frame_color_" + mData.quality;
			mIcon.spriteName = mData.head_icon;
			mQuality.text = mData.quality.ToString();
			mName.text = mData.name;
			mName.color = ColorConfig.GetColor(mData.quality);
		}
	}
	
	/// <summary>
	/// Takes no parameters and is called by name through the message that NGUI sends to a clicked
	/// collider. It does nothing until Data is set.
	/// </summary>
	void OnClick()
	{
		if(mData != null)
		{
			HeroPopup.Show(mData,"Back",null,HeroPopup.Type.Owner);
		}
	}
	
	private XmlHero mData;
	
	public XmlHero Data
	{
		set{
			mData = value;
			InvalidNow();
		}
	}
}
