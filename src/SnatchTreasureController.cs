/*
 * Runs a treasure-fragment screen. It finds its widgets by path, subscribes to named notifications
 * on a SnatchTreasureModel, and rebuilds a head list and a row of body items each time the model
 * reports a fragment list. Button handlers send Do* requests to the model, and the results come
 * back through the observer callbacks, which redraw the view or open popups. mSelectedType picks
 * which treasure type is requested. mIsNeedReset and mIsAfterSnatch decide whether a finished
 * centering picks a new selection or restores the one held in mNowSelectedBody. A per-second timer
 * counts down the no-war time.
 */
using UnityEngine;
using System.Collections.Generic;

public class SnatchTreasureController : Controller
{
	/// <summary>
	/// Set outside this class; ClickFrag hands it the clicked fragment when that fragment's count
	/// is not zero.
	/// </summary>
	public SnatchTreasureInfoController snatchTreasureInfoController;
	/// <summary>
	/// Receives the model's no-war count when the chooser opens and after a no-war purchase
	/// succeeds.
	/// </summary>
	public SnatchTreasureOpenNoWarController snatchTreasureOpenNoWarController;
	
	UIButton mCompose;
	UIButton mOneKeySnatch;
	UIButton mOneKeyCompose;
	UIButton mCloseInfo;
	UIButton mChooseNoWar;
	UIButton mCloseChooseNoWar;
	UIButton mFreeNoWar;
	UIButton mGoldNoWar;
	UIButton mBackToActivity;
	
	GameObject mTreasure;
	
	UIToggle mTabBook;
	UIToggle mTabHorse;
	
	UILabel mGold;
	UILabel mSilver;
	UILabel mWarPower;
	UILabel mEndurance;
	
	UITexture mBackground;
	
	UIScrollView mTreasureHeadScrollView;
	UIPanel mTreasureHeadView;
	GameObject mTreasureBody;
	GameObject mPartInfo;
	GameObject mNoWar;
	GameObject mBootom;
	UIPanel mTreasureBodyPanel;
	
	GameObject mPlate;
	
	UILabel mLabelNoWarTime;
	UILabel mLabelNoWarTimeTitle;
	BoxCollider mOverlay;
	
	SnatchTreasureModel mSnatchTreasureModel;
	
	/// <summary>
	/// OnChangeHorse sets 1 and OnChangeBook sets 2; the value is also sent back with every
	/// DoGetFragmentList reload.
	/// </summary>
	int mSelectedType = 1;
	
	/// <summary>
	/// CreateTreasureBody points this at the rebuilt renderer with the same treaid, so a selection
	/// survives a rebuild even though the old instance is destroyed.
	/// </summary>
	UISnatchTreasureBodyItemRenderer mNowSelectedBody;
	
	UIListContent mListContent;
	/// <summary>
	/// Filled alongside mTreasureBodies, one entry per data item; CleanTreasureBodies empties both.
	/// </summary>
	List<UISnatchTreasureBodyItemRenderer> mBodys;
	List<GameObject> mTreasureBodies;
	UIGrid mGrid;
	
	UICenterOnChild mCenterOnChild;
	
	//界面是否需要重置
	bool mIsNeedReset = true;
	
	/// <summary>
	/// Fragment id from the last "click_frag" event; it is sent with DoGetIndianaList and passed to
	/// the enemy popup.
	/// </summary>
	int mFragId;

	/// <summary>
	/// Remaining no-war seconds, lowered by one on each timer tick; below zero the countdown labels
	/// are hidden.
	/// </summary>
	int mNoWarTime;
	
	/// <summary>
	/// Scroll target for ScrollerTreasureHead; only x is rewritten there.
	/// </summary>
	Vector3 mVecHeadScrollerView;
	
	/// <summary>
	/// True until the first head list is built; that build plays the nudge animation and skips
	/// cleanup because no bodies exist yet.
	/// </summary>
	bool mIsFirstEntry = true;
	
	/// <summary>
	/// Set when a steal succeeds. It makes closing the enemy view reload the list, and it makes the
	/// next centering restore the old selection; OnCenterFinished clears it.
	/// </summary>
	bool mIsAfterSnatch = false;
	
	GlobalModel mGlobalModel;
	
	/// <summary>
	/// Reused as the body panel's clip offset; only x is set.
	/// </summary>
	Vector2 vecPanel;
	
