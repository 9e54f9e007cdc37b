/*
 * Entry screen of the diamond battle, driven by the DiamondBattleInfoValue in mData. Start places
 * the rank, button and description panels relative to Config.RealHeight and maps each button to an
 * onTrigger event name. CommitData shows the open or close countdown and the remaining tries, and
 * starts a one-second timer. When downtime goes negative, the timer flips stat and fires
 * TimeClean. Start plays a bounce, zoom and fade before firing ClickStart.
 */
using UnityEngine;

public class DiamondBattleStartCanvas : UIScriptBehaviour {

	private UIButton mBtnExplain;
	private UIButton mBtnRank;
	private UIButton mBtnShop;
	private UIButton mBtnReward;
	private UILabel mLblTime;
	private UIButton mBtnStart;
	private UILabel mLblTimes;
	private Transform mBg;
	private UISprite mBgBg;
	private Transform mRankCanvas;
	private Transform mBtnCanvas;
	private Transform mDescCanvas;
	private Transform mOutLine;

	protected override void Start(){
		mRankCanvas = UnityHelper.Get<Transform>(transform, "RankCanvas");
		// The panel sits 50 units below half the height, so a RealHeight of 1280 puts it at y=590
		// and the button panel 300 lower, at 290.
		mRankCanvas.localPosition = new Vector3(0f, Config.RealHeight / 2f - 50f);
		mBtnCanvas = UnityHelper.Get<Transform>(transform, "BtnCanvas");
		mBtnCanvas.localPosition = new Vector3(0f, mRankCanvas.localPosition.y - 300f);
		mBtnExplain = UnityHelper.GetButton(mBtnCanvas, "BtnExplain");
		EventDelegate.Add(mBtnExplain.onClick, OnClickExplain);
		mBtnRank = UnityHelper.GetButton(mBtnCanvas, "BtnRank");
		EventDelegate.Add(mBtnRank.onClick, OnClickRank);
		mBtnReward = UnityHelper.GetButton(mBtnCanvas, "BtnReward");
		EventDelegate.Add(mBtnReward.onClick, OnClickReward);
		mLblTime = UnityHelper.GetLabel(mBtnCanvas, "LabelTime");
		mLblTime.text = string.Empty;
		mLblTime.MakePixelPerfect();
		mDescCanvas = UnityHelper.Get<Transform>(transform, "DescCanvas");
		// Here y is -RealHeight/2 + 340, which is -300 when RealHeight is 1280.
		mDescCanvas.localPosition = new Vector3(0f, -Config.RealHeight / 2f + 120f + 220f);
		mBtnStart = UnityHelper.GetButton(mDescCanvas, "BtnStart");
		EventDelegate.Add(mBtnStart.onClick, OnClickStart);
		mLblTimes = UnityHelper.GetLabel(mBtnStart, "LabelTimes");
		mLblTimes.text = string.Empty;
		mLblTimes.MakePixelPerfect();
		mBg = UnityHelper.Get<Transform>(transform, "BackgroundStart");
		mBg.transform.localScale = Vector3.one;
		mBgBg = UnityHelper.GetSprite(transform, "BackgroundStart/Background");
		mOutLine = UnityHelper.Get<Transform>(transform, "OutLine");
		mOutLine.gameObject.SetActive(false);
		mBtnShop= UnityHelper.GetButton(mDescCanvas, "BtnShop");
		EventDelegate.Add(mBtnShop.onClick, OnClickShop);
		base.Start();
	}

	private void OnDestroy(){
		UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
	}
	
	/// <summary>
	/// false hides the three panels and shows the background and OutLine for the start animation;
	/// true reverses this.
	/// </summary>
	public void OnSetActive(bool active){
		mBtnCanvas.gameObject.SetActive(active);
		mDescCanvas.gameObject.SetActive(active);
		mRankCanvas.gameObject.SetActive(active);
		mBg.gameObject.SetActive(!active);
		mBg.transform.localScale = Vector3.one;
		mOutLine.gameObject.SetActive(!active);
	}

