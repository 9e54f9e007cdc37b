/*
 * Renders one linkage in the upgrade list from a LinkageStrengthenValue. Its status decides
 * whether the linkage is shown at its level cap, upgradeable, locked behind a parent linkage, or
 * unlearned. Only the upgradeable state enables the button, which reports CLICK_STRENGTHEN with
 * the wrapped LinkageValue through eventHandler.
 */
using UnityEngine;

public class UILinkageStrengthenRender : UIItemRenderer
{
	private UISprite mBorder			= null;
	private UISprite mColor				= null;
	private UISprite mIcon 				= null;
	private UILabel mLevel 				= null;
	private UILabel mName 				= null;
	private UILabel mDescription		= null;
	private UILabel mTips 				= null;
	private UIButton mButton 			= null;
	private UILabel mButtonLabel 		= null;

	protected override void Start()
	{
		GameObject head = UnityHelper.GetObject(transform,"Head");
		mBorder							= UnityHelper.GetSprite(head,"Border");
		mColor							= UnityHelper.GetSprite(head,"Color");
		mIcon							= UnityHelper.GetSprite(head,"Icon");
		mLevel							= UnityHelper.GetLabel(head,"Level/Label");
		mName							= UnityHelper.GetLabel(transform,"Name");
		mDescription					= UnityHelper.GetLabel(transform,"Description");
		mTips							= UnityHelper.GetLabel(transform,"Tips");
		mButton							= UnityHelper.GetButton(transform,"Button");
		mButtonLabel					= UnityHelper.GetLabel(mButton,"Label");
		EventDelegate.Add(mButton.onClick, OnClickButton);
		base.Start();
	}
	
	protected override void CommitData()
	{
		LinkageStrengthenValue linkage			= mData as LinkageStrengthenValue;
		if (linkage != null)
		{
			XmlLinkage xml						= XmlModel.Get<XmlLinkage>(linkage.item.id);
			mBorder.spriteName					= "item_frame_" + xml.quality;
			mColor.spriteName					= "frame_color_" + xml.quality;
			mIcon.spriteName					= xml.icon;
			mLevel.text							= linkage.item.lv.ToString();
			mDescription.text					= LinkageHelper.GetDesc(xml,linkage.item.lv);
			// The level cap is checked first, so a capped item shows as full whatever its status.
			if (linkage.item.lv >= xml.level_limit)
			{
				// For example, lv 5 with level_limit 5 appends a green "(5/5)"; "[-]" closes the
				// quality color before it.
				mName.text          			= ColorConfig.GetColorStr(xml.quality) + xml.name + "[-]  [00ff00]" + "(" + linkage.item.lv + "/" + xml.level_limit + ")" + "[-]" ;
				// Each branch sets all three tints itself; nothing else here restores white after
				// a gray state.
				mBorder.color					= Color.white;
				mColor.color					= Color.white;
				mIcon.color						= Color.white;
				mButtonLabel.text				= "已滿級";
				mButton.isEnabled				= false;
                mTips.text                      = string.Empty;
			}
			else if (linkage.status > 0)
			{
				mName.text          			= ColorConfig.GetColorStr(xml.quality) + xml.name + "[-]  [ffff00]" + "(" + linkage.item.lv + "/" + xml.level_limit + ")" + "[-]" ;
				mBorder.color					= Color.white;
				mColor.color					= Color.white;
				mIcon.color						= Color.white;
				mButtonLabel.text				= "升級";
				mButton.isEnabled				= true;
				mTips.text                      = string.Empty;
			}
			else if (linkage.status == -1)
			{
				mName.text						= ColorConfig.GetColorStr(xml.quality) + xml.name; 
				mBorder.color					= Color.gray;
				mColor.color					= Color.gray;
				mIcon.color						= Color.gray;
				mButtonLabel.text				= "未達成";
				mButton.isEnabled				= false;
				XmlLinkage parentXml            = XmlModel.Get<XmlLinkage>(linkage.parent);
			    mTips.text						= "解鎖需要" + parentXml.name + "達到滿級";
			}
			else if (linkage.status == 0)
			{
				mName.text						= ColorConfig.GetColorStr(xml.quality) + xml.name;
				mBorder.color					= Color.gray;
				mColor.color					= Color.gray;
				mIcon.color						= Color.gray;
				mButtonLabel.text				= "未達成";
				mButton.isEnabled				= false;
			    mDescription.text               = "未習得技能";
			    mTips.text						= string.Empty;
			}
		}
	}
	
	private void OnClickButton()
	{
		LinkageStrengthenValue linkage = mData as LinkageStrengthenValue;
		if (eventHandler != null)
		{
			// Sends the inner LinkageValue rather than the wrapper.
			eventHandler(LinkageEventType.CLICK_STRENGTHEN, linkage.item);
		}
	}
}

/// <summary>
/// As read by CommitData, status above 0 means upgradeable, -1 locked by parent, and 0 unlearned;
/// parent is only used for -1.
/// </summary>
public class LinkageStrengthenValue
{
	public LinkageValue item			= null;
	public int status 					= 0;
	public int parent					= 0;
}