	/// <summary>
	/// Treasure count from the last compose success, read when the effect popup closes.
	/// </summary>
	int composeCount;
	
	protected override void Start ()
	{
		InitView();
		InitEvent();
		Layout();
		// Must be found before AddEventHandler, which assigns onFinished on it.
		mCenterOnChild = mTreasureBody.GetComponentInChildren<UICenterOnChild>();
		AddEventHandler();
		// Requests the horse list (type 1); the reply arrives through OnGetFragmentListSucceed.
		mSnatchTreasureModel.DoGetFragmentList(1, 0);
		mBodys = new List<UISnatchTreasureBodyItemRenderer>();
		mTreasureBodies = new List<GameObject>();
		mGrid = mTreasureBody.GetComponentInChildren<UIGrid>();
		mVecHeadScrollerView = new Vector3(-21, 5, 0);
		vecPanel = new Vector2(0,0);
		InitUserInfo();
		base.Start();
	}
	
	
	//初始化界面组件
	private void InitView()
	{
		// Each path mirrors the prefab hierarchy under this transform.
		mCompose = UnityHelper.GetButton(transform, "Treasure/Bottom/Compose");
		mOneKeySnatch = UnityHelper.GetButton(transform, "Treasure/Bottom/OneKeySnatch");
		mOneKeyCompose = UnityHelper.GetButton(transform, "Treasure/Bottom/OneKeyCompose");
		mCloseInfo = UnityHelper.GetButton(transform, "Treasure/PartInfo/Close");
		mChooseNoWar = UnityHelper.GetButton(transform, "Treasure/Top/NoWar");
		mCloseChooseNoWar = UnityHelper.GetButton(transform, "Treasure/NoWarChoose/Close");
		mFreeNoWar = UnityHelper.GetButton(transform, "Treasure/NoWarChoose/UseNoWarMedal");
		mGoldNoWar = UnityHelper.GetButton(transform, "Treasure/NoWarChoose/UseGold");
		mBackToActivity = UnityHelper.GetButton(transform, "Treasure/Top/TopTag/Back");
		
		mTreasure = UnityHelper.GetObject(transform, "Treasure");
		
		mGold = UnityHelper.GetLabel(transform, "UserInfo/GoldValue");
		mSilver = UnityHelper.GetLabel(transform, "UserInfo/SilverValue");
		mWarPower = UnityHelper.GetLabel(transform, "UserInfo/WarPower");
		mEndurance = UnityHelper.GetLabel(transform, "UserInfo/Endurance");
		
		mBackground = UnityHelper.Get<UITexture>(transform, "Background");
		
		mTreasureHeadScrollView = UnityHelper.Get<UIScrollView>(transform, "Treasure/TreasuretList/ScrollView");
		// Same node as the scroll view; its UIPanel is the target of the SpringPanel nudges.
		mTreasureHeadView = UnityHelper.Get<UIPanel>(transform, "Treasure/TreasuretList/ScrollView");
		mTabBook = UnityHelper.Get<UIToggle>(transform, "Treasure/Top/TabBook");
		mTabHorse = UnityHelper.Get<UIToggle>(transform, "Treasure/Top/TabHorse");
		mTreasureBody = UnityHelper.GetObject(transform, "Treasure/TreasureBody");
		mTreasureBodyPanel = UnityHelper.Get<UIPanel>(transform, "Treasure/TreasureBody");
		mPartInfo = UnityHelper.GetObject(transform, "Treasure/PartInfo");
		mNoWar = UnityHelper.GetObject(transform, "Treasure/NoWarChoose");
		mBootom = UnityHelper.GetObject(transform, "Treasure/Bottom");
		
		mLabelNoWarTime = UnityHelper.GetLabel(transform, "Treasure/NoWarTime");
		mLabelNoWarTimeTitle = UnityHelper.GetLabel(transform, "Treasure/NoWarCountDown");
		
		mPlate = UnityHelper.GetObject(transform, "Treasure/Plate");
		mOverlay = UnityHelper.Get<BoxCollider>(transform, "Overlay");
	}
	
