/*
 * Shows one side of a battle report as a hero portrait. The public type field picks the attacker
 * or defender hero id and name, and the hero's quality picks the frame, the colour sprite and the
 * name colour.
 */
using System;
using UnityEngine;

public class UIExploreHeadRender : UIItemRenderer
{
	public enum Type
	{
		Attacker,
		Defender,
	}

	public Type type;

	private UISprite mIcon;
	private UISprite mBorder;
	private UISprite mColor;
	private UILabel mName;

	protected override void Start()
	{
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mBorder = UnityHelper.GetSprite(transform, "Border");
		mColor = UnityHelper.GetSprite(transform, "Color");
		mName = UnityHelper.GetLabel(transform, "Name");

		base.Start();
	}

	protected override void CommitData()
	{
		ExploreReportValue value = mData as ExploreReportValue;
		if (value != null)
		{
			XmlHero xml = null;
			if (type == Type.Attacker)
			{
				xml = XmlModel.Get<XmlHero>(value.ak_hero_id);
				mName.text = value.ak_name;
			}
			else
			{
				xml = XmlModel.Get<XmlHero>(value.df_hero_id);
				mName.text = value.df_name;
			}
			// Without a matching hero, only the name is set. With one, quality 3 selects
			// hero_frame_3 and frame_color_3.
			if (xml != null)
			{
				mIcon.spriteName = xml.head_icon;
				mBorder.spriteName = "hero_frame_" + xml.quality;
				mColor.spriteName = "frame_color_" + xml.quality;
				mName.color = ColorConfig.GetColor(xml.quality);
			}
		}
	}
}
