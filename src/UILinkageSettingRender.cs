/*
 * Renders one linkage slot in one of three states (locked, open but empty, or equipped) from a
 * LinkageCellValue. The Replace button, head clicks and the Strengthen button are forwarded to
 * onTrigger. LinkageCellValue carries the slot position, lock flag, unlock level and the equipped
 * LinkageValue, if any.
 */
using UnityEngine;

public class UILinkageSettingRender : UIItemRenderer
{
	private GameObject mHead = null;
	private GameObject mLock = null;
	private UILabel mLockLevel = null;
	private UILabel mTitle = null;
	private UISprite mBorder = null;
	private UISprite mColor = null;
	private UISprite mIcon = null;
	private UISprite mAdd = null;
	private UILabel mLevel = null;
	private UILabel mTips = null;
	private UILabel mDescription = null;
	private UIButton mReplace = null;
	private UIButton mStrengthen = null;
	
	protected override void Start()
	{
		mHead					= UnityHelper.GetObject(transform,"Head");
		mLock					= UnityHelper.GetObject(transform,"Lock");
		mLockLevel				= UnityHelper.GetLabel(mLock,"Label");
		mTitle					= UnityHelper.GetLabel(transform, "Title/Label");
		mBorder					= UnityHelper.GetSprite(mHead,"Border");
		mColor					= UnityHelper.GetSprite(mHead,"Color");
		mIcon					= UnityHelper.GetSprite(mHead,"Icon");
		mAdd					= UnityHelper.GetSprite(mHead,"Add");
		mLevel					= UnityHelper.GetLabel(mHead,"Level/Label");
		mTips					= UnityHelper.GetLabel(transform, "Text/Label1");
		mDescription			= UnityHelper.GetLabel(transform, "Text/Label2");
		mReplace				= UnityHelper.GetButton(transform, "Replace");
		mStrengthen				= UnityHelper.GetButton(transform, "Strengthen");
		EventDelegate.Add(mReplace.onClick,OnClickReplace);
		EventDelegate.Add(mStrengthen.onClick,OnClickStrengthen);
		UIEventListener.Get(mHead).onClick = OnClickHead;
		base.Start();
	}
	
	protected override void CommitData()
	{
		LinkageCellValue cell = mData as LinkageCellValue;
		if (cell != null)
		{
			// Head and lock panels never show together; the Add sprite replaces the icon whenever
			// the slot has no item, locked or not.
			mHead.SetActive(!cell.isLock);
			mLock.SetActive(cell.isLock);
			mAdd.gameObject.SetActive(cell.item == null);
			mIcon.gameObject.SetActive(cell.item != null);
			mTips.text	= LinkageHelper.GetTips(cell.pos);
			// Locked and empty slots share one look: buttons disabled, empty description and
			// quality-1 frames; the unlock level is written in both cases but only visible while
			// mLock is active.
			if (cell.isLock || cell.item == null)
			{
				mTitle.text = "技能" + cell.pos + " 未裝備";
				mDescription.text = string.Empty;
				mReplace.isEnabled = false;
				mStrengthen.isEnabled = false;
				mBorder.spriteName		= "item_frame_" + 1;
				mColor.spriteName		= "frame_color_" + 1;
				mLockLevel.text = cell.openLV + "級" ;
			}
			else
			{
				mReplace.isEnabled = true;
				mStrengthen.isEnabled = true;
				XmlLinkage xml			= XmlModel.Get<XmlLinkage>(cell.item.id);
				string colorStr			= ColorConfig.GetColorStr(xml.quality);
				// The name is prefixed with ColorConfig's color string for its quality.
				mTitle.text				= "技能" + cell.pos + " " + colorStr + xml.name;
				mDescription.text		= LinkageHelper.GetDesc(xml, cell.item.lv);
				mBorder.spriteName		= "item_frame_" + xml.quality;
				mColor.spriteName		= "frame_color_" + xml.quality;
				mIcon.spriteName		= xml.icon;
				mLevel.text				= cell.item.lv.ToString();
			}
		}
	}
	
	private void OnClickReplace()
	{
		if (onTrigger != null)
		{
			onTrigger(LinkageEventType.CLICK_REPLACE, mData);
		}
	}
	
	private void OnClickStrengthen()
	{
		LinkageCellValue cell = mData as LinkageCellValue;
		if (onTrigger != null)
		{
			// Sends the equipped LinkageValue, not the cell; after CommitData the button is only
			// enabled when an item exists.
			onTrigger(LinkageEventType.CLICK_STRENGTHEN, cell.item);
		}
	}
	
	private void OnClickHead(GameObject go)
	{
		// Clicking the head raises the same CLICK_REPLACE event as the Replace button, including
		// on an empty slot where that button is disabled.
		if (onTrigger != null)
		{
			onTrigger(LinkageEventType.CLICK_REPLACE, mData);
		}
	}
}

public class LinkageCellValue
{
	public LinkageValue item = null;
	public int pos = 0;
	public bool isLock = false;
	/// <summary>
	/// openLV is the level written on the lock panel.
	/// </summary>
	public int openLV = 0;
}
