/*
 * Shows two month-card panels, common and luxury, and routes their button presses to
 * MonthCardModel. Start wires the view, subscribes to three model notifications and requests the
 * card data. OnOpenMonthPay then redraws both panels from the returned MonthCardValue and keeps it
 * in mData, which the buy checks, the reward popup and the recharge prompt all read later. Each
 * refresh switches each button between a buy handler and a claim handler. mGetType records which
 * card was last claimed, so OnShowReward knows which reward list to show.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonthCardController : Controller
{
	MonthCardModel mModel;
	MonthCardValue mData;
	GameObject mCommonMonthCard;
	GameObject mLuxuryMonthCard;
	//普通月卡
	UILabel mConditionCommon;		//达到20/20
	UILabel mConditionLuxury;		//达到20/20
	UILabel mGiveGoldCommon;		//每日赠送100金元
	UILabel mGiveGoldLuxury;		//每日赠送100金元
	UILabel mDaysCommon;			//持续15天
	UILabel mDaysLuxury;			//持续15天
	UIButton mBuyCommon;			//购买按钮
	UIButton mBuyLuxury;			//购买按钮
	UILabel mCostCommon;			//花费:
	UILabel mCostLuxury;			//花费:
	UILabel mBuyLabelCommon;		//购买
	UILabel mBuyLabelLuxury;		//购买
	UIAddSpriteAtLabel mAddSpriteConditionCommon;
	UIAddSpriteAtLabel mAddSpriteConditionLuxury;
	UIAddSpriteAtLabel mAddSpriteCostCommon;
	UIAddSpriteAtLabel mAddSpriteCostLuxury;

	/// <summary>
	/// Set by OnGetCommon or OnGetLuxury before the claim request (0 common, 1 luxury) and read in
	/// OnShowReward, since the success notification carries no data.
	/// </summary>
	int mGetType;

	protected override void Start()
	{
		// View lookup runs first so the labels exist before any model notification can redraw
		// them.
		InitializeView();
		base.Start();

		mModel = ModelManager.GetModel<MonthCardModel>();
		mModel.AddObserver("Open_month_pay", OnOpenMonthPay);
		mModel.AddObserver("Get_month_pay_reward_succ", OnShowReward);
		mModel.AddObserver("To_recharge", OnToRecharge);
		// The observers are registered before this request so that its reply reaches
		// OnOpenMonthPay.
		mModel.DoOpenMonthPay();
	}

	protected override void OnDestroy()
	{
		// mModel is null if Start never ran, so the observers are removed only when they were
		// added.
		if (mModel != null) {
			mModel.RemoveObserver("Open_month_pay", OnOpenMonthPay);
			mModel.RemoveObserver("Get_month_pay_reward_succ", OnShowReward);
			mModel.RemoveObserver("To_recharge", OnToRecharge);
		}

		base.OnDestroy();
	}

	private void InitializeView()
	{
		UITexture backgroundTexture = UnityHelper.Get<UITexture>(transform, "Background");
		// Shifts the background down by half the real screen height.
		backgroundTexture.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);

		mCommonMonthCard = UnityHelper.GetObject(transform, "CenterCanvas/CommonMonthCard");
		mLuxuryMonthCard = UnityHelper.GetObject(transform, "CenterCanvas/LuxuryMonthCard");
		mConditionCommon = UnityHelper.GetLabel(mCommonMonthCard, "Description/Condition");
		mConditionLuxury = UnityHelper.GetLabel(mLuxuryMonthCard, "Description/Condition");
		mGiveGoldCommon = UnityHelper.GetLabel(mCommonMonthCard, "Description/GiveGold");
		mGiveGoldLuxury = UnityHelper.GetLabel(mLuxuryMonthCard, "Description/GiveGold");
		mDaysCommon = UnityHelper.GetLabel(mCommonMonthCard, "Description/Days");
		mDaysLuxury = UnityHelper.GetLabel(mLuxuryMonthCard, "Description/Days");
		mBuyCommon = UnityHelper.GetButton(mCommonMonthCard, "Description/Buy");
		mBuyLuxury = UnityHelper.GetButton(mLuxuryMonthCard, "Description/Buy");
		mCostCommon = UnityHelper.GetLabel(mCommonMonthCard, "Description/Cost");
		mCostLuxury = UnityHelper.GetLabel(mLuxuryMonthCard, "Description/Cost");
		mBuyLabelCommon = UnityHelper.GetLabel(mBuyCommon, "Label");
		mBuyLabelLuxury = UnityHelper.GetLabel(mBuyLuxury, "Label");
		mAddSpriteConditionCommon = UnityHelper.Get<UIAddSpriteAtLabel>(mCommonMonthCard, "Description/Condition");
		mAddSpriteConditionLuxury = UnityHelper.Get<UIAddSpriteAtLabel>(mLuxuryMonthCard, "Description/Condition");
		mAddSpriteCostCommon = UnityHelper.Get<UIAddSpriteAtLabel>(mCommonMonthCard, "Description/Cost");
		mAddSpriteCostLuxury = UnityHelper.Get<UIAddSpriteAtLabel>(mLuxuryMonthCard, "Description/Cost");
	}

	private void OnOpenMonthPay(object data)
	{
		MonthCardValue value = data as MonthCardValue;
		mData = value;
		// The paid/required count is red while short and green once met, e.g. 15/20 is red and
		// 20/20 is green; the following Refresh processes the {daoju_05} token in the text.
		if (value.have_pay < value.need_gold)
		{
			mConditionCommon.text = "儲值達到{daoju_05}[FF0000]" + value.have_pay + "/" + value.need_gold + "[-] 即可購買";
		}
		else
		{
			mConditionCommon.text = "儲值達到{daoju_05}[00FF00]" + value.have_pay + "/" + value.need_gold + "[-] 即可購買";
		}
		mAddSpriteConditionCommon.Refresh();
		// Only the first reward entry is shown, so the reward list must hold at least one item.
		mGiveGoldCommon.text = "每日贈送" + value.reward[0].num + "金判";

		// Status 0 means not yet bought: the button buys, and the shown cost matches the 30 that
		// OnBuyCommon checks against the user's gold.
		if (value.buy_status == 0)
		{
			mConditionCommon.gameObject.SetActive(true);
			mBuyLabelCommon.text = "購買";
			mBuyCommon.isEnabled = true;
			mDaysCommon.text = "持續" + value.max_day + "天";
			mCostCommon.text = "花費:" + 30 + "{daoju_05}";
			mAddSpriteCostCommon.Refresh();
			mCostCommon.gameObject.SetActive(true);
			mBuyCommon.normalSprite = "Btn_samllD_s1";
			// Removing the claim handler before adding the buy handler switches the button's role
			// when a status change arrives on a later refresh, so one press does not trigger both
			// actions.
			EventDelegate.Remove(mBuyCommon.onClick, OnGetCommon);
			EventDelegate.Add(mBuyCommon.onClick, OnBuyCommon);
		}
		else
		{
			mConditionCommon.gameObject.SetActive(false);

			// Once bought, is_get 2 marks today's reward as claimed and disables the button; any
			// other value leaves claiming available.
			if (value.is_get == 2)
			{
				mBuyLabelCommon.text = "已領取";
				mBuyCommon.isEnabled = false;
			}
			else
			{
				mBuyLabelCommon.text = "領取";
				mBuyCommon.isEnabled = true;
			}
			EventDelegate.Remove(mBuyCommon.onClick, OnBuyCommon);
			EventDelegate.Add(mBuyCommon.onClick, OnGetCommon);
			mBuyCommon.normalSprite = "Btn_samllB_s1";
			mDaysCommon.text = "剩餘可領取天數：[00FF00]" + value.left_day + "天";
			mCostCommon.gameObject.SetActive(false);
		}

		//尊贵月卡
		if (value.luxury.lux_have_pay < value.luxury.lux_need_gold)
		{
			mConditionLuxury.text = "儲值達到{daoju_05}[FF0000]" + value.luxury.lux_have_pay + "/" + value.luxury.lux_need_gold + "[-] 即可購買";
		}
		else
		{
			mConditionLuxury.text = "儲值達到{daoju_05}[00FF00]" + value.luxury.lux_have_pay + "/" + value.luxury.lux_need_gold + "[-] 即可購買";
		}
		mAddSpriteConditionLuxury.Refresh();
		mGiveGoldLuxury.text = "每日贈送" + value.luxury.lux_reward[0].num + "金判";

		// Same layout for the luxury card, with the shown cost 50 matching the check in
		// OnBuyLuxury.
		if (value.luxury.lux_buy_status == 0)
		{
			mConditionLuxury.gameObject.SetActive(true);
			mBuyLabelLuxury.text = "購買";
			mBuyLuxury.isEnabled = true;
			mDaysLuxury.text = "持續" + value.luxury.lux_max_day + "天";
			mCostLuxury.text = "花費:" + 50 + "{daoju_05}";
			mAddSpriteCostLuxury.Refresh();
			mCostLuxury.gameObject.SetActive(true);
			mBuyLuxury.normalSprite = "Btn_samllD_s1";

			EventDelegate.Remove(mBuyLuxury.onClick, OnGetLuxury);
			EventDelegate.Add(mBuyLuxury.onClick, OnBuyLuxury);
		}
		else
		{
			mConditionLuxury.gameObject.SetActive(false);

			if (value.luxury.lux_is_get == 2)
			{
				mBuyLabelLuxury.text = "已領取";
				mBuyLuxury.isEnabled = false;
			}
			else
			{
				mBuyLabelLuxury.text = "領取";
				mBuyLuxury.isEnabled = true;
			}

			mDaysLuxury.text = "剩餘可領取天數：[00FF00]" + value.luxury.lux_left_day + "天";
			mCostLuxury.gameObject.SetActive(false);
			mBuyLuxury.normalSprite = "Btn_samllB_s1";
			EventDelegate.Remove(mBuyLuxury.onClick, OnBuyLuxury);
			EventDelegate.Add(mBuyLuxury.onClick, OnGetLuxury);
		}
	}

	private void OnShowItem (string type, object data)
	{
		if (type == "clickGoodsItem" && data != null)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}

	/// <summary>
	/// 购买普通月卡
	/// </summary>
	private void OnBuyCommon()
	{
		// Both checks run before any request is sent, and the charge condition comes first, so a
		// user short on both sees the condition message rather than the money alert.
		if(mData.have_pay < mData.need_gold)
		{
			LabelAlert.Show("儲值條件未達成", null);
            return;
		}
		if (GlobalModel.GetUser().gold < 30)
		{
			MoneyAlert.Show();
			return;
		}
		mModel.DoBuyMonthPay(0);
	}

	/// <summary>
	/// 购买尊贵月卡
	/// </summary>
	private void OnBuyLuxury()
	{
		if(mData.luxury.lux_have_pay < mData.luxury.lux_need_gold)
		{
			LabelAlert.Show("儲值條件未達成", null);
			return;
		}
		if (GlobalModel.GetUser().gold < 50)
		{
			MoneyAlert.Show();
			return;
		}

		mModel.DoBuyMonthPay(1);
	}

	private void OnGetCommon()
	{
		mGetType = 0;
		mModel.DoGetMonthPayReward(0);
	}
	private void OnGetLuxury()
	{
		mGetType = 1;
		mModel.DoGetMonthPayReward(1);
	}
	/// <summary>
	/// 领取月卡成功后显示奖励物品和请求月卡数据
	/// </summary>
	/// <param name="data">Data.</param>
	private void OnShowReward (object data)
	{
		// mData still holds the values from before the claim; the panel is refreshed afterwards by
		// requesting the data again.
		if (mGetType == 0)
		{
			RewardPopup.Show(mData.reward, null, string.Empty, 0, string.Empty);
		}
		else if (mGetType == 1)
		{
			RewardPopup.Show(mData.luxury.lux_reward, null, string.Empty, 0, string.Empty);
		}
		mModel.DoOpenMonthPay();
	}


	private void OnToRecharge(object data)
	{
		// The first argument is the shortfall clamped at zero, e.g. need 20 with 15 paid gives "5"
		// and 25 paid gives "0"; the second is the amount paid; GoRecharge runs if the popup is
		// confirmed.
		MonthCardRechargePopup.Show(((mData.need_gold - mData.have_pay) > 0 ? (mData.need_gold - mData.have_pay):0).ToString(), mData.have_pay.ToString(), GoRecharge);
	}

	private void GoRecharge(object data)
	{
		RechargePopup.Show(1, null);
	}
}