	//初始化事件
	private void InitEvent()
	{
		mSnatchTreasureModel = ModelManager.GetModel<SnatchTreasureModel>();
		mListContent = mTreasureHeadView.GetComponentInChildren<UIListContent>();
		// Head items are instanced from this template, and their clicks go to OnClickHead.
		mListContent.ItemRenderer = AssetManager.LoadAtModule("SnatchTreasureHeadItemRenderer", "SnatchTreasure");
		mListContent.eventHandler = OnClickHead;
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		// Each observer added here has a matching RemoveObserver in OnDestroy, and new ones need
		// the same pairing.
		mGlobalModel.AddObserver("UpdateUserAfter", UpdateUserInfo);
		mSnatchTreasureModel.AddObserver("get_fragment_list_succeed", OnGetFragmentListSucceed);
		mSnatchTreasureModel.AddObserver("get_indiana_list_succeed",OnGetIndianaListSucceed);
		mSnatchTreasureModel.AddObserver("one_click_succeed",OnOneClickSucceed);
		mSnatchTreasureModel.AddObserver("fragment_synthesis_succeed",OnFreagmentSynthesisSucceed);
		mSnatchTreasureModel.AddObserver("start_steal_succeed",OnStartStealSucceed);
		mSnatchTreasureModel.AddObserver("open_no_war_succeed", OnOpenNoWarSucceed);
		mSnatchTreasureModel.AddObserver("fragment_synthesis_defail", OnFreagmentSynthesisDefail);
		mSnatchTreasureModel.AddObserver("update_treasure_compose_state", OnUpdateTreasureComposeState);
	}
	
	protected override void OnDestroy ()
	{
		if ( mSnatchTreasureModel!=null)
		{
			// Clearing the model and its selection makes the next open center on the first body.
			mSnatchTreasureModel.Clear();
			mSnatchTreasureModel.RemoveObserver("get_fragment_list_succeed", OnGetFragmentListSucceed);
			mSnatchTreasureModel.RemoveObserver("get_indiana_list_succeed", OnGetIndianaListSucceed);
			mSnatchTreasureModel.RemoveObserver("one_click_succeed",OnOneClickSucceed);
			mSnatchTreasureModel.RemoveObserver("fragment_synthesis_succeed", OnFreagmentSynthesisSucceed);
			mSnatchTreasureModel.RemoveObserver("start_steal_succeed",OnStartStealSucceed);
			mSnatchTreasureModel.RemoveObserver("open_no_war_succeed", OnOpenNoWarSucceed);
			mSnatchTreasureModel.RemoveObserver("fragment_synthesis_defail", OnFreagmentSynthesisDefail);
			mSnatchTreasureModel.RemoveObserver("update_treasure_compose_state", OnUpdateTreasureComposeState);
			mSnatchTreasureModel.isHasNowTreasure = false;
			mSnatchTreasureModel.selectTreasure = null;
			mSnatchTreasureModel = null;
			// Stops the countdown so it no longer ticks against this destroyed view.
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
		}
		if (mGlobalModel != null)
		{
			mGlobalModel.RemoveObserver ("UpdateUserAfter", UpdateUserInfo);
			mGlobalModel = null;
		}
	}
	
	//添加代理事件监听
	private void AddEventHandler()
	{
		// The enemy-view close paths set onFinished again after the enemy popup closes.
		mCenterOnChild.onFinished = OnCenterFinished;
		EventDelegate.Add(mTabBook.onChange,OnChangeBook);
		EventDelegate.Add(mTabHorse.onChange,OnChangeHorse);
		EventDelegate.Add(mCompose.onClick,OnClickCompose);
		EventDelegate.Add(mOneKeySnatch.onClick,OnClickOneKeySnatch);
		EventDelegate.Add(mOneKeyCompose.onClick,OnClickOneKeyCompose);
		EventDelegate.Add(mCloseInfo.onClick,OnCloseInfo);
		EventDelegate.Add(mChooseNoWar.onClick,OnClickChooseNoWar);
		EventDelegate.Add(mCloseChooseNoWar.onClick,OnClickCloseChooseNoWar);
		EventDelegate.Add(mFreeNoWar.onClick,OnClickFreeNoWar);
		EventDelegate.Add(mGoldNoWar.onClick,OnClickGoldNoWar);
		EventDelegate.Add(mBackToActivity.onClick,OnBackToActivity);
	}
	
