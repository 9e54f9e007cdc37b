/*
 * A popup listing snatch targets, built and reused through the static Show. Show stores the enemy
 * list, truce seconds, fragment id and close callback on one instance and then calls InvalidNow.
 * CommitData is the override that fills the list and starts the countdown. The popup watches the
 * model's "after_change_enemy" event so that a refreshed opponent list replaces the rows. Close
 * hands the data back to the caller, stops the timer and the observer, and destroys the popup.
 */
using System;
using UnityEngine;

public class SnatchTreasureEnemyListPopup : UIAutoCommitBehaviour {

	private UIPanel       mListPanel;
	private UIButton      mBack;
	private UILabel		  mNoWarTime;
	private GameObject    mBottomInfo;
	
	private UIListContent mListContent;
	private SnatchTreasureModel mSnatchTreasureModel;
	private int mFragId;
	private int mIntNoWarTime;
	private SnatchTreasureUserList mSelectUserList;
	private UIButton mChangeEnemy;
	/// <summary>
	/// Show reuses this single instance while it exists. Unity's == treats a destroyed object as
	/// null, so after Close a later Show builds a new popup.
	/// </summary>
	private static SnatchTreasureEnemyListPopup mInstance = null;
	/// <summary>
	/// The list passed to Show. CommitData applies it only when it is non-null, and Close hands it
	/// to CloseHandler.
	/// </summary>
	private ListCollection mData;

	protected EventHandler CloseHandler;
	protected override void Start () {

		mListPanel 		= UnityHelper.Get<UIPanel>(transform,"ScrollView");
		mBack		 	= UnityHelper.GetButton(transform , "Top/TopTag/Back");
		mBottomInfo		= UnityHelper.GetObject(transform,"BottomInfo");
		mChangeEnemy  	= UnityHelper.GetButton(mBottomInfo,"Reflesh");
		mNoWarTime	  	= UnityHelper.GetLabel(transform,"Top/NoWarTime");

		mListContent   =  mListPanel.GetComponentInChildren<UIListContent>();

		mListContent.ItemRenderer = AssetManager.LoadAtModule("SnatchTreasureEnemyItemRenderer", "SnatchTreasure");
		mListContent.eventHandler =  OnClickSnatch;


		mSnatchTreasureModel = ModelManager.GetModel<SnatchTreasureModel>();

		mSelectUserList = new SnatchTreasureUserList();

		Vector4 region 		 = 	mListPanel.baseClipRegion;
		// This leaves 30 more pixels than the controller version for the top area. With RealHeight
		// 1136, w is 722 and y is -361.
		region.w 			=  	Config.RealHeight - 414;
		region.y 			= 	-region.w/2;
		mListPanel.baseClipRegion = region;

		// The bottom bar sits 160 pixels above the screen's bottom edge, counting down from this
		// object's origin.
		mBottomInfo.transform.localPosition = new Vector3(0,-Config.RealHeight + 110 + 50,0);
		AddEventHandler();
		InitModel();
		base.Start();
	}

	private void InitModel()
	{
		// Both Close and OnDestroy remove this observer. Close nulls the model first, so OnDestroy
		// skips a second removal.
		mSnatchTreasureModel.AddObserver("after_change_enemy",OnAfterChangeEnemySucceed);
	}

	private void OnAfterChangeEnemySucceed(object data)
	{
		mListContent.DataProvider = mSnatchTreasureModel.GetEnemyList();
	}

	void OnDestroy()
	{
		if(mSnatchTreasureModel != null)
		{
			mSnatchTreasureModel.RemoveObserver("after_change_enemy",OnAfterChangeEnemySucceed);
		}
	}
	
	void Update () {
	
	}
	
	private void AddEventHandler()
	{
		EventDelegate.Add(mBack.onClick		,OnClose);
		EventDelegate.Add(mChangeEnemy.onClick	,OnClickChangeEnemy);
	}
	
	public void SetEnemyListData()
	{
		mListContent.DataProvider = mSnatchTreasureModel.GetEnemyList();
	}
	
