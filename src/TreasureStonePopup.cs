/*
 * Shows at most one gem detail popup at a time. The first Show call builds it and later calls
 * reuse the open one, setting its mode, handler and Data. CommitData draws the gem through
 * TreasureStoneHelper.ShowGem. Close clears the static instance, so the next Show builds a new
 * popup.
 */
using UnityEngine;

/// <summary>
/// Detail of one socketed gem: its sprites, name and attribute. Change raises SHOW_LIST_POPUP with
/// the gem so the owner can offer the gems that may replace it; with onlyShow the popup can only be
/// closed.
/// </summary>
public class TreasureStonePopup : UIScriptBehaviour
{
	private static TreasureStonePopup mInstance = null;

	private UISprite mStone;
	private UISprite mShine;
	private UILabel mName;
	private UILabel mAttribute;
	private UIButton mChange;
	private UIButton mClose;

	private bool mOnlyShow;

	protected override void Start()
	{
		mStone = UnityHelper.GetSprite(transform, "Popup/Stone");
		mShine = UnityHelper.GetSprite(transform, "Popup/Shine");
		mName = UnityHelper.GetLabel(transform, "Popup/Name");
		mAttribute = UnityHelper.GetLabel(transform, "Popup/Attribute");
		mChange = UnityHelper.GetButton(transform, "Popup/Change");
		mClose = UnityHelper.GetButton(transform, "Popup/Close");
		EventDelegate.Add(mChange.onClick, OnClickChange);
		EventDelegate.Add(mClose.onClick, OnClickClose);
		base.Start();
	}

	protected override void CommitData()
	{
		TreasureStoneValue value = mData as TreasureStoneValue;
		if (value != null)
		{
			TreasureStoneHelper.ShowGem(value, mStone, mShine, mName, mAttribute);
			// In show-only mode Change is hidden, so Close is the only way out.
			mChange.gameObject.SetActive(!mOnlyShow);
		}
	}

	private void OnClickChange()
	{
		AudioManager.PlayButtonSound();
		if (onTrigger != null)
		{
			// The event is sent before Close, because Close sets onTrigger to null.
			onTrigger("SHOW_LIST_POPUP", mData);
		}
		Close();
	}

	private void OnClickClose()
	{
		AudioManager.PlayButtonSound();
		Close();
	}

	private void Close()
	{
		// After this, a closed popup has no handler to call. Resetting mInstance makes the next
		// Show instantiate a fresh popup.
		onTrigger = null;
		mInstance = null;
		PopupManager.RemovePopup(gameObject);
	}

	public static void Show(TreasureStoneValue value, bool onlyShow, TypeEventHandler handler)
	{
		if (mInstance == null)
		{
			GameObject asset = AssetManager.LoadAtModule("TreasureStonePopup", "TreasureStone");
			GameObject go = Instantiate(asset);
			mInstance = go.GetComponent<TreasureStonePopup>();
			PopupManager.AddPopup(go, true, false);
		}
		// When the popup is reused, these values replace the earlier caller's mode and handler.
		mInstance.mOnlyShow = onlyShow;
		mInstance.onTrigger = handler;
		mInstance.Data = value;
	}
}