	//布局
	private void Layout()
	{
		// Screen height minus 174 and 70 pixel bands. With RealHeight 960, height is 716, the
		// plate sits at y -448, the bodies at -548, the bottom bar at -750 and the no-war chooser
		// at -480.
		int height = (int)(Config.RealHeight - 174f - 70f);
		
		mBackground.height = height;
		
		mPlate.transform.localPosition = new Vector3(0, -height/2 - 90, 0);
		
		mTreasureBody.transform.localPosition = new Vector3(0, mPlate.transform.localPosition.y - 100, 0);
		
		mBootom.transform.localPosition = new Vector3(0, - Config.RealHeight + 210, 0);
		
		mNoWar.transform.localPosition = new Vector3(0, -Config.RealHeight/2, 0);
		
		// The overlay covers the whole screen; its center is half the height below the top anchor.
		mOverlay.size = new Vector3(Config.RealWidth, Config.RealHeight, 1);
		mOverlay.center = new Vector3(0, -Config.RealHeight/2, 0);
	}
	
	//初始化用户信息
	private void InitUserInfo()
	{
		mGold.text = GlobalModel.GetUser().gold.ToString();
		mSilver.text = GlobalModel.GetUser().silver.ToString();
		mWarPower.text = GlobalModel.GetUser().battle_num.ToString();
		mEndurance.text = GlobalModel.GetUser().endurace.ToString() + "/" + GlobalModel.GetUser().endu_max.ToString();
	}
	
	/// <summary>
	/// Rebuilds heads and bodies, then restarts the countdown from the model's times value.
	/// </summary>
	private void OnGetFragmentListSucceed(object data)
	{
		CreateHorseHead(mSnatchTreasureModel.snatchTreasureValue.fragment);
		mNoWarTime = mSnatchTreasureModel.snatchTreasureValue.times;
		if (mNoWarTime > 0)
		{
			// Removing first keeps a reload from registering the timer twice.
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
			UpdateManager.GetInstance().AddTimerHandler(UpdataNoWarTime, 1.0f, -1);
		}
		// Runs one tick at once, so with times 0 the labels are hidden without any timer running.
		UpdataNoWarTime();
	}
	
	private void OnGetIndianaListSucceed(object data)
	{
		// If the enemy popup is already open, it refreshes in place; otherwise the bodies are
		// hidden and a new popup opens with CloseEmemyEventHandler as its close callback.
		GameObject enemy = UnityHelper.GetObject(transform, "Enemy");
		if (enemy != null)
		{
			SnatchTreasureEnemyListPopup popup = enemy.GetComponentInParent<SnatchTreasureEnemyListPopup>();
			if (popup != null)
			{
				popup.SetEnemyListData();
			}			
		}
		else
		{
			mTreasureBody.SetActive(false);
			SnatchTreasureEnemyListPopup.Show(mSnatchTreasureModel.GetEnemyList(), mNoWarTime, mFragId,CloseEmemyEventHandler, gameObject.transform);
		}
	}
	
	//关闭敌人界面
	private void CloseEmemyEventHandler(object data)
	{
		mIsNeedReset = true;
		mTreasureBody.SetActive(true);
		mCenterOnChild.onFinished = OnCenterFinished;
		if (mIsAfterSnatch)
		{
			mSnatchTreasureModel.DoGetFragmentList(mSelectedType, 0);
		}
	}
	
	//一键奪寶成功
	private void OnOneClickSucceed(object data)
	{
		SnatchTreasureOneKeyController.Show(1,CloseOneKeyHandler, mTreasure.transform);
		// Reloads the selected type so the fragment counts reflect the one-key result.
		mSnatchTreasureModel.DoGetFragmentList(mSelectedType, 0);
	}
	
	//关闭一键奪寶
	void CloseOneKeyHandler(object data)
	{
		
	}
	
	//碎片合成成功
	void OnFreagmentSynthesisSucceed(object data)
	{
		mIsNeedReset = true;
		 // The payload is the composed count; a payload that is not an int throws an
		 // InvalidCastException here.
		 composeCount = (int)data;
		SnatchTreasureComposeEffectController.Show(mSnatchTreasureModel.selectTreasure.frag.Count, OnCloseComposeEffectPopupHandle,gameObject.transform);
		
	}
	
