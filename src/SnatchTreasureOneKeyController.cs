/*
 * A popup for one-click snatching, built and reused through the static Show. The openType argument
 * chooses between two panels in CommitData. Type 0 shows a description with Confirm and Cancel.
 * Any other type shows the rewards from the model's last one-click reply, with a tip counting the
 * snatches. Only Confirm calls the caller's CloseHandler. Confirm, Cancel and Close all drop their
 * references and destroy the popup.
 */
using System;
using UnityEngine;

public class SnatchTreasureOneKeyController : UIAutoCommitBehaviour {
	private UIPanel mOneKeySnatchRewardList;
	private GameObject mReward;
	private GameObject mDescription;
	private UIButton mConfirm;
	private UIButton mCancel;
	private UISprite mOverlay;
	private UILabel mStartTips;
	private UIButton mClose;
	private UIListContent mListContent;
	private SnatchTreasureModel mSnatchTreasureModel;
	/// <summary>
	/// Show reuses this instance while it is alive. Unity's == reports a destroyed popup as null,
	/// so a new one is built after it closes.
	/// </summary>
	private static SnatchTreasureOneKeyController mInstance = null;
	protected EventHandler CloseHandler;
	/// <summary>
	/// Read by CommitData. 0 selects the description panel, and any other value selects the reward
	/// list.
	/// </summary>
	private int mOpenType;
	protected override void Start () {
		InitView();
		InitEvent();
		base.Start();
	}
	
	private void InitView()
	{
		mOneKeySnatchRewardList = UnityHelper.Get<UIPanel>(transform, "Reward/ScrollView");
		mReward = UnityHelper.GetObject(transform, "Reward");
		mDescription = UnityHelper.GetObject(transform, "Description");
		mConfirm = UnityHelper.GetButton(mDescription, "Confirm");
		mCancel = UnityHelper.GetButton(mDescription, "Cancel");
		mOverlay = UnityHelper.GetSprite(transform, "Overlay");
		mStartTips = UnityHelper.GetLabel(transform, "Reward/StartTips");
		mClose = UnityHelper.GetButton(transform, "Background/Close");
		mOverlay.height = (int)Config.RealHeight;
		mListContent = mOneKeySnatchRewardList.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("SnatchTreasureOneKeyRewardItemRenderer", "SnatchTreasure");
	}

	private void InitEvent()
	{
		AddEventHandler();
		// The model must be set before CommitData. SetRewardListData reads one-click rewards from
		// it.
		mSnatchTreasureModel = ModelManager.GetModel<SnatchTreasureModel>();
	}
	
	void Update () {
	
	}

	void OnDestroy()
	{
	}

	private void ShowReward()
	{
		mReward.gameObject.SetActive(true);
		mDescription.gameObject.SetActive(false);
		SetRewardListData();
	}

	private void ShowDescription()
	{
		mReward.gameObject.SetActive(false);
		mDescription.gameObject.SetActive(true);
	}
	
	private void AddEventHandler()
	{
		EventDelegate.Add(mConfirm.onClick, onClickConfirm);
		EventDelegate.Add(mCancel.onClick, onClickCancel);
		EventDelegate.Add(mClose.onClick, OnClose);
	}

	private void OnClose()
	{
		CloseHandler = null;
		mSnatchTreasureModel = null;
		Destroy(this.gameObject);
	}

	private void onClickConfirm()
	{
		// Confirm is the only exit that calls CloseHandler, and it passes null as the data. Cancel
		// and Close destroy the popup without calling it.
		if(CloseHandler != null){
			CloseHandler(null);
		}
		CloseHandler = null;
		mSnatchTreasureModel = null;
		Destroy(this.gameObject);
	}

	private void onClickCancel()
	{
		CloseHandler = null;
		mSnatchTreasureModel = null;
		Destroy(this.gameObject);
	}
	/// <summary>
	/// Show the specified openType, closeHandler and parent.
	/// </summary>
	/// <param name="openType">Open type.</param>
	/// <param name="closeHandler">Close handler.</param>
	/// <param name="parent">Parent.</param>
	public static void Show(int openType, EventHandler closeHandler = null, Transform parent = null){
		// Arguments are applied only when a new popup is built. An existing instance is just
		// invalidated again.
		if(mInstance == null){
			GameObject prefab = AssetManager.LoadAtModule("SnatchTreasureOneKeySnatchRewardPopup", "SnatchTreasure");
			GameObject go = (GameObject)GameObject.Instantiate(prefab);
			go.name = "OneKeySnatchReward";
			go.transform.parent = parent;
			go.transform.localScale = Vector3.one;
			// The popup is placed half a screen height below the parent's origin.
			go.transform.localPosition = new Vector3(0, -Config.RealHeight/2 , 0);
			
			mInstance = go.GetComponent<SnatchTreasureOneKeyController>();
			mInstance.mOpenType = openType;
			mInstance.CloseHandler = closeHandler;
		}
		mInstance.InvalidNow();
	}
	protected override void CommitData()
	{
		if(mOpenType == 0)
		{
			ShowDescription();
		}
		else
		{
			// The reward panel needs a one-click reply already stored in the model.
			ShowReward();
		}
	}
	public void SetRewardListData()
	{
		ListCollection collection = mSnatchTreasureModel.GetOneKeyRewardList();
		mListContent.DataProvider = collection;
		// The last reward entry's fragment chooses the tip. The snatch count shown is the number
		// of entries, so 5 rewards read as 5 snatches.
		SnatchTreasureOneKeyRewardItemValue item = (SnatchTreasureOneKeyRewardItemValue)collection[collection.Count-1];
		XmlItemTreasureFragment xml = XmlModel.Get<XmlItemTreasureFragment>(item.fragmentid);
		if(xml != null)
		{
			// With the fragment data found and endurance of 2 or more, the tip says snatching
			// ended with all fragments gathered. Otherwise it says endurance ran out.
			if(GlobalModel.GetUser().endurace >= 2)
			{
				mStartTips.text = "[FFFF00]搶奪[-][00FF00]"+collection.Count+"[-][FFFF00]次後[-][FFFF00],奪得所有碎片\n自動搶奪終止[-]";
			}
			else
			{
				mStartTips.text = "[FFFF00]搶奪[-][00FF00]"+collection.Count+"[-][FFFF00]次,耐力耗盡\n自動搶奪終止！";
			}
		}
		else
		{
			mStartTips.text = "[FFFF00]搶奪[-][00FF00]"+collection.Count+"[-][FFFF00]次,耐力耗盡\n自動搶奪終止！";
		}
	}
	
}
