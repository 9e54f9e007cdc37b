/*
 * A recharge-tier tile built from an XmlCharge row. The price field and currency suffix depend on
 * Config.Target. CommitData first shows the tier's bonus coins, preferring gave_num2 with a
 * "limited once" tag when that value is nonzero. It then scans the user's pay_money list: if the
 * user has already paid this tier's amount, it reverts to gave_num and hides the tag and recommend
 * badge. The recharge button raises "Go_recharge" with the XmlCharge row.
 */
using UnityEngine;

public class UIRechargeItemRenderer : UIItemRenderer 
{
	
	
	private UILabel mPriceLabel;
	private UILabel mLeftGoldNum;
	private UILabel mRightGoldNum;
	private Transform mInfo;
	private UILabel mInfoLabel;
	private UIButton mRechargeBtn;
	private UILabel mLimitedLabel;
	private UISprite mRecommend;
	private UILabel mLblRightGoldNum;
	private UISprite mSprRightGoldIcon;
	private UILabel mLblSong;

	protected override void Start()
	{
		mPriceLabel = UnityHelper.GetLabel(transform, "PriceLabel");
		mLeftGoldNum = UnityHelper.GetLabel(transform, "Gold/LeftGoldNum");
		mRightGoldNum = UnityHelper.GetLabel(transform, "Gold/RightGoldNum");
		mInfoLabel = UnityHelper.GetLabel(transform, "Info/InfoLabel");
		mInfo = UnityHelper.Get<Transform>(transform, "Info");
		mLimitedLabel = UnityHelper.GetLabel(transform, "LimitedLabel");
		mRecommend = UnityHelper.GetSprite(transform, "Recommend");
		// The fixed tag text reads "(limited to 1 purchase)". It is shown or hidden per tier in
		// CommitData.
		mLimitedLabel.text = "[763800](限購1次)[-]";
		
		mInfo.gameObject.SetActive(false);
		mInfoLabel = UnityHelper.GetLabel(mInfo, "InfoLabel");
		// The info block reads "daily rebate within 30 days" and is hidden here. No code in this
		// class shows it again.
		mInfoLabel.text = "30日內每日返利";
		
		mRechargeBtn = UnityHelper.GetButton(transform, "RechargeBtn");
		
		// Resolves the same path as mRightGoldNum, so the FanAndroid toggle below hides or shows
		// the very label whose text was set above.
		mLblRightGoldNum = UnityHelper.GetLabel(transform, "Gold/RightGoldNum");
		mSprRightGoldIcon = UnityHelper.GetSprite(transform, "Gold/RightGoldIcon");
		mLblSong = UnityHelper.GetLabel(transform, "Gold/Song");
		
		base.Start();
		
		EventDelegate.Add(mRechargeBtn.onClick, OnRecharge);
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			XmlCharge data = mData as XmlCharge;
			// The F3 target family prices tiers in foreign_currency with an "NT" suffix. Every
			// other target uses price with "NT$". The pay_money match below uses the same field
			// choice.
			if (Config.Target == PlatformTarget.F3 || Config.Target == PlatformTarget.F3AppStore   || Config.Target == PlatformTarget.F3GM || Config.Target == PlatformTarget.F3WeldeRex || Config.Target == PlatformTarget.F3GameXdd) {
				mPriceLabel.text = "[351600]"+data.foreign_currency+ "NT[-]";
			} else {
				mPriceLabel.text = "[351600]"+data.price+ "NT$[-]";
			}
			mLeftGoldNum.text = "[FFFAAF]"+data.coins_num+"[-]";
			mRecommend.gameObject.SetActive(false);
			// A nonzero gave_num2 is the first-purchase bonus. The recommend badge appears only on
			// the AppStore and F3AppStore targets.
			if(data.gave_num2 != 0)
			{
				mRightGoldNum.text = "[FFFAAF]"+data.gave_num2+"[-]";
				mLimitedLabel.gameObject.SetActive(true);
				if ( Config.Target == PlatformTarget.AppStore || Config.Target == PlatformTarget.F3AppStore)
				{
					mRecommend.gameObject.SetActive(true);
				}
			}
			else
			{
				mRightGoldNum.text = "[FFFAAF]"+data.gave_num+"[-]";
				mLimitedLabel.gameObject.SetActive(false);
			}
			if (Config.Target == PlatformTarget.FanAndroid)
			{
			 	if (data.gave_num == 0)
				{
					mLblRightGoldNum.gameObject.SetActive(false);
					mSprRightGoldIcon.gameObject.SetActive(false);
					mLblSong.gameObject.SetActive(false);
				}
				else
				{
					mLblRightGoldNum.gameObject.SetActive(true);
					mSprRightGoldIcon.gameObject.SetActive(true);
					mLblSong.gameObject.SetActive(true);
				}
			}
			// Runs after the bonus choice above so a match can override it. Any payment equal to
			// this tier's amount counts as the tier already used, and the plain gave_num is
			// restored.
			for (int i = 0; i < GlobalModel.GetUser().pay_money.Count; i++)
			{
				if(Config.Target == PlatformTarget.F3 || Config.Target == PlatformTarget.F3AppStore || Config.Target == PlatformTarget.F3GM || Config.Target == PlatformTarget.F3WeldeRex || Config.Target == PlatformTarget.F3GameXdd)
				{
					if((GlobalModel.GetUser().pay_money[i] == data.foreign_currency))
					{
						mLimitedLabel.gameObject.SetActive(false);
						mRecommend.gameObject.SetActive(false);
						mRightGoldNum.text = "[FFFAAF]"+data.gave_num+"[-]";
					}
				}
				else if((GlobalModel.GetUser().pay_money[i] == data.price))
				{
					mLimitedLabel.gameObject.SetActive(false);
					mRecommend.gameObject.SetActive(false);
					mRightGoldNum.text = "[FFFAAF]"+data.gave_num+"[-]";
				}
			}
		}
	}

	
	private void OnRecharge()
	{
		AudioManager.PlayButtonSound();
		eventHandler("Go_recharge",mData);
	}
}