	private void OnClickStart(){
		DiamondBattleInfoValue stateValue = (DiamondBattleInfoValue)mData;
		// Starting needs stat other than 0 and at least one try left. With stat 0 the player is
		// told the battle isn't open; otherwise the tries are used up.
		if(stateValue.stat != 0 && stateValue.times > 0) {
			OnSetActive(false);
			// The position tween swings 50 units up and back in a ping-pong while the scale grows
			// to 2x over 0.8 s. When the scaling ends, the position tween is destroyed and the
			// inner background fades from alpha 1 to 0 over 1 s, after which ClickStart fires.
			TweenPosition tweenPos = TweenPosition.Begin(mBg.gameObject, 0.2f, new Vector3(mBg.transform.localPosition.x, 
			                                                                               mBg.transform.localPosition.y + 50));
			tweenPos.style = UITweener.Style.PingPong;
			tweenPos.method = UITweener.Method.EaseInOut;
			TweenScale tweenScale = TweenScale.Begin(mBg.gameObject, 0.8f, new Vector3(2f, 2f, 2f));
			EventDelegate.Add(tweenScale.onFinished, ()=>{
				Object.Destroy(tweenPos);
				mBgBg.alpha = 1f;
				TweenAlpha tweenAlpha = TweenAlpha.Begin(mBgBg.gameObject, 1f, 0f);
				EventDelegate.Add(tweenAlpha.onFinished, ()=>{
					onTrigger("ClickStart", mData);
				});
			});
		} else if(stateValue.stat == 0) {
			LabelAlert.Show("紅鑽爭奪戰未到開放時間");
		}else{
			LabelAlert.Show("本日的挖礦次數已用完");
		}
	}

	private void OnClickExplain(){
		onTrigger("ClickExplain", mData);
	}
	
	private void OnClickRank(){
		onTrigger("ClickRank", mData);
	}

	private void OnClickShop(){
		onTrigger("ClickShop", mData);
	}

	private void OnClickReward(){
		onTrigger("ClickReward", mData);
	}

	protected override void CommitData () {
		if(mData != null) {
			// Alpha is reset because the start animation leaves the inner background faded to 0.
			mBgBg.alpha = 1f;
			DiamondBattleInfoValue stateValue = (DiamondBattleInfoValue)mData;
			// Only stat 1 and stat 0 set the text; any other value keeps the previous label.
			if(stateValue.stat == 1) {
				mLblTime.text = "[00ff00]本日活動剩餘時間："+RemainTime.SetHourLeftTimeStr(stateValue.downtime);
			} 
			if(stateValue.stat == 0) {
				mLblTime.text = "[ffffff]下次活動開啟時間："+RemainTime.SetHourLeftTimeStr(stateValue.downtime);
			}
			mLblTime.MakePixelPerfect();
			// Removing the timer first keeps repeated CommitData calls from stacking handlers; it
			// restarts only while downtime is positive.
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			if(stateValue.downtime > 0) {
				UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0f);
			}
			mLblTimes.text = "本日剩餘挖礦次數：" + stateValue.times;
			mLblTime.MakePixelPerfect();
			// OutLine is visible only while the user's diamond ctime is positive.
			if(GlobalModel.GetUser().diamond.ctime > 0){
				mOutLine.gameObject.SetActive(true);
			}else{
				mOutLine.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Changes downtime and stat on the mData object in place, decrementing before it displays.
	/// From downtime 1, the next tick shows 0 and the one after that reaches -1. That flips stat
	/// between 1 and 0, stops the timer and fires TimeClean with null.
	/// </summary>
	private void TimeHandler(){
		DiamondBattleInfoValue stateValue = (DiamondBattleInfoValue)mData;
		stateValue.downtime--;
		if(stateValue.stat == 1) {
			mLblTime.text = "[00ff00]本日活動剩餘時間："+RemainTime.SetHourLeftTimeStr(stateValue.downtime);
		} 
		if(stateValue.stat == 0) {
			mLblTime.text = "[ffffff]下次活動開啟時間："+RemainTime.SetHourLeftTimeStr(stateValue.downtime);
		}
		mLblTime.MakePixelPerfect();
		if(stateValue.downtime < 0) {
			if(stateValue.stat == 1) {
				stateValue.stat = 0;
			}
			else if(stateValue.stat == 0) {
				stateValue.stat = 1;
			}
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			onTrigger("TimeClean", null);
		}
	}
}