	private void OnClickSnatch(string type, object data)
	{
		mSelectUserList = data as SnatchTreasureUserList;
		if(GlobalModel.GetUser().endurace < 2)
		{
			ItemAlert.Show(ItemAlert.ENDURACE);
		}
		else if(mIntNoWarTime > 0 && mSelectUserList.steal_type == 1)
		{
			// Only steal_type 1 during an active truce asks for confirmation. Confirming runs
			// StartSnatchTreaure with the alert result.
			Alert.Show("免戰期間內奪取其他玩家將會解除免戰時間，是否繼續搶奪？", "提示", 1u, null, StartSnatchTreaure);
		}
		else
		{
			mSnatchTreasureModel.DoSnatchTreasure(mFragId, mSelectUserList.steal_type, mSelectUserList.id);
		}
	}
	
	private void OnClickChangeEnemy()
	{
		// The reply updates the model, which raises "after_change_enemy".
		// OnAfterChangeEnemySucceed then swaps in the new rows.
		mSnatchTreasureModel.DoGetIndianaList(mSnatchTreasureModel.selectFragId);
	}
	
	private void StartSnatchTreaure(uint e)
	{
		if(e == 1u)
		{
			// Only the result 1u continues. Zeroing the counter makes the next tick hide the truce
			// label.
			mIntNoWarTime = 0;
			mSnatchTreasureModel.DoSnatchTreasure(mFragId, mSelectUserList.steal_type, mSelectUserList.id);
		}
	}
	
	public void SetNoWarTime(int noWarTime)
	{
		if (noWarTime < 0) noWarTime = 0;
		mIntNoWarTime = noWarTime;
		UpdataNoWarTime();
	}
	
	public void UpdataNoWarTime()
	{
		// The label is written before the decrement. A start value of 3 shows 3, 2, 1, 0 and then
		// hides the label.
		mNoWarTime.text = "免戰剩餘："+TimeHelper.GetStringToChinese(mIntNoWarTime);
		mIntNoWarTime--;
		if(mIntNoWarTime < 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
			if (mNoWarTime != null)
				mNoWarTime.gameObject.SetActive(false);
		}
		else
		{
			// Removing first keeps repeated calls from stacking a second timer registration.
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
			UpdateManager.GetInstance().AddTimerHandler(UpdataNoWarTime, 1.0f, -1);
			if (mNoWarTime != null)
				mNoWarTime.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Show the specified data, closeHandler and parent.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="closeHandler">Close handler.</param>
	/// <param name="parent">Parent.</param>
	public static void Show(ListCollection data,int noWarTime ,int flagId ,EventHandler closeHandler = null,Transform parent = null){
		// When an instance is already alive, the new arguments are ignored and only InvalidNow
		// runs on the existing popup.
		if(mInstance == null){
			GameObject prefab = AssetManager.LoadAtModule("SnatchTreasureEnemyListPopup", "SnatchTreasure");
			GameObject go = (GameObject)GameObject.Instantiate(prefab);
			go.name = "Enemy";
			go.transform.parent = parent;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			
			mInstance = go.GetComponent<SnatchTreasureEnemyListPopup>();
			mInstance.mData = data;
			mInstance.mFragId = flagId;
			// This value is only stored here. The countdown starts when CommitData calls
			// UpdataNoWarTime.
			mInstance.mIntNoWarTime = noWarTime;
			mInstance.CloseHandler = closeHandler;


		}
		mInstance.InvalidNow();
	}

	protected  override void CommitData()
	{
		// A null list skips both the rows and the countdown, so the truce label keeps its prefab
		// state.
		if(mData != null)
		{
			mListContent.DataProvider = mData;
			UpdataNoWarTime();
		}
	}
	
	public void RemoveNoWarTimerHandler()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
	}
	
	private void OnClose()
	{
		Close();
	}

	public void Open(){
	}
	/// <summary>
	/// Close this instance.
	/// </summary>
	private void Close(){
		// The caller receives the popup's list before anything is torn down. The handler is then
		// cleared so it cannot be invoked twice.
		if (CloseHandler != null) {
			CloseHandler (mData);
		}
		CloseHandler = null;
		// The timer must be removed before the object is destroyed, or UpdateManager would keep
		// calling into a destroyed label.
		RemoveNoWarTimerHandler();
		if (mSnatchTreasureModel != null)
			mSnatchTreasureModel.RemoveObserver("after_change_enemy",OnAfterChangeEnemySucceed);
		mSnatchTreasureModel = null;
		Destroy (this.gameObject);
	}
	
	public int FragId{
		set{
			mFragId = value;
		}
	}
}
