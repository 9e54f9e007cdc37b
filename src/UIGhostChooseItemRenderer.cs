using UnityEngine;

/// <summary>
/// One ghost that can be caught: its head and name, and a mark when it is one of the targets
/// (status 1). A tap is taken by the list through UIEventListener on this object.
/// </summary>
public class UIGhostChooseItemRenderer : UIItemRenderer
{
	private UISprite mHead;
	private UILabel mName;
	private UISprite mTarget;

	protected override void Start()
	{
		mHead = UnityHelper.GetSprite(transform,"Head");
		mName = UnityHelper.GetLabel(transform,"Name");
		mTarget = UnityHelper.GetSprite(transform,"Target");
		base.Start();
	}

	/// <summary>
	/// 抓到后鬼消失，下一次的数据再显示新的鬼
	/// </summary>
	public void ShowDisappearEffect()
	{
		TweenAlpha.Begin(mHead.gameObject,0.2f,0f);
	}

	protected override void CommitData()
	{
		GhostChooseValue value = (GhostChooseValue)mData;
		mHead.alpha = 1f;
		// Until the list arrives a slot holds only its pos, with no ghost.
		if(value.targetid > 0)
		{
			XmlGhost xml = XmlModel.Get<XmlGhost>(value.targetid);
			mHead.spriteName = xml.ghost_head_icon;
			mName.text = xml.name;
		}
		mHead.gameObject.SetActive(value.targetid > 0);
		mName.gameObject.SetActive(value.targetid > 0);
		mTarget.gameObject.SetActive(value.status == 1);
	}
}
