/*
 * Drives the mine-picking screen: Start builds ten hidden mine renderers, and CommitData positions
 * them from XmlRedBattle entry 4 and the DiamondBattleSendVO in mData. When the user's
 * diamond.ctime is 0 it runs a ready countdown, then a pick countdown on val.time; a click, or
 * that countdown running out, picks a mine, raises on_click_battle and plays the hero animation.
 * Otherwise OnCreateOut restores the mine already being worked. OnDestroy removes all three timer
 * handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DiamondBattleBattleCanvas : UIScriptBehaviour {
	private UITexture mHero;
	private List<DiamondBattleBattleItemRenderer> mList;
	private UILabel mLblDesc;
	private UISprite mBg;
	private DiamondBattleMineVal mMineVal;
	private float mTime;
	private float mX = 406;
	private float mY;
	private float mAcc = 0.1f;
	private int mReadyTime = 5;

	protected override void Start() {
		mHero = UnityHelper.Get<UITexture>(this.transform,"Background/Canvas/Hero");
		Transform scroll = UnityHelper.Get<Transform>(this.transform, "Background/Canvas");
		mList = new List<DiamondBattleBattleItemRenderer> ();
		GameObject go = AssetManager.LoadAtModule ("DiamondbattleItemRenderer", "Diamondbattle");
		// Ten placeholders with pos 1 to 10; pos is later used as a 1-based index, so pos n is
		// mList[n - 1].
		for (int i=0; i<10; i++) {
			GameObject obj = Instantiate (go) as GameObject;
			obj.transform.parent = scroll;
			obj.transform.localScale = Vector3.one;
			DiamondBattleBattleItemRenderer item = obj.GetComponent<DiamondBattleBattleItemRenderer>();
			item.eventHandler = new TypeEventHandler(OnClickItem);
			DiamondBattleMineVal val = new DiamondBattleMineVal();
			val.pos = i+1;
			item.Data = val;
			item.gameObject.SetActive(false);
			mList.Add (item);
		}
		mLblDesc = UnityHelper.GetLabel(this.transform,"Background/Canvas/Label");
		mLblDesc.text = "請選擇一個礦堆(30s)";
		mLblDesc.MakePixelPerfect();
		mBg = UnityHelper.GetSprite(this.transform,"Background");
		mBg.alpha = 0;
		if (Config.RealHeight < 961f) {
			scroll.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		} else {
			scroll.localScale = Vector3.one;
		}
		base.Start();
	}
	
	private void OnDestroy() {
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(TimeHandler));
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(AnTimeHandler));
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(ReadyTimeHandler));
	}
	
	/// <summary>
	/// Both countdowns are stopped so the automatic pick in TimeHandler cannot fire after the
	/// player has chosen.
	/// </summary>
	private void OnClickItem(string type, object data) {
		if (type == DiamondBattleBattleItemRenderer.CLICK_BATTLE_ITEM) {
			onTrigger("on_click_battle", data);
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(TimeHandler));
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(ReadyTimeHandler));
			mLblDesc.text = string.Empty;
			mLblDesc.MakePixelPerfect();
			mMineVal = (DiamondBattleMineVal)data;
			OnAnimation();
		}
	}

	protected override void CommitData() {
		if (mData != null) {
			DiamondBattleSendVO val = (DiamondBattleSendVO)mData;
			mLblDesc.text = string.Empty;
			mLblDesc.MakePixelPerfect();			
			XmlRedBattle xmlRedBattle = XmlModel.Get<XmlRedBattle>(4);
			// location holds x,y pairs joined by '|', one per mine. Each pair indexes mList and
			// mine_info, so it must not hold more pairs than either list; with ctime 0, every
			// mList slot also takes mine_info[i], so mine_info needs at least ten entries.
			string[] location = xmlRedBattle.location.Split ('|');
			for (int i=0; i<location.Length; i++) {
				string[] xy = location[i].Split(',');
				int x = Int32.Parse(xy[0]);
				int y = Int32.Parse(xy[1]);
				if (GlobalModel.GetUser().diamond.ctime == 0) {
					val.mine_info[i].xPos = x;
					val.mine_info[i].yPos = y;
				}
				mList[i].transform.localPosition = new Vector3(x, y);
			}
			if (GlobalModel.GetUser().diamond.ctime == 0) {
				for (int i=0; i<mList.Count; i++) {
					mList[i].gameObject.SetActive(false);
				}
				for (int i=0; i<mList.Count; i++) {
					mList[i].Data = val.mine_info[i];
					mList[i].gameObject.SetActive(true);
				}
				mBg.alpha = 0;
				TweenAlpha.Begin(mBg.gameObject, 2, 1);
				// Starts at 4, so ReadyTimeHandler shows 3, 2, 1, 0 over four ticks and ends on
				// the fifth, when mReadyTime reaches -1.
				mReadyTime = 4;
				UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(ReadyTimeHandler));
				if (val.time > 0) {
					UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(ReadyTimeHandler), 1f, -1);
				}
			} else {
				OnCreateOut();
			}
			mHero.transform.localPosition = Vector3.zero;
			mHero.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(XmlModel.Get<XmlHero>(GlobalModel.GetUser().hero_id).body_img));
		}
	}

	private void ReadyTimeHandler() {
		mReadyTime--;
		string time = mReadyTime > 3 ? "3" : mReadyTime.ToString();
		mLblDesc.text = "[00ff00]準備挖礦("+time+"s)";
		mLblDesc.MakePixelPerfect();
		// At -1 the ready phase ends and the pick countdown starts from val.time; the label set
		// above is replaced at once.
		if (mReadyTime < 0) {
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(ReadyTimeHandler));
			DiamondBattleSendVO val = (DiamondBattleSendVO)mData;
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(TimeHandler));
			if (val.time > 0) {
				UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(TimeHandler), 1f, -1);
			}
			mLblDesc.text = "請選擇一個礦堆("+val.time+"s)";
			mLblDesc.MakePixelPerfect();
		}
	}

	private void TimeHandler() {
		DiamondBattleSendVO val = (DiamondBattleSendVO)mData;
		// Counts down on the shared DiamondBattleSendVO itself; with time 30, the 31st tick takes
		// it to -1 and a mine is chosen automatically.
		val.time --;
		mLblDesc.text = "請選擇一個礦堆("+val.time+"s)";
		mLblDesc.MakePixelPerfect();
		if (val.time < 0) {
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(TimeHandler));
			OnSelectItem();
		}
	}
	
	private void OnSelectItem() {		
		DiamondBattleSendVO val = (DiamondBattleSendVO)mData;
		System.Random rd = new System.Random();
		int index = rd.Next(val.mine_info.Count);
		onTrigger("on_click_battle", val.mine_info[index]);
		mLblDesc.text = string.Empty;
		mLblDesc.MakePixelPerfect();
		mMineVal = val.mine_info[index];
		OnAnimation();
	}

	/// <summary>
	/// Restores a mine being worked. The item whose pos equals the user's diamond.pos gets its
	/// goods, its remaining time from ctime and getDiamond 1, which starts its countdown, and it
	/// becomes mMineVal.
	/// </summary>
	private void OnCreateOut() {
		mBg.alpha = 1;
		mLblDesc.text = string.Empty;
		mLblDesc.MakePixelPerfect();
		DiamondBattleUserVal val = GlobalModel.GetUser().diamond;
		for (int i=0; i<mList.Count; i++) {
			mList[i].gameObject.SetActive(true);
			DiamondBattleMineVal mineVal = (DiamondBattleMineVal)mList[i].Data;
			if(mineVal.pos == val.pos){
				mineVal.sw = val.giveinfo;
				mineVal.time = val.ctime;
				mineVal.getDiamond = 1;
				mineVal.outLine = 1;
				mineVal.xPos = Mathf.RoundToInt(mList[i].transform.localPosition.x);
				mineVal.yPos = Mathf.RoundToInt(mList[i].transform.localPosition.y);
				mMineVal = mineVal;
				mList[i].Data = mMineVal;
			}
		}
		// The hero stands 110 units toward the centre: a mine at x 200 puts it at 90, and a mine
		// at x -200 puts it at -90.
		int offset = mMineVal.xPos >= 0 ? -110: 110;
		mHero.transform.localPosition = new Vector3(mMineVal.xPos + offset, mMineVal.yPos);
		onTrigger("on_click_battle", mMineVal);
	}

	/// <summary>
	/// Hides the background and sets the chosen mine to getDiamond 2, which stops its countdown in
	/// the renderer.
	/// </summary>
	public void OnSetAlpha() {
		mBg.alpha = 0;
		for (int i=0; i<mList.Count; i++) {
			DiamondBattleMineVal val = (DiamondBattleMineVal)mList[i].Data;
			if (val.pos == mMineVal.pos) {
				val.getDiamond = 2;
				mList[i].Data = val;
			}
		}
	}

	/// <summary>
	/// A 0.5 s ping-pong hop, then a 0.25 s run to the mine; finishBool makes the finish callback's
	/// body run once. After arrival the fall timer starts and the mine shakes for 0.5 s. Then the
	/// chosen mine gets getDiamond 1 and all others get 3.
	/// </summary>
	private void OnAnimation() {
		TweenPosition tweenPos = TweenPosition.Begin(mHero.gameObject, 0.1f, new Vector3(mHero.transform.localPosition.x, mHero.transform.localPosition.y + 5));
		tweenPos.style = UITweener.Style.PingPong;
		tweenPos.method = UITweener.Method.EaseInOut;
		UIDelayCall.Begin(mHero.gameObject, 0.5f, () => {
			TweenPosition tweenRun = TweenPosition.Begin(mHero.gameObject, 0.25f, new Vector3(mMineVal.xPos, mMineVal.yPos));
			bool finishBool = true;
			EventDelegate.Add(tweenRun.onFinished, ()=>{
				if (finishBool) {
					finishBool = false;
					mX = mMineVal.xPos;
					mY = mMineVal.yPos;
					mTime = 0;
					UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(AnTimeHandler), 0.001f, -1);
					TweenPosition tweenMine = TweenPosition.Begin(mList[mMineVal.pos - 1].gameObject, 0.1f, new Vector3(mList[mMineVal.pos - 1].transform.localPosition.x + 8, mList[mMineVal.pos - 1].transform.localPosition.y));
					tweenMine.style = UITweener.Style.PingPong;
					UIDelayCall.Begin(this.gameObject, 0.5f, ()=>{
						Destroy(tweenMine);
						mBg.transform.localPosition = Vector3.zero;
						for (int i=0; i<mList.Count; i++) {
							DiamondBattleMineVal val = (DiamondBattleMineVal)mList[i].Data;
							if (val.pos == mMineVal.pos) {
								val.getDiamond = 1;
							} else {
								val.getDiamond = 3;
							}
							mList[i].Data = val;
						}
					});
				}
			});
		});
	}

	/// <summary>
	/// Each tick moves the hero 8 units in x (leftward when xPos is above 0, else rightward) and
	/// drops it by mTime² × 0.05. toX passes fromX once 8 × mTime exceeds 110, on the tick where
	/// mTime was 14, so the hero moves for 15 ticks: 120 units sideways and 0.05 × (1² + … + 15²) =
	/// 62 units down.
	/// </summary>
	private void AnTimeHandler() {
		int toX = Math.Abs(mMineVal.xPos) + 8 * (int)mTime;
		int fromX = Math.Abs(mMineVal.xPos) + 110;
		mTime ++;
		mAcc = 0.1f;
		if (mMineVal.xPos > 0) {
			mX -= 8;
		} else {
			mX += 8;
		}
		mY -= mTime * mTime * mAcc / 2;
		if (mHero) {
			mHero.transform.localPosition = new Vector3(mX, mY, 0);
		}
		if (toX > fromX) {
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(AnTimeHandler));
		}
	}
}
