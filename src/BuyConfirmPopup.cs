/*
 * Shows a confirm/cancel popup with a description, kept as one static instance. The first call to
 * Show loads and instantiates the prefab and registers it with PopupManager. Every call then
 * stores the description, data and close handler and calls InvalidNow; CommitData copies the
 * stored description into the label. Confirm passes the stored data to the handler and then
 * closes. Cancel and the close button only close.
 */
using UnityEngine;

public class BuyConfirmPopup : UIAutoCommitBehaviour
{
	private string mDesc;
	
	private UILabel mLblDesc;
	
	private UIAddSpriteAtLabel mAddSprite;
	
	private UIButton mBtnConfirm;
	
	private UIButton mBtnCancel;
	
	private UIButton mBtnClose;
	
	private static BuyConfirmPopup mInstance = null;
	
	private object mData;

	private EventHandler mCloseHandler;
	
	protected override void Start()
	{
		mLblDesc = UnityHelper.GetLabel(transform, "Description");
		mAddSprite = mLblDesc.GetComponent<UIAddSpriteAtLabel>();

		mBtnConfirm = UnityHelper.GetButton(transform, "Confirm");
		
		mBtnCancel = UnityHelper.GetButton(transform, "Cancel");
		
		mBtnClose = UnityHelper.GetButton(transform, "Close");
		
		UILabel lblConfirm = UnityHelper.GetLabel(mBtnConfirm, "Label");
		
		UILabel lblCancel = UnityHelper.GetLabel(mBtnCancel, "Label");
		
		lblConfirm.text = "確定";
		
		lblCancel.text = "取消";
		
		EventDelegate.Add(mBtnClose.onClick, OnClickCancel);

		EventDelegate.Add(mBtnConfirm.onClick, OnClickConfirm);
		
		EventDelegate.Add(mBtnCancel.onClick, OnClickCancel);
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		// No text is written when no data is set, so a Show with null data leaves the label as it
		// was.
		if(mData == null)
			return;
		
		mLblDesc.text = mDesc;
		// Refresh runs after the new text is set, so UIAddSpriteAtLabel works on the current
		// description.
		mAddSprite.Refresh();
	}

	public static void Show(object data , string desc = "", EventHandler closeHandler = null)
	{
		if(mInstance == null)
		{
			GameObject tmp = AssetManager.LoadAtControls("BuyConfirmPopup");
			GameObject newPopup = GameObject.Instantiate(tmp) as GameObject;
			mInstance = newPopup.GetComponent<BuyConfirmPopup>();
			mInstance.Open();
		}

		// An open instance is reused, so a second Show replaces the first call's handler, text and
		// data.
		mInstance.CloseHandler = closeHandler;
		mInstance.mDesc = desc;
		mInstance.mData = data;
		mInstance.InvalidNow();
	}

	private EventHandler CloseHandler
	{
		set{ mCloseHandler = value; }
	}

	private void OnClickConfirm()
	{
		if (mCloseHandler != null)
		{
			// The handler receives the object passed to Show, not any value taken from the popup.
			mCloseHandler(mData);
		}

		Close();
	}
	
	private void OnClickCancel()
	{
		Close();
	}
	
	private void Open()
	{
		PopupManager.AddPopup(gameObject, true, true);
	}

	private void Close()
	{
		// Clearing mInstance makes the next Show build a new popup instead of reusing this one.
		mCloseHandler = null;
		mData = null;
		mInstance = null;
		PopupManager.RemovePopup(gameObject);
	}
	
}
