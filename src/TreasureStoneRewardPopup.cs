/*
 * Show converts each ResourceValue into an item value, keeps one popup instance, stores the title,
 * handler and list on it, and calls InvalidNow. CommitData then adds one GoodsItemRenderer per
 * converted entry to the grid. Confirm passes that same list to the handler with the type
 * "confirm" before closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the gift packs won on the gem wheel and asks whether to open them. Confirm passes the
/// packs, converted like RewardPopup's entries, to the handler; Close drops them.
/// </summary>
public class TreasureStoneRewardPopup : UIAutoCommitBehaviour
{
	private static TreasureStoneRewardPopup mInstance = null;

	UILabel mTitle;
	UIGrid mItemGrid;
	UIButton mConfirm;
	UIButton mClose;

	protected TypeEventHandler CloseHandler;
	protected string TitleString;
	protected ArrayList Data;

	protected override void Start()
	{
		mTitle = UnityHelper.GetLabel(transform, "Popup/Title");
		mItemGrid = UnityHelper.Get<UIGrid>(transform, "Popup/Reward");
		mConfirm = UnityHelper.GetButton(transform, "Popup/Confirm");
		mClose = UnityHelper.GetButton(transform, "Popup/Close");
		EventDelegate.Add(mConfirm.onClick, OnConfirm);
		EventDelegate.Add(mClose.onClick, OnClose);
		base.Start();
	}

	protected override void CommitData()
	{
		if (Data != null)
		{
			GameObject itemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
			// Each converted entry gets its own renderer, parented to the grid, and the
			// repositionNow flag below lays them out.
			for (int i = 0; i < Data.Count; i++)
			{
				GameObject go = Instantiate(itemPrefab);
				go.transform.parent = mItemGrid.transform;
				go.transform.localScale = Vector3.one;
				UIGoodsItemRenderer item = go.GetComponent<UIGoodsItemRenderer>();
				item.Data = Data[i];
			}
			// repositionNow makes the NGUI grid arrange the new children on its next update.
			mItemGrid.repositionNow = true;
			mTitle.text = TitleString;
		}
	}

	private void OnConfirm()
	{
		AudioManager.PlayButtonSound();
		if (CloseHandler != null)
		{
			// The handler must run before Close, because Close sets both CloseHandler and Data to
			// null.
			CloseHandler("confirm", Data);
		}
		Close();
	}

	private void OnClose()
	{
		AudioManager.PlayButtonSound();
		Close();
	}

	private void Close()
	{
		CloseHandler = null;
		Data = null;
		mInstance = null;
		PopupManager.RemovePopup(gameObject, true);
	}

	public static void Show(List<ResourceValue> data, TypeEventHandler closeHandler, string title)
	{
		ArrayList list = new ArrayList();
		for (int i = 0; i < data.Count; i++)
		{
			object value = data[i].ToValueByBID();
			// When bid is 0, the ToValueByBID result is replaced by ToValue. When bid is non-zero,
			// the ToValueByBID result is kept even if it is null, and a null entry is dropped
			// below.
			if (data[i].bid == 0)
			{
				value = data[i].ToValue();
			}
			if (value != null)
			{
				list.Add(value);
			}
		}

		// Conversion happens before the instance check, so a popup that is already open simply
		// receives the new list, title and handler.
		if (mInstance == null)
		{
			GameObject asset = AssetManager.LoadAtModule("TreasureStoneRewardPopup", "TreasureStone");
			GameObject go = Instantiate(asset);
			mInstance = go.GetComponent<TreasureStoneRewardPopup>();
			PopupManager.AddPopup(go, true, true, null);
		}
		mInstance.TitleString = title;
		mInstance.CloseHandler = closeHandler;
		mInstance.Data = list;
		mInstance.InvalidNow();
	}
}
