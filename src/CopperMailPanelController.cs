/*
 * Reuses the LevelGift popup to list copper mails with paging. Start instantiates that module,
 * removes its own controller and width adjustor, and binds its view to this subclass with a
 * CopperMailItemRenderer list. Each Data set commits at once and appends the received mails plus a
 * trailing entry with moreType 1, which acts as a load-more row.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopperMailPanelController : LevelGiftController
{
	object mData;

	int mPage;

	protected override void Start()
	{
		GameObject item = AssetManager.LoadAtModule ("LevelGiftModule", "LevelGift");
		GameObject ben = Instantiate (item) as GameObject;
		ben.transform.parent = gameObject.transform;
		ben.transform.localPosition = Vector3.zero;
		ben.transform.localScale = Vector3.one;

		Destroy (ben.GetComponent<LevelGiftController> ());
		Destroy (ben.GetComponent<UIFullWidthAdjustor> ());

		mListCollection = new ListCollection ();
		InitView (ben.transform);

		UIModuleAnchor pnlLevelGift = UnityHelper.Get<UIModuleAnchor> (ben, "Popup");
		pnlLevelGift.offset = new Vector2 (0, - 60);

		mListContent = mPnlReward.GetComponentInChildren<UIListContent> ();
		mListContent.ItemRenderer = AssetManager.LoadAtModule ("CopperMailItemRenderer", "Copper");
		mListContent.itemSize = 185;
		mListContent.childrenCount = 6;
		mListContent.eventHandler = OnClickReward;

		mTittle.text = "藥田郵件";
		mTittle.MakePixelPerfect ();
	}

	protected override void OnClickClose()
	{
		mPage = 0;
		gameObject.SetActive (false);
	}

	/// <summary>
	/// A load-more click (moreType not 0) requests page mPage + 1. A normal mail opens its battle
	/// report unless battle_key is empty.
	/// </summary>
	protected override void OnClickReward (string type, object data)
	{
		if (type == "ClickBattleKey") {
			
			CopperMailVO info = (CopperMailVO)data;
			if (info.moreType == 0) {
				ReportModel model = ModelManager.GetModel<ReportModel> ();
				if (info.battle_key == string.Empty) {
					return;
				}
				model.DoReport (info.battle_key);
			} else {
				CopperModel model = ModelManager.GetModel<CopperModel> ();
				ASObject requstData = new ASObject ();
				requstData ["page"] = mPage + 1;
				model.DoOpenPeentoMailRequest (requstData);
			}
		}
	}

	protected override void CommitData ()
	{
		if (mData != null) {
			List<CopperMailVO> datas = (List<CopperMailVO>)mData;
			// Page 1 starts a fresh list. Any other page first removes the previous load-more
			// entry, so only the new one remains at the end. Example: page 2 with 3 mails drops
			// the old entry, appends 3 mails, then adds a new load-more entry.
			if (mPage == 1) {
				mListCollection.Clear ();
			} else {
				mListCollection.RemoveAt (mListCollection.Count - 1);
				if (datas.Count <= 0) {
					LabelAlert.Show ("沒有更多的郵件");
				}
			}

			for (int i = 0; i < datas.Count; i++) {
				mListCollection.Add (datas [i]);
			}

			CopperMailVO vo = new CopperMailVO ();
			vo.moreType = 1;
			mListCollection.Add (vo);

			mListContent.DataProvider = mListCollection;
		}
	}

	public object Data
	{
		set{
			mData = value;
			CommitData ();
		}
		get{ 
			return mData;
		}
	}

	public int Page
	{
		set {
			mPage = value;
		}

		get {
			return mPage;
		}
	}
}
