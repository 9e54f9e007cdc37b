/*
 * Member window of the family screens, with three tabs: member list, join applications (audit) and
 * invite. Setting Data stores a tab number from 1 to 3 and marks it dirty. The next Update calls
 * CommitData, which selects that tab. A tab change hides all canvases and asks ArmyGroupModel for
 * data. The model's Open_family_member_succ and Open_family_audit_succ notifications then show the
 * matching canvas and fill its list. mTabValue is 0 until CommitData runs and again after closing,
 * and while it is 0 a toggle change only hides the canvases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/**
 *@description 公会列表
 */
public class ArmyMemberWin : MonoBehaviour 
{
	/// <summary>
	/// Gets the Click_military_affairs events from list items and must be set before such a click
	/// arrives.
	/// </summary>
	public TypeEventHandler eventHandler;
	
	#region Tab canvas
		private UIToggle mTabMember;
		private UIToggle mTabAudit;
		private UIToggle mTabInvite;
		
		//OnTabMember canvas
		private UIPanel mMemberPanel;
		private Transform mMemberCanvas;
		private UIListContent mMemberListContent;
		
		//OnTabAudit canvas
		private UIPanel mAuditPanel;
		private Transform mAuditCanvas;
		private ListCollection mAuditList;
		private UIListContent mAuditListContent;
		private UIButton mTimeSortBtn;
		private UILabel mSortLabel;
		private UIButton mRefusalBtn;
	
		//OnTabInvite canvas
		private Transform mInviteCanvas;
		private UIInput mInviteInput;
		private UILabel mInviteInfoLabel;
		private UIButton mInviteBtn;
	
		/// <summary>
		/// Set by the Data setter and cleared in Update, so several Data writes in one frame lead
		/// to a single commit.
		/// </summary>
		private bool mInvalidData;
		private object mData;
	
	#endregion
	private EventHandler mCloseHandler;
	
	//切换页面标签
	private int mFlag;
	
	protected ArmyGroupModel mModel;
	
	/// <summary>
	/// Zero blocks OnTabChange from requesting data, and CommitData sets it to 1.
	/// </summary>
	protected int mTabValue;
	
	void Start()
	{
		InitializeView();
		
		// All toggles start off so that CommitData's later assignment of true is a real change and
		// raises OnTabChange.
		mTabMember.value = false;
		mTabAudit.value = false;
		mTabInvite.value = false;
		EventDelegate.Add(mTabMember.onChange, new EventDelegate.Callback(OnTabChange));
		EventDelegate.Add(mTabAudit.onChange, new EventDelegate.Callback(OnTabChange));
		EventDelegate.Add(mTabInvite.onChange, new EventDelegate.Callback(OnTabChange));
		
		EventDelegate.Add(mTimeSortBtn.onClick, new EventDelegate.Callback(OnClickTimeSort));
		EventDelegate.Add(mRefusalBtn.onClick, new EventDelegate.Callback(OnClickRefusal));
		
		EventDelegate.Add(mInviteBtn.onClick, new EventDelegate.Callback(OnInviteBtn));
		
		mModel = ModelManager.GetModel<ArmyGroupModel>();
		// These notifications carry the ListCollection that OnShowMemberCanvas and
		// OnShowAuditCanvas display.
		mModel.AddObserver("Open_family_member_succ", new NotificationObserver(OnShowMemberCanvas));
		mModel.AddObserver("Open_family_audit_succ", new NotificationObserver(OnShowAuditCanvas));
	}
	