	void OnCloseComposeEffectPopupHandle(object data)
	{
		// A count of 1 shows one treasure popup. A count of 3 builds three reward entries with the
		// same item_id and num 1. A count of 0 or less shows neither, but the overlay is still
		// hidden and the list reloaded.
		if (composeCount == 1)
		{
			TreasurePopup.Show(mSnatchTreasureModel.treasureValue, "Confirm");
		}
		else if (composeCount > 1)
		{
			List<ResourceValue> list = new List<ResourceValue>();
			for (int i = 0; i < composeCount; ++i)
			{
				ResourceValue resourceValue = new ResourceValue();
				resourceValue.id = mSnatchTreasureModel.treasureValue.item_id;
				resourceValue.ctype = "treasure";
				resourceValue.num = 1;
				list.Add(resourceValue);
			}
			
			RewardPopup.Show(list);
		}
		// Releases the input block that OnClickCompose raised.
		mOverlay.gameObject.SetActive(false);
		mSnatchTreasureModel.DoGetFragmentList(mSelectedType, 0);
	}
	
	//碎片合成失败
	void OnFreagmentSynthesisDefail(object data)
	{
		mIsNeedReset = true;
		mOverlay.gameObject.SetActive(false);
	}
	
	void OnUpdateTreasureComposeState(object data)
	{
		// True shows one-key compose and hides one-key snatch, so exactly one of the two buttons
		// is visible.
		bool isOneKey = (bool) data;
		mOneKeySnatch.gameObject.SetActive(!isOneKey);
		mOneKeyCompose.gameObject.SetActive(isOneKey);
	}
	
	private void OnStartStealSucceed(object data)
	{
		mIsNeedReset = true;
		mIsAfterSnatch = true;
		// The flags are set either way; a true payload also closes the enemy view at once.
		if (((bool)data))
			OnCloseEnemyView();
	}
	
	private void OnOpenNoWarSucceed(object data)
	{
		// Restarts the timer from the new seconds; unlike the fragment-list path, the labels only
		// update on the next tick.
		mNoWarTime = (int)data;
		snatchTreasureOpenNoWarController.Data = mSnatchTreasureModel.snatchTreasureValue.num;
		if (mNoWarTime > 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
			UpdateManager.GetInstance().AddTimerHandler(UpdataNoWarTime, 1.0f, -1);
		}
	}
	
	//创建马头
	private void CreateHorseHead(object data)
	{
		// If the model has no treasure of the selected type, the current heads and bodies stay as
		// they are.
		if (mSnatchTreasureModel.GetTreasureByType(mSelectedType) != null)
		{
			mListContent.DataProvider = mSnatchTreasureModel.GetNowTreasureListCollection();
			CreateTreasureBody();
			if (mIsFirstEntry)
			{
			 	// Springs the head panel 100 right; SetPos then springs it 100 left from there,
			 	// back to its start.
			 	SpringPanel.Begin(mTreasureHeadView.gameObject, 
			 		new Vector3(mTreasureHeadView.transform.localPosition.x + 100, 5, 0), 20).onFinished = SetPos;
			 	mIsFirstEntry = false;
			}
		}
	}
	
	void SetPos()
	{
		SpringPanel.Begin(mTreasureHeadView.gameObject, 
			 		new Vector3(mTreasureHeadView.transform.localPosition.x - 100, 5, 0), 20);
	}
	
	//创建马身
	private void CreateTreasureBody()
	{
		// On the first build there is nothing to clean; CreateHorseHead clears mIsFirstEntry only
		// after this call.
		if (!mIsFirstEntry)
		{
			CleanTreasureBodies();
		}
		GameObject template = AssetManager.LoadAtModule("SnatchTreasureBodyItemRenderer", "SnatchTreasure");
		// One body per data item, named Body0, Body1 and so on, parented to the grid.
		for (int i = 0; i < mListContent.DataProvider.Count; ++i)
		{
			SnatchTreasureItemValue value = (SnatchTreasureItemValue)mListContent.DataProvider[i];
			GameObject go = GameObject.Instantiate(template) as GameObject;
			go.transform.parent = mGrid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			go.name = "Body" + i;
			mTreasureBodies.Add(go);
			UISnatchTreasureBodyItemRenderer item = go.GetComponent<UISnatchTreasureBodyItemRenderer>();
			item.Data = value;
			item.eventHandler = ClickFrag;
			mBodys.Add(item);
			// Matches on treaid, because the previous renderer is about to be or has been
			// destroyed.
			if (mNowSelectedBody != null)
			{
				SnatchTreasureItemValue nowSelectedValue = (SnatchTreasureItemValue)mNowSelectedBody.Data;
				if (value.treaid == nowSelectedValue.treaid)
				{
					mNowSelectedBody = item;
				}
			}
		}
		// The grid repositions on its own update; the restore path reads body positions only after
		// a one-second DelayCall.
		mGrid.repositionNow = true;
		if (!mSnatchTreasureModel.isHasNowTreasure)
		{
			// With no current treasure, the view centers on the first body, which assumes the list
			// is not empty.
			mCenterOnChild.CenterOn(mTreasureBodies[0].transform);
		}
		else
		{
			mSnatchTreasureModel.UpdateSelected(mSnatchTreasureModel.selectTreasure);
			UpdateManager.GetInstance().DelayCall(DelayCenterOn, 1.0f);
		}
		
		mIsNeedReset = true;
	}
	
