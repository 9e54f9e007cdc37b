/*
 * Displays one linkage in a selection list, with its frame and name colored by quality, its level,
 * and the description for that level. When its button is pressed, it reports a DO_SETUP event
 * carrying its LinkageValue.
 */
using UnityEngine;

public class UILinkageSelectorRender : UIItemRenderer
{
	private UISprite mBorder = null;
	private UISprite mColor = null;
	private UISprite mIcon = null;
	private UILabel mName = null;
	private UILabel mLevel = null;
	private UILabel mDescription = null;
	private UIButton mButton = null;
	private GameObject mFlag = null;

	protected override void Start()
	{
		GameObject head		= UnityHelper.GetObject(transform,"Head");
		mBorder				= UnityHelper.GetSprite(head, "Border");
		mColor				= UnityHelper.GetSprite(head, "Color");
		mIcon				= UnityHelper.GetSprite(head, "Icon");
		mLevel				= UnityHelper.GetLabel(head, "Level");
		mName				= UnityHelper.GetLabel(head, "Name");
		mDescription		= UnityHelper.GetLabel(transform, "Description/Label");
		mFlag				= UnityHelper.GetObject(transform, "Flag");
		mButton				= UnityHelper.GetButton(transform, "Button");
		EventDelegate.Add(mButton.onClick, OnClickButton);
		base.Start();
	}
	
	protected override void CommitData()
	{
		LinkageValue linkage = mData as LinkageValue;
		if (linkage != null)
		{
			XmlLinkage xml			= XmlModel.Get<XmlLinkage>(linkage.id);
			mBorder.spriteName		= "item_frame_" + xml.quality;
			mColor.spriteName		= "frame_color_" + xml.quality;
			mIcon.spriteName		= xml.icon;
			mLevel.text				= "Lv." + linkage.lv;
			mName.text				= xml.name;
			mName.color				= ColorConfig.GetColor(xml.quality);
			mDescription.text		= LinkageHelper.GetDesc(xml, linkage.lv);
			// The flag shows only for a linkage whose pos is above 0.
			mFlag.SetActive(linkage.pos > 0);
		}
	}
	
	private void OnClickButton()
	{
		// Nothing is raised if eventHandler was never set.
		if (eventHandler != null)
		{
			eventHandler(LinkageEventType.DO_SETUP, mData);
		}
	}
}