	void OnDestroy()
	{
		if(mModel != null)
		{
			// Removes the same two handler methods that Start added.
			mModel.RemoveObserver("Open_family_member_succ", new NotificationObserver(OnShowMemberCanvas));
			mModel.RemoveObserver("Open_family_audit_succ", new NotificationObserver(OnShowAuditCanvas));
		}
	}
	
	
	private void InitializeView()
	{
		//Tab
		mTabMember = UnityHelper.Get<UIToggle>(transform, "TabBg/TabMember");
		mTabAudit = UnityHelper.Get<UIToggle>(transform, "TabBg/TabAudit");
		mTabInvite = UnityHelper.Get<UIToggle>(transform, "TabBg/TabInvite");
		
		//OnTabMember canvas
		mMemberCanvas = UnityHelper.Get<Transform>(transform, "MemberCanvas");
		mMemberPanel = UnityHelper.Get<UIPanel>(mMemberCanvas, "ScrollView");
		mMemberListContent = UnityHelper.Get<UIListContent>(mMemberPanel, "ListContent");
		mMemberListContent.ItemRenderer = AssetManager.LoadAtModule("FamilyMemberItemRenderer", "ArmyGroup");
		mMemberListContent.eventHandler = new TypeEventHandler(OnListTriHandler);
		
		//OnTabAudit canvas
		mAuditCanvas = UnityHelper.Get<Transform>(transform, "AuditCanvas");
		mAuditPanel = UnityHelper.Get<UIPanel>(mAuditCanvas, "ScrollView");
		mAuditListContent = UnityHelper.Get<UIListContent>(mAuditPanel, "ListContent");
		mAuditListContent.ItemRenderer = AssetManager.LoadAtModule("FamilyAuditItemRenderer", "ArmyGroup");
		mAuditListContent.eventHandler = new TypeEventHandler(OnListTriHandler);
		
		mTimeSortBtn = UnityHelper.Get<UIButton>(mAuditCanvas, "TimeSortBtn");
		mSortLabel = UnityHelper.Get<UILabel>(mTimeSortBtn, "Label");
		mRefusalBtn = UnityHelper.Get<UIButton>(mAuditCanvas, "RefusalBtn");
		
		//OnTabInvite canvas
		mInviteCanvas = UnityHelper.Get<Transform>(transform, "InviteCanvas");
		mInviteInput = UnityHelper.Get<UIInput>(mInviteCanvas, "Input");
		mInviteInfoLabel = UnityHelper.Get<UILabel>(mInviteCanvas, "InfoLabel");
		mInviteInfoLabel.text = "輸入想要邀請加入家族的玩家名稱" +
			"對方可以通過郵件接受你的邀請";
		mInviteBtn = UnityHelper.Get<UIButton>(mInviteCanvas, "InviteBtn");

		// UI height when the screen width maps to 640 units, using integer division; e.g. a
		// 960x640 screen gives 640*640/960 = 426.
		int uiHeight = 640 * Screen.height / Screen.width;
		Vector4 vector4 = new Vector4();
		vector4.x = mMemberPanel.baseClipRegion.x;
		vector4.z = mMemberPanel.baseClipRegion.z;
		// The member clip keeps its x and width and takes the leftover height; with 426 that is
		// 161 high, centred at -80.5+70 = -10.5.
		vector4.w = uiHeight - 265;
		vector4.y = -vector4.w / 2 + 70;
		mMemberPanel.baseClipRegion = vector4;
		
		vector4 = new Vector4();
		vector4.x = mAuditPanel.baseClipRegion.x;
		vector4.z = mAuditPanel.baseClipRegion.z;
		// The audit clip is 130 units shorter than the member clip; with 426 that is 31 high,
		// centred at -15.5.
		vector4.w = uiHeight - 395;
		vector4.y = -vector4.w / 2;
		mAuditPanel.baseClipRegion = vector4;
	} 
	
	void Update()
	{
		if(mInvalidData)
		{
			mInvalidData = false;
			CommitData();
		}
	}
	
	public object Data
	{
		set
		{
			mData = value;
			mInvalidData = true;
		}
	}
	
	private void CommitData()
	{
		if(mData != null)
		{
			// mFlag 1 comes from ShowTabFlag(1). The badge on the audit tab is added on this
			// commit and the request is cleared.
			if(mFlag == 1)
			{
				SetTabFlag(true, 0);
				mFlag = 0;
			}
			
			//公会成员设置Tab按认证显示
			if(GlobalModel.GetUser().family_place != 3)
			{
				mTabAudit.gameObject.SetActive(true);
				mTabInvite.gameObject.SetActive(true);
			}
			else
			{
				mTabAudit.gameObject.SetActive(false);
				mTabInvite.gameObject.SetActive(false);
			}
			
			// From here on, toggle changes request data from the model.
			mTabValue = 1;
			// mData must be a boxed int, and values other than 1 to 3 select no tab.
			switch((int)mData)
			{
				case 1:
					// When the tab is already on, setting it true raises no change event, so the
					// data is requested here directly.
					if(mTabMember.value)
					{
						mModel.OnOpenFamilyMember();
					}
					mTabMember.value = true;
					break;
				case 2:
					if(mTabAudit.value)
					{
						mModel.OnGetApplyList();
					}
					mTabAudit.value = true;
					break;
				case 3:
					if(mTabInvite.value)
					{
						mInviteCanvas.gameObject.SetActive(true);
					}
					mTabInvite.value = true;
					break;
			}
		}
	}
	
	private void OnClose()
	{
		AudioManager.PlayButtonSound();
		if(mCloseHandler != null)
		{
			mCloseHandler(mData);
		}
		
		// Reset so that toggle changes while the window reopens do nothing until CommitData runs
		// again.
		mTabValue = 0;
		gameObject.SetActive(false);
	}
	
	public EventHandler CloseHandler
	{
		set
		{
			mCloseHandler = value;
		}
	}
	
	private void OnTabChange()
    {
		// Runs for both the toggle turned off and the one turned on. Each call hides everything
		// and then acts on whichever toggle is now on.
		CloseAllCanvas();
		if(mTabValue != 0)
		{
			if(mTabMember.value)
	        {
	            mModel.OnOpenFamilyMember();
	        }
			else if(mTabAudit.value)
			{
				mModel.OnGetApplyList();
			}
			else if(mTabInvite.value)
			{
				mInviteCanvas.gameObject.SetActive(true);
			}
		}
    }
	
	private void OnShowMemberCanvas(object data)
	{
		mMemberCanvas.gameObject.SetActive(true);
		// The list renders FamilyMemberItemRenderer items for this collection.
		mMemberListContent.DataProvider = data as ListCollection;
	}
	
