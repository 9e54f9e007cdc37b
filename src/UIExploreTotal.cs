/*
 * Shows an explore summary of four reward lists inside a scroll view. CommitData assigns the lists
 * from an ExploreTotalValue, and Layout stacks them. Report hides the panel and then fires
 * "ClickReport" through onTrigger, while Back and Close only hide it.
 */
using UnityEngine;

public class UIExploreTotal : UIScriptBehaviour {

	UIExploreRewardRender mCommon;
	UIExploreRewardRender mBoss;
	UIExploreRewardRender mPvPWin;
	UIExploreRewardRender mPvPLost;
	UIScrollView mScrollView;

	protected override void Start() {
		mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
		mCommon = UnityHelper.Get<UIExploreRewardRender>(mScrollView, "Common");
		mBoss = UnityHelper.Get<UIExploreRewardRender>(mScrollView, "Boss");
		mPvPWin = UnityHelper.Get<UIExploreRewardRender>(mScrollView, "PvPWin");
		mPvPLost = UnityHelper.Get<UIExploreRewardRender>(mScrollView, "PvPLost");
		UIButton report = UnityHelper.GetButton(transform, "Report");
		UIButton back = UnityHelper.GetButton(transform, "Back");
		UIButton close = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(report.onClick, OnClickReport);
		EventDelegate.Add(back.onClick, OnClickClose);
		EventDelegate.Add(close.onClick, OnClickClose);
		base.Start();
	}
	
	protected override void CommitData() {
		ExploreTotalValue val = mData as ExploreTotalValue;
		if(val != null) {
			mScrollView.ResetPosition();

			mCommon.Data = val.commonlist;
			mBoss.Data = val.bosslist;
			mPvPWin.Data = val.pvplist;
			mPvPLost.Data = val.pvplist;

			Layout();
		}
	}

	void Layout() {
		int h = mCommon.height;
		// Heights are valid only after the renderers fill; while Common is still 0 tall, Layout
		// retries every 0.1 s.
		if(h == 0) {
			UIDelayCall.Begin(gameObject, 0.1f, Layout);
			return;
		}
		// Each list sits 10 units below the bottom of the one above. Example: Common at y 0 with
		// height 200 puts Boss at -210, and a Boss height of 150 puts PvPWin at -370.
		Vector3 pos = mBoss.transform.localPosition;
		pos.y = mCommon.transform.localPosition.y - mCommon.height - 10;
		mBoss.transform.localPosition = pos;
		pos = mPvPWin.transform.localPosition;
		pos.y = mBoss.transform.localPosition.y - mBoss.height - 10;
		mPvPWin.transform.localPosition = pos;
		pos = mPvPLost.transform.localPosition;
		pos.y = mPvPWin.transform.localPosition.y - mPvPWin.height - 10;
		mPvPLost.transform.localPosition = pos;
	}

	void OnClickReport() {
		OnClickClose();
		if(this.onTrigger != null) {
			onTrigger("ClickReport", null);
		}
	}

	void OnClickClose() {
		gameObject.SetActive(false);
	}
}
