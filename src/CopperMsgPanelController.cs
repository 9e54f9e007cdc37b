/*
 * Popup listing server-wide copper messages. Start wires the close button and a
 * CopperMsgItemRenderer list. The Data setter stores a List<CopperMsgVO> and calls InvalidNow, and
 * CommitData rebuilds the shared ListCollection from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopperMsgPanelController : UIAutoCommitBehaviour
{
	private UILabel mTittle;
	private UIButton mBtnClose;
	private UIListContent mListContent;
	private ListCollection mListCollection;

	private object mData;
	protected override void Start()
	{
		mTittle = UnityHelper.GetLabel (transform, "Popup/Tittle/Label");
		mTittle.text = "搶田資訊";
		mTittle.MakePixelPerfect ();
		mBtnClose = UnityHelper.Get<UIButton> (transform, "Popup/BtnPanel/CloseBtn");
		EventDelegate.Add (mBtnClose.onClick, OnClickClose);

		mListContent = UnityHelper.Get<UIListContent> (transform, "Popup/Grid/ListContent");
		mListContent.ItemRenderer = AssetManager.LoadAtModule ("CopperMsgItemRenderer", "Copper");
		mListCollection = new ListCollection ();
		base.Start ();
	}

	protected virtual void OnClickClose()
	{
		gameObject.SetActive (false);
	}

	protected override void CommitData ()
	{
		base.CommitData ();

		if (mData != null) {
			List<CopperMsgVO> datas = (List<CopperMsgVO>)mData;
			// Cleared on every commit, so the list shows only the latest data and never appends
			// across sets; a null mData leaves the previous list in place.
			mListCollection.Clear ();
			for (int i = 0; i < datas.Count; i++) {
				mListCollection.Add (datas [i]);
			}
			mListContent.DataProvider = mListCollection;
		}
	}

	public object Data
	{
		set {
			mData = value;
			InvalidNow ();
		}
		get {
			return mData;
		}
	}
}
