/*
 * Shows a single shared reward popup listing goods, a title, a silver amount and a confirm button,
 * managed through PopupManager. The List overload converts ResourceValue entries into display
 * values and passes them to the ArrayList overload. That overload creates and opens the instance
 * only if none exists, assigns all fields, then calls InvalidNow. CommitData builds one goods
 * renderer per entry, and the grid's reposition callback runs Layout once to fit the background
 * and place the close, title and confirm parts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RewardShowPopup : UIAutoCommitBehaviour
{
	private Transform mClose;
	private Transform mTitle;
	private Transform mConfirm;
	
	private UISprite mBackground;
	private UIAutoSize mAutoSize;
	private UIGrid mItemGrid;
	private UILabel mTitleLabel;
	private UIAutoSize mTitleAutoSize;
	private UILabel mConfirmLabel;
	private UILabel mSilverLabel;
	private ArrayList Data;
	public string titleStr;
	public string btnStr;
	public int silver;
	public EventHandler handler;

	private static RewardShowPopup mInstance = null;

	protected override void Start()
	{
		// Each path must match the prefab hierarchy, since Transform.Find returns null for a
		// missing child.
		mClose = transform.Find ("Popup/Background/Close");
		mTitle = transform.Find ("Popup/Background/Title");

		mConfirm = transform.Find ("Popup/Confirm");
		mTitleLabel = UnityHelper.GetLabel (mTitle, "TitleLabel");
		mTitleAutoSize = mTitle.GetComponent<UIAutoSize>();
		mSilverLabel = UnityHelper.GetLabel(transform,"Popup/SilverLabel/SilverLabel");

		mBackground = UnityHelper.GetSprite (transform, "Popup/Background");
		mAutoSize = mBackground.GetComponent<UIAutoSize> ();
		mAutoSize = mBackground.GetComponent<UIAutoSize> ();
		mItemGrid = UnityHelper.Get<UIGrid> (transform, "Popup/RewardInfo/RewardPanel");

		UIButton confirmBtn = mConfirm.GetComponent<UIButton>();
		mConfirmLabel = UnityHelper.GetLabel(confirmBtn, "Label");

		UIButton closeBtn = mClose.GetComponent<UIButton> ();
		EventDelegate.Add (closeBtn.onClick, OnClose);
		EventDelegate.Add (confirmBtn.onClick, OnConfirm);
		base.Start ();
	}

	protected override void CommitData ()
	{
		if (Data != null) {
			GameObject itemPrefab = AssetManager.LoadAtControls("GoodsItemRenderer");
			for(int i=0; i<Data.Count; i++){
				GameObject g = Instantiate(itemPrefab) as GameObject;
				g.transform.parent = mItemGrid.transform;
				g.transform.localScale = Vector3.one;
				UIGoodsItemRenderer itemRender = g.GetComponent<UIGoodsItemRenderer>();
				itemRender.Data = Data[i];
			}

			// An empty title or button text keeps the prefab's own label text; Show's defaults are
			// empty strings.
			if(titleStr != string.Empty){
				mTitleLabel.text = titleStr;
			}
			if(btnStr != string.Empty){
				mConfirmLabel.text = btnStr;
			}
			mSilverLabel.text = silver.ToString ();
			mItemGrid.onReposition = Layout;
			mItemGrid.repositionNow = true;
	
		}
	}

	void OnConfirm()
	{
		AudioManager.PlayButtonSound ();
		if (handler != null) {
			// The handler receives the shown ArrayList before Close clears it.
			handler(Data);
		}
		Close ();
	}

	void OnClose()
	{
		AudioManager.PlayButtonSound ();
		Close ();
	}

	public void Open()
	{
		PopupManager.AddPopup (gameObject, true, true, null);
	}
	
	public void Close()
	{
		// Clearing the handler and the static instance means a later Show creates a new popup.
		Data = null;
		mInstance = null;
		handler = null;
		PopupManager.RemovePopup (gameObject, true);
	}

	//自动调整界面上的组件
	[ContextMenu("Execute")]
	public void Layout()
	{
		mItemGrid.onReposition = null;
		mTitleAutoSize.Resize ();
		mAutoSize.Resize ();
		// Positions derive from the resized background. With height 500 the close button goes to
		// (250, 192), the title to (0, 246) and confirm to (0, -192).
		mClose.localPosition = new Vector3 (250, mBackground.height / 2f - 58);
		mTitle.localPosition = new Vector3 (0, mBackground.height / 2f - 4);
		mConfirm.localPosition = new Vector3 (0, -mBackground.height / 2f + 58);
	}

	public static void Show(List<ResourceValue> data, string title="", int silver=0, EventHandler handler = null, string btnLabel="")
	{
		if (data == null) {
			return;
		}
		
		ArrayList arrData = new ArrayList ();
		
		for(int i=0; i<data.Count; i++){
			object obj;
			// Entries with bid 9 get ctype "resource" on the caller's own objects before
			// conversion. Entries whose ToValue returns null are left out, and a null list shows
			// nothing.
			if(data[i].bid == 9){
				data[i].ctype = "resource";
			}
			obj = data[i].ToValue();
			if(obj != null){
				arrData.Add(obj);
			}
		}
		Show (arrData, title, silver, handler, btnLabel);
	}
	public static void Show(ArrayList data, string title="", int silver=0, EventHandler handler=null, string btnLabel =""){
		if(mInstance == null){
			GameObject prefab = AssetManager.LoadAtModule("RewardShowPopup", "ArmyGroup");
			GameObject go = Instantiate(prefab) as GameObject;
			mInstance = go.GetComponent<RewardShowPopup>();
			mInstance.Open();
		}
		mInstance.Data = data;
		mInstance.titleStr = title;
		mInstance.handler = handler;
		mInstance.btnStr = btnLabel;
		mInstance.silver = silver;
		mInstance.InvalidNow ();
	}
	
	public static void Hide()
	{
		if (mInstance != null) {
			mInstance.Close();
		}
	}
}
