/*
 * Shows one mine on the picking canvas and reports clicks. Start caches its widgets, adds a goods
 * icon under Desc with its name label hidden, and routes clicks to eventHandler as
 * CLICK_BATTLE_ITEM with mData. CommitData redraws from the DiamondBattleMineVal in mData and
 * picks a state from getDiamond: 0 plays the reveal, 1 starts the mining countdown, 2 stops it and
 * 3 leaves Desc shown. The canvas changes state by assigning Data again.
 */
using UnityEngine;

public class DiamondBattleBattleItemRenderer : UIItemRenderer {
	private UISprite mBg;
	private UISprite mLine;
	private UISprite mDesc;
	private UISprite mGet;
	private UILabel mLblDesc;
	private BoxCollider mBoxColl;
	private UIGoodsItemRenderer mItemRender;
	public static string CLICK_BATTLE_ITEM = "click_battle_item";

	protected override void Start() {
		mBg = UnityHelper.GetSprite(this.transform,"Bg");
		mLine = UnityHelper.GetSprite(mBg,"Sprite");
		mDesc = UnityHelper.Get<UISprite>(this.transform,"Desc");
		UIEventListener.Get(this.gameObject).onClick = OnClickItem;
		mGet = UnityHelper.GetSprite(this.transform,"Sprite");
		mGet.gameObject.SetActive(false);
		mLblDesc = UnityHelper.GetLabel(this.transform,"LabelDesc");
		GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject obj = Instantiate(go) as GameObject;
		obj.transform.parent = mDesc.gameObject.transform;
		obj.transform.localPosition = new Vector3(0f, 40f);
		obj.transform.localScale = Vector3.one;
		mItemRender = obj.GetComponent<UIGoodsItemRenderer>();
		UILabel lblName = UnityHelper.GetLabel(mItemRender, "Name");
		lblName.gameObject.SetActive(false);
		mBoxColl = this.gameObject.GetComponent<BoxCollider>();
		base.Start();
	}
	
	private void OnDestroy() {
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(ItemTimeHandler));
	}
	
	private void OnClickItem(GameObject go) {
		if (eventHandler != null) {
			eventHandler (CLICK_BATTLE_ITEM, mData);
		}
	}

	protected override void CommitData() {
		if (mData != null) {
			DiamondBattleMineVal val = (DiamondBattleMineVal)mData;
			mLine.gameObject.SetActive(false);
			// The collider is off after every commit, and only the getDiamond 0 reveal turns it
			// back on, so a mine is clickable only after that sequence.
			mBoxColl.enabled = false;
			// Reveal: after 1.5 s Desc grows over 0.3 s, stays 3 s and shrinks over 0.3 s; only
			// then does the outline appear and clicks are accepted.
			if (val.getDiamond == 0) {
				mDesc.transform.localScale = Vector3.zero;
				UIDelayCall.Begin(this.gameObject, 1.5f, ()=>{
					TweenScale tweenScale = TweenScale.Begin(mDesc.gameObject, 0.3f, Vector3.one);
					EventDelegate.Add(tweenScale.onFinished, ()=>{
						Destroy(tweenScale);
						UIDelayCall.Begin(this.gameObject, 3, ()=>{
							TweenScale tweenScale2 = TweenScale.Begin(mDesc.gameObject, 0.3f, Vector3.zero);
							EventDelegate.Add(tweenScale2.onFinished, ()=>{
								Destroy(tweenScale2);
								mBoxColl.enabled = true;
								mLine.gameObject.SetActive(true);
							});
						});
					});
				});
			}
			mItemRender.gameObject.SetActive(true);
			if (val.sw != null) {
				mItemRender.Data = val.sw.ToValueByBID();
			} else {
				mItemRender.gameObject.SetActive(false);
			}

			// qa is clamped into 2 to 4 and written back to the data, so qa 1 uses diamond2 and
			// diamond2_s, and qa 7 uses diamond4.
			if (val.qa < 2) {
				val.qa = 2;
			}
			if(val.qa > 4) {
				val.qa = 4;
			}
			mBg.spriteName = "diamond" + val.qa;
			mBg.MakePixelPerfect();
			mLine.spriteName = "diamond" + val.qa + "_s";
			mLine.MakePixelPerfect();
			mGet.gameObject.SetActive(false);
			mLblDesc.text = "挖礦中...("+val.time+"s)";
			mLblDesc.MakePixelPerfect();
			mLblDesc.gameObject.SetActive(false);
			if (val.getDiamond == 1) {
				OnStartTime();
			}
			if (val.getDiamond == 2) {
				OnStopTime();
			}
			if (val.getDiamond == 3) {
				OnSetAlpha();
			}
		}
	}

	private void OnSetAlpha() {
		mDesc.transform.localScale = Vector3.one;
	}

	private void OnStartTime() {
		mLblDesc.gameObject.SetActive(true);
		mGet.gameObject.SetActive(true);
		OnSetAlpha();
		DiamondBattleMineVal val = (DiamondBattleMineVal)mData;
		// Removing before adding keeps a repeat commit with getDiamond 1 from leaving a second
		// countdown running.
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(ItemTimeHandler));
		if (val.time > 0) {
			UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(ItemTimeHandler), 1f, -1);
		}
	}

	private void OnStopTime() {
		mLblDesc.gameObject.SetActive(false);
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(ItemTimeHandler));
	}
	
	/// <summary>
	/// Counts down on the data object itself; with time 2 the label reads 1s, then 0s, then 0s
	/// again as time hits -1 and the timer stops.
	/// </summary>
	private void ItemTimeHandler() {
		DiamondBattleMineVal val = (DiamondBattleMineVal)mData;
		val.time --;
		mLblDesc.text = "挖礦中...("+val.time+"s)";
		mLblDesc.MakePixelPerfect();
		if (val.time < 0) {
			mLblDesc.text = "挖礦中...(0s)";
			mLblDesc.MakePixelPerfect();
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(ItemTimeHandler));
		}
	}
}
