/*
 * Shows one crew member as a row with portrait, name and battle number, a selection toggle and a
 * button that opens that member's formation. Changing the toggle writes the choice back into the
 * member's data and raises "Selected_teammate".
 */
using UnityEngine;

public class UIGtMemberItemRenderer : UIItemRenderer
{
	private UIGoodsItemRenderer mGoods;
	private UILabel mName;
	private UILabel mFightLabel;
	private UIButton mLineUpBtn;
	private UIToggle mCheckToggle;
	private UILabel mConveneLabel;



	protected override void Start()
	{
		mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform,"GoodsItemRenderer");
		mName = UnityHelper.GetLabel(transform,"Name");
		mFightLabel = UnityHelper.GetLabel(transform, "FightLabel");
		mLineUpBtn = UnityHelper.GetButton(transform, "LineUpBtn");
		mCheckToggle = UnityHelper.Get<UIToggle>(transform, "CheckToggle");

		mConveneLabel = UnityHelper.GetLabel(transform, "ConveneLabel");
		mConveneLabel.text = "已召集過";

		EventDelegate.Add(mCheckToggle.onChange, OnCheckChange);

		base.Start();
		EventDelegate.Add(mLineUpBtn.onClick, OnLineUp);
		
	}
	
	
	protected override void CommitData()
	{
		if (mData != null)
		{
			MyCrewInfoValue val = mData as MyCrewInfoValue;
			ResourceValue resValue = new ResourceValue();
			resValue.id = val.img_id;
			resValue.ctype = "hero";
			mGoods.Data = resValue.ToValue();
			mName.text = val.nick_name;
			mFightLabel.text = val.battle_num.ToString();
			// A member already called shows the fixed label in place of the toggle, so it cannot
			// be selected again from this row.
			if (val.have_call)
			{
				mCheckToggle.gameObject.SetActive(false);
				mConveneLabel.gameObject.SetActive(true);
			}
			else
			{
				mCheckToggle.gameObject.SetActive(true);
				mConveneLabel.gameObject.SetActive(false);
			}

			// Setting the toggle here can fire its onChange, which runs OnCheckChange and raises
			// "Selected_teammate" with the value just read.
			if (val.selected == 1)
			{
				mCheckToggle.value = true;
			}
			else
			{
				mCheckToggle.value = false;
			}
		}

	}

	void OnLineUp()
	{
		AudioManager.PlayButtonSound();
		MyCrewInfoValue val = mData as MyCrewInfoValue;
		CheckFormationPopup.Show(val.user_id);
	}

	private void OnCheckChange()
	{
		MyCrewInfoValue val = mData as MyCrewInfoValue;
		if (val == null)
		{
			return;
		}
		// The toggle state is stored in the shared data object as 1 or 0, so the change persists
		// when the row is refilled.
		if (mCheckToggle.value)
		{
			val.selected = 1;
		}
		else
		{
			val.selected = 0;
		}

		eventHandler("Selected_teammate", val);
	}
}