	/// <summary>
	/// Moves the body container left by the selected body's x and sets the clip offset to that x. A
	/// body at x 300 puts the container at -300 with clipOffset (300, 0). Does nothing when no body
	/// is remembered.
	/// </summary>
	private void DelayCenterOn()
	{
		if (mNowSelectedBody != null)
		{
			mSnatchTreasureModel.UpdateSelected(mNowSelectedBody.Data as SnatchTreasureItemValue);
			mTreasureBody.transform.localPosition = new Vector3(-mNowSelectedBody.transform.localPosition.x, mTreasureBody.transform.localPosition.y, 0);
			vecPanel.x = mNowSelectedBody.transform.localPosition.x;
			mTreasureBodyPanel.clipOffset = vecPanel;
		}
	}
	
	//碎片选择回调
	private void OnCenterFinished()
	{
		// A free centering picks the centered body as the selection. After a steal or during a
		// request, the remembered body is re-applied instead.
		if (mIsNeedReset && !mIsAfterSnatch)
		{
			GameObject data = mCenterOnChild.centeredObject;
			// Returning here also skips clearing mIsAfterSnatch.
			if (data == null)
				return;
			UISnatchTreasureBodyItemRenderer value = data.GetComponent<UISnatchTreasureBodyItemRenderer>();
			// Compares references, so the model is only updated when the centered data differs.
			if (value != null && value.Data != mSnatchTreasureModel.selectTreasure)
			{
				mSnatchTreasureModel.UpdateSelected(value.Data as SnatchTreasureItemValue);
			}
			else if (value == null)
			{
				// A centered object without a renderer falls back to the last data item, and
				// mNowSelectedBody becomes null.
				mSnatchTreasureModel.UpdateSelected((SnatchTreasureItemValue)mListContent.DataProvider[mListContent.DataProvider.Count - 1]);
			}
			
			mNowSelectedBody = value;
		}
		else
		{
			DelayCenterOn();
		}
		mIsAfterSnatch = false;
	}
	
	//点击马头
	private void OnClickHead(string type, object data)
	{
		// Centers the matching body; OnCenterFinished then updates the selection.
		mIsNeedReset = true;
		SnatchTreasureItemValue value = data as SnatchTreasureItemValue;
		UISnatchTreasureBodyItemRenderer renderer = GetBodyRenderer(value);
		if (renderer != null)
		{
			mCenterOnChild.CenterOn(renderer.transform);
		}
	}
	
	//头像滚动
	private void ScrollerTreasureHead(int pos)
	{
		// At pos 5, x becomes -220. At pos 2 with x at -400, x is clamped to -255. Otherwise x
		// stays, and the panel springs there with strength 10.
		if (pos >= 4)
		{
			mVecHeadScrollerView.x = -110 * (pos - 3);
		}
		else if (mVecHeadScrollerView.x < -110 * pos - 35)
		{
			mVecHeadScrollerView.x = -110 * pos - 35;
		}
		SpringPanel.Begin(mTreasureHeadScrollView.panel.cachedGameObject, mVecHeadScrollerView, 10);
	}
	
	//根据数据获取及时的马身
	private UISnatchTreasureBodyItemRenderer GetBodyRenderer(SnatchTreasureItemValue value)
	{
		// Linear search by treaid; returns null when no body matches.
		for (int i = 0; i < mBodys.Count; ++i)
		{
			SnatchTreasureItemValue v = mBodys[i].Data as SnatchTreasureItemValue;
			if (v.treaid == value.treaid)
			{
				return mBodys[i];
			}
		}
		return null;
	}
	
	private void UpdateUserInfo(object data)
	{
		InitUserInfo();
	}
	