	private void OnShowAuditCanvas(object data)
	{
		mAuditCanvas.gameObject.SetActive(true);
		
		// The button's name records the sort mode, shijian for this default order, and
		// OnClickTimeSort reads it.
		mTimeSortBtn.name = "shijian";
		mSortLabel.text = "按時間排序";
		// Keeps the list as received for OnClickTimeSort, while the list on screen is a sorted
		// copy.
		mAuditList = data as ListCollection;
		
		// A copy sorted by btscore, highest first, so the received order stays intact.
		ListCollection listAudit = new ListCollection((data as ListCollection).ToArray());
		listAudit.Sort(new CombatReverserClass());
		mAuditListContent.DataProvider = listAudit;
	}
	
	private void CloseAllCanvas()
	{
		mMemberCanvas.gameObject.SetActive(false);
		mAuditCanvas.gameObject.SetActive(false);
		mInviteCanvas.gameObject.SetActive(false);
	}
	
	/*********************** 事件管理 ****************************/
	
	private void OnListTriHandler(string type, object data)
	{
		switch(type)
		{
			case "Click_military_affairs":
				// Passed up unchanged to this window's own eventHandler.
				eventHandler.Invoke(type, data);
				break;
			case "Agreed_to_join_family":
				mModel.OnAgreeApply(data as ASObject);
				break;
			case "Refused_to_join_family":
				mModel.OnRefuseApply(data as ASObject);
				break;
		}
	}
	
	private void OnClickTimeSort()
	{
		AudioManager.PlayButtonSound();
		// Flips between the two modes. From shijian it shows the received list reversed; otherwise
		// it shows the btscore-descending copy again. Both modes copy mAuditList, so it must
		// already have been set by OnShowAuditCanvas.
		if(mTimeSortBtn.name == "shijian")
		{
			mTimeSortBtn.name = "zhanli";
			ListCollection listAudit = new ListCollection(mAuditList.ToArray());
			listAudit.Reverse();
			mAuditListContent.DataProvider = listAudit;
			mSortLabel.text = "按戰力排序";
		}
		else
		{
			mTimeSortBtn.name = "shijian";
			ListCollection listAudit = new ListCollection(mAuditList.ToArray());
			listAudit.Sort(new CombatReverserClass());
			mAuditListContent.DataProvider = listAudit;
			mSortLabel.text = "按時間排序";
		}
	}
	
	private void OnClickRefusal()
	{
		AudioManager.PlayButtonSound();
		ASObject asObject = new ASObject();
		// apply_id 0 with is_batch 1 is sent through the same OnRefuseApply call that single
		// refusals use.
		asObject["apply_id"] = 0;
		asObject["is_batch"] = 1;
		mModel.OnRefuseApply(asObject);
	}
	
	private void OnInviteBtn()
	{
		AudioManager.PlayButtonSound();
		// Only null is filtered out, so an empty name is still sent.
		if(mInviteInput.value != null)
		{
			mModel.OnInviteUser(mInviteInput.value);
		}
	}
	
	private void SetTabFlag(bool flag, int num)
	{
		if(mTabAudit != null)
		{
			// The badge is found by its child name, so it is created at most once and can be
			// removed later.
			Transform flagTransform = mTabAudit.transform.Find("NumberFlag");
			
			if(flag)
			{
				if(flagTransform == null)
				{
					GameObject flagPrefab = AssetManager.LoadAtModule("NumberFlag", "City");
					GameObject flagObject = Instantiate(flagPrefab) as GameObject;
					flagObject.name = "NumberFlag";
					flagObject.transform.parent = mTabAudit.transform;
					flagObject.transform.localScale = Vector3.one;
					flagObject.transform.localPosition = new Vector3(60, 20, 0);
					UISprite sprite = flagObject.GetComponent<UISprite>();
					sprite.depth = 20;
					// The count label is filled only for a positive num, and this class always
					// passes 0.
					if(num > 0)
					{
						UILabel label = flagObject.GetComponentInChildren<UILabel>();
						label.text = num.ToString();
						label.gameObject.SetActive(true);
					}
				}
			}
			else
			{
				if(flagTransform != null)
				{
					Destroy(flagTransform.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// 红色标识序列flag
	///0,退出重新选择、1收到换届二级界面的"升级申请"申请，2收到入职控制器二级界面的“加入家族”申请
	/// </summary>
	/// <param name='type'>
	/// Type.
	/// </param>
	public void ShowTabFlag(int type)
	{
		// Type 1 only defers the badge to the next CommitData, and any other type removes it at
		// once.
		if(type == 1)
		{
			mFlag = 1;
		}
		else
		{
			SetTabFlag(false, 0);
		}
	}
	
	/************************ 辅助类 *************************/
	
	//对List集合反向排序
	public class CombatReverserClass : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object x,object y)
		{
			// Compares y to x so that the larger btscore sorts first; both items must be
			// FamilyAuditValue.
			return (y as FamilyAuditValue).btscore.CompareTo((x as FamilyAuditValue).btscore);
		}
	}
}
