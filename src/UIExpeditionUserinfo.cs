/*
 * Popup for one expedition floor's opponent. CommitData fills the name line, ability and fight
 * button from an ExpeditionNodeValue, fills up to six hero heads and then scales the panel in.
 * Fight is reported through onTrigger with the node value; Cancel tweens the panel shut and
 * deactivates it when the tween ends, while Close hides it at once.
 */
using UnityEngine;

public class UIExpeditionUserinfo : UIScriptBehaviour
{
	private GameObject mPanel;
	private UILabel mNickname;
	private UILabel mAbility;
	private UILabel mFightLabel;
	private UIButton mFightButton;
	private UIGrid mGrid;
	private UIScriptBehaviour[] mHeads;

	protected override void Start()
	{
		mPanel = UnityHelper.GetObject(transform, "Panel");
		mNickname = UnityHelper.GetLabel(mPanel, "Nickname");
		mAbility = UnityHelper.GetLabel(mPanel, "Ability/Label");
		mFightLabel = UnityHelper.GetLabel(mPanel, "Confirm/Label");		
		mGrid = UnityHelper.Get<UIGrid>(mPanel, "Grid");
		
		mFightButton = UnityHelper.GetButton(mPanel, "Confirm");
		UIButton mCancelButton = UnityHelper.GetButton(mPanel, "Cancel");

		EventDelegate.Add(mFightButton.onClick, OnClickFight);
		EventDelegate.Add(mCancelButton.onClick, OnClickCancel);

		base.Start();
	}

	private void CreateHead()
	{
		GameObject prefab = AssetManager.LoadAtModule("ExpeditionHead", "Expedition");
		// Six heads are built once, on the first data, and reused after that.
		mHeads = new UIScriptBehaviour[6];
		for (int i = 0; i < 6; ++i)
		{
			GameObject go = NGUITools.AddChild(mGrid.gameObject, prefab);
			mHeads[i] = ScriptManager.AddScript(go, "UIExpeditionHead");
		}
	}
	
	protected override void CommitData()
	{
		ExpeditionNodeValue value = mData as ExpeditionNodeValue;
		if (value != null)
		{
			string nickname = "Lv." + value.level;
			nickname += " [ffff00]" + value.nickname + "[-]";
			// The name in fname is added in brackets only when it is not the empty string.
			if (value.fname != string.Empty)
			{
				nickname += "[ff7100][" + value.fname + "][-]";
			}
			mNickname.text = nickname;
			mAbility.text = value.battle_num.ToString();
			mFightLabel.text = value.is_beat == 1 ? "已挑戰" : "挑戰";
			// The button follows the same open and not-beaten rule as the floor view, and its
			// label changes once the floor is beaten.
			mFightButton.isEnabled = value.open == 1 && value.is_beat == 0;

			if (mHeads == null)
			{
				CreateHead();
			}
			
			// Heads past the hero count are hidden, and heroes beyond the sixth are not shown.
			for (int i = 0; i < mHeads.Length; ++i)
			{
				mHeads[i].gameObject.SetActive(i < value.maginfo.Length);
				if (i < value.maginfo.Length)
				{
					mHeads[i].Data = value.maginfo[i];
				}
			}
			mGrid.repositionNow = true;

			// Starting at x scale 0 makes the panel grow sideways to full size over 0.15 seconds.
			mPanel.transform.localScale = new Vector3(0, 1, 1);
			gameObject.SetActive(true);
			TweenScale tween = TweenScale.Begin(mPanel, 0.15f, Vector3.one);
			tween.method = UITweener.Method.EaseOut;
		}
	}

	private void OnClickFight()
	{
		if (onTrigger != null) onTrigger("ClickFight", mData);
	}

	private void OnClickCancel()
	{
		TweenScale tween = TweenScale.Begin(mPanel, 0.15f, new Vector3(0, 1, 1));
		tween.method = UITweener.Method.EaseOut;
		// The true argument removes the callback after it runs once, so repeated cancels don't
		// stack handlers.
		EventDelegate.Add(tween.onFinished, delegate
		{
			gameObject.SetActive(false);
		}, true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