	//切换到书
	private void OnChangeBook()
	{
		// onChange fires on both the toggle turning on and the one turning off, so only the toggle
		// turning on rebuilds. With no book treasures, the type and list stay unchanged.
		if (mTabBook.value)
		{
			if (mSnatchTreasureModel.GetTreasureByType(2) != null)
			{
				mSelectedType = 2;
				mListContent.DataProvider = mSnatchTreasureModel.GetNowTreasureListCollection();
				SpringPanel.Begin(mTreasureHeadView.gameObject, 
				 		new Vector3(mTreasureHeadView.transform.localPosition.x + 100, 5, 0), 20).onFinished = SetPos;
				CreateTreasureBody();
				mIsNeedReset = true;
			}
		}
	}
	
	//切换到马
	private void OnChangeHorse()
	{
		// Mirror of OnChangeBook for type 1.
		if (mTabHorse.value)
		{
			if (mSnatchTreasureModel.GetTreasureByType(1) != null)
			{
				mSelectedType = 1;
				mListContent.DataProvider = mSnatchTreasureModel.GetNowTreasureListCollection();
				SpringPanel.Begin(mTreasureHeadView.gameObject, 
				 		new Vector3(mTreasureHeadView.transform.localPosition.x + 100, 5, 0), 20).onFinished = SetPos;
				CreateTreasureBody();
				mIsNeedReset = true;
			}
		}
	}
	
	//每秒更新无战争时间
	private void UpdataNoWarTime()
	{
		// Writes the value before decrementing. Starting at 2, the ticks show 2 and 1, then write
		// 0 and hide both labels in the same tick.
		mLabelNoWarTime.text = TimeHelper.GetString(mNoWarTime);
		--mNoWarTime;
		if (mNoWarTime < 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
			mLabelNoWarTime.gameObject.SetActive(false);
			mLabelNoWarTimeTitle.gameObject.SetActive(false);
		}
		else
		{
			if (!mLabelNoWarTime.gameObject.activeSelf)
			{
				mLabelNoWarTime.gameObject.SetActive(true);
				mLabelNoWarTimeTitle.gameObject.SetActive(true);
			}
		}
	}
	
	//点击碎片合成
	private void OnClickCompose()
	{
		AudioManager.PlayButtonSound();
		// The overlay blocks touches until the success or failure handler hides it. While
		// mIsNeedReset is false, centering only restores the remembered body.
		mOverlay.gameObject.SetActive(true);
		mSnatchTreasureModel.DoFragmentSynthesis(mSnatchTreasureModel.selectTreasure.treaid);
		mIsNeedReset = false;
		
	}
	
	//点击一键搶寶
	private void OnClickOneKeySnatch()
	{
		AudioManager.PlayButtonSound();

		// Unlocked at level 35 or VIP level 4, and at least 2 endurance is needed; below that the
		// endurance alert opens.
		if (GlobalModel.GetUser().level >= 35 || GlobalModel.GetUser().vip_lv >= 4)
		{
			if (GlobalModel.GetUser().endurace < 2) 
			{
				ItemAlert.Show(ItemAlert.ENDURACE);
			} 
			else 
			{
				// Confirming routes to OnClickConfirmOneKey.
				Alert.Show("使用一鍵奪寶可自動消耗耐力進行碎片搶奪，直至搶滿該寶物的碎片或耐力為0才會停止，要執行嗎？", "一鍵奪寶", 3, null, OnClickConfirmOneKey);
			}
		}
		else
		{
			// The VIP condition is mentioned only when Config.IsShowVip is set.
			if(Config.IsShowVip)
				LabelAlert.Show("玩家等級達到35或vip等級達到4時開啟", null);
			else
				LabelAlert.Show("玩家等級達到35時開啟", null);
		}
	}
	
	private void OnClickConfirmOneKey(uint detail)
	{
		// Only the confirm button sends the request; any other button does nothing.
		if (detail == (uint)EnumAlert.CONFIRM)
		{
			mSnatchTreasureModel.DoOneClickSnatch(mSnatchTreasureModel.selectTreasure.treaid);
			mIsNeedReset = false;
		}
	}
	
	private void OnClickOneKeyCompose()
	{
		AudioManager.PlayButtonSound();
		// The flag is set on the model before the request is sent.
		mSnatchTreasureModel.isOneKeyCompose = true;
		mSnatchTreasureModel.DoOneKeyCompse(mSnatchTreasureModel.selectTreasure.treaid);
	}
	
