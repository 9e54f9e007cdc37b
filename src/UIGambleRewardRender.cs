using UnityEngine;

/// <summary>
/// One reward slot of the gem wheel: its icon and name. A tap raises CLICK_GAMBLE_REWARD with the
/// slot's XmlGemReward.
/// </summary>
public class UIGambleRewardRender : UIItemRenderer
{
	private UISprite mIcon;
	private UILabel mName;

	protected override void Start()
	{
		this.mIcon = UnityHelper.GetSprite(this.transform, "Icon");
		this.mName = UnityHelper.GetLabel(this.transform, "Name");
		UIEventListener.Get(this.gameObject).onClick = OnClickReward;
		base.Start();
	}

	private void OnClickReward(GameObject go)
	{
		if (eventHandler != null)
		{
			eventHandler("CLICK_GAMBLE_REWARD", mData);
		}
	}

	protected override void CommitData()
	{
		XmlGemReward reward = this.mData as XmlGemReward;
		if (reward != null)
		{
			this.mIcon.spriteName = reward.icon;
			this.mName.text = reward.name;
		}
	}
}