	/// <summary>
	/// Body items raise two events. "click_frag" either starts a snatch (count 0) or opens the part
	/// info panel. "click_body" opens a popup built from the treaid alone.
	/// </summary>
	private void ClickFrag(string type, object data)
	{
		if (type == "click_frag")
		{
			SnatchTreasureFragValue value = data as SnatchTreasureFragValue;
			mFragId = value.fragId;
			if (value.fragCount == 0) 
			{
				OnSnatchTreasure ();
			} 
			else 
			{
				mPartInfo.SetActive (true);
				snatchTreasureInfoController.UpdateInfo (value);
			}
		}
		else if (type == "click_body")
		{
			SnatchTreasureItemValue value = (SnatchTreasureItemValue)data;
			TreasurePopup.Show(new TreasureValue(){item_id = value.treaid}, "Confirm");
		}
	}
	
	private void OnCloseInfo()
	{
		AudioManager.PlayButtonSound();
		mPartInfo.SetActive(false);
	}
	
	/// <summary>
	/// Clears onCenter (not onFinished) and requests the enemy list for mFragId; the reply goes to
	/// OnGetIndianaListSucceed.
	/// </summary>
	private void OnSnatchTreasure()
	{
		AudioManager.PlayButtonSound();
		mIsNeedReset = false;
		mPartInfo.SetActive(false);
		mCenterOnChild.onCenter = null;
		mSnatchTreasureModel.DoGetIndianaList(mFragId);
	}

	private void OnCloseEnemyView()
	{
		AudioManager.PlayButtonSound();
		mIsNeedReset = true;
		// The enemy popup is found as a child named "Enemy" and destroyed before the bodies are
		// shown again.
		GameObject enemy = UnityHelper.GetObject(transform, "Enemy");
		if (enemy != null)
		{
			Destroy(enemy);
		}
		mTreasureBody.SetActive(true);
		mCenterOnChild.onFinished = OnCenterFinished;
		// Reloads the list only after a steal, since only then can fragment counts have changed.
		if (mIsAfterSnatch)
		{
			mSnatchTreasureModel.DoGetFragmentList(mSelectedType, 0);
		}
	}
	
	//点击了无战争时间按钮
	private void OnClickChooseNoWar()
	{
		AudioManager.PlayButtonSound();
		mNoWar.SetActive(true);
		// The chooser shows the model's num value each time it opens.
		snatchTreasureOpenNoWarController.Data = mSnatchTreasureModel.snatchTreasureValue.num;
	}
	
	private void OnClickCloseChooseNoWar()
	{
		AudioManager.PlayButtonSound();
		mNoWar.SetActive(false);
	}
	
	private void OnClickFreeNoWar()
	{
		AudioManager.PlayButtonSound();
		// The medal button sends mode 1; the gold button sends mode 2.
		mSnatchTreasureModel.DoOpenNoWar(1);
	}
	
	private void OnClickGoldNoWar()
	{
		AudioManager.PlayButtonSound();
		// Below 20 gold, a money alert opens and no request is sent.
		if (GlobalModel.GetUser().gold < 20)
		{
			MoneyAlert.Show();
		}
		else
		{
			mSnatchTreasureModel.DoOpenNoWar(2);
		}
	}
	
	private void OnClickConfirm(GameObject go)
	{
		AudioManager.PlayButtonSound();
		mSnatchTreasureModel.DoOneClickSnatch(mSnatchTreasureModel.selectTreasure.treaid);
		mIsNeedReset = false;
	}
	
	private void OnClickCancel(GameObject go)
	{
		AudioManager.PlayButtonSound();
	}
	
	private void OnClickCloseOneKeySnatchAfterWar()
	{
		AudioManager.PlayButtonSound();
	}
	
	private void OnBackToActivity()
	{
		AudioManager.PlayButtonSound();
		mIsNeedReset = true;
		// Leaves the reset flag set before the screen switches modules.
		ModuleManager.Show("Activity");
	}
	
	//清理马身
	private void CleanTreasureBodies()
	{
		// Destroys every instanced body, empties both lists and requests a grid relayout;
		// mNowSelectedBody is re-pointed by the next CreateTreasureBody.
		mBodys.Clear();
		for (int i = 0; i < mTreasureBodies.Count; ++i)
		{
			Destroy(mTreasureBodies[i].gameObject);
		}
		mTreasureBodies.Clear();
		mGrid.repositionNow = true;
	}
}
