/*
 * Client-side model for the family feature: it sends family requests over SocketManager and
 * handles the server's responses and pushes. The constructor binds each response handler to a
 * (module, action) pair, most under module 9, plus pushes 100#111, 100#115 and 20#2. Each On… or
 * Do… method builds an ASObject and pushes it under one of those pairs. Handlers check the action
 * result, turn the payload into value objects, and then either notify observers by an event name
 * or send a follow-up request so the open screen reloads. State that links a request to its later
 * response lives in fields: the paged family list and page counter, own family data, the last
 * purchase reward, the temple level, the open dungeon id, the team lists and the four formation
 * part selections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArmyGroupModel:Model
{
	// 家族頁面顯示用
	public static string activity_type;							// 0/空未知 1擺龍門 2攻城掠地 3砸蛋
	/// <summary>
	/// Static, so every ArmyGroupModel instance shares it. GetDragonListCallback replaces it with a
	/// fresh list on each successful 9#47 response; it stays null until the first one.
	/// </summary>
	public static List<ResourceValue> dragonList = null;
	/// <summary>
	/// Whole 9#47 payload as last parsed by GetDragonListCallback; left null if that conversion
	/// yields null.
	/// </summary>
	public ArmyGroupActivityValue armyGroupActivityValue = null;

	/// <summary>
	/// Replaced with a new object on every successful 9#10 response. The member list handler and
	/// the common-shop handler read or write through it, so 9#10 must have succeeded before those
	/// responses arrive.
	/// </summary>
	protected FamilySelfValue mMyFamilyData;
	/// <summary>
	/// Backing store for the paged family list. CreateFamilyList must create it before the first
	/// 9#1 response, because GetFamilyListCallback adds rows into its listVO.
	/// </summary>
	protected FamilyValue mFamilyVal;
	/// <summary>
	/// Set to 1 when family creation succeeds; nothing else in this class writes it.
	/// </summary>
	public int isKick;
	private SocketManager mSocketManager;
	public bool buildFamily;
	/// <summary>
	/// Dungeon id of the last OnGetFuBenTeamInfo call. Join, fight and every team refresh reuse it,
	/// so it must be set before those requests are sent.
	/// </summary>
	public int openTeamFubenID;

	// UI(ArmyGroupAdd.cs)需要用的到
	public static int ShowType = 0;

	public ArmyGroupModel()
	{
		// All registrations below use the shared SocketManager instance, so handlers fire for
		// responses to requests sent by any code through that instance under the same pair.
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(9, 1, new SocketCallback(GetFamilyListCallback), true);
		mSocketManager.RegisterCallback(9, 2, new SocketCallback(CreateFamilyCallback), true);
		mSocketManager.RegisterCallback(9, 3, new SocketCallback(UpdateFamilyDescCallback), true);
		mSocketManager.RegisterCallback(9, 4, new SocketCallback(ApplyFamilyDescCallback), true);
		mSocketManager.RegisterCallback(9, 5, new SocketCallback(ForceOutFamilyCallback), true);
		mSocketManager.RegisterCallback(9, 6, new SocketCallback(GetOutFamilyCallback), true);
		mSocketManager.RegisterCallback(9, 7, new SocketCallback(AgreeApplyCallback), true);
		mSocketManager.RegisterCallback(9, 8, new SocketCallback(RefuseApplyCallback), true);
		mSocketManager.RegisterCallback(9, 9, new SocketCallback(CancelApplyCallback), true);
		mSocketManager.RegisterCallback(9, 10, new SocketCallback(OpenSelfFamilyCallback), true);
		mSocketManager.RegisterCallback(9, 11, new SocketCallback(UpdateInnerDescCallback), true);
		mSocketManager.RegisterCallback(9, 12, new SocketCallback(OpenFamilyHallCallback), true);
		mSocketManager.RegisterCallback(9, 13, new SocketCallback(FamilyDayDevoteCallback), true);
		mSocketManager.RegisterCallback(9, 14, new SocketCallback(FamilyBuildUplevelCallback), true);
		mSocketManager.RegisterCallback(9, 15, new SocketCallback(FamilyStoreFineCallback), true);
		mSocketManager.RegisterCallback(9, 16, new SocketCallback(BuyFamilyFineCallback), true);
		mSocketManager.RegisterCallback(9, 17, new SocketCallback(FamilyStoreCommonCallback), true);
		mSocketManager.RegisterCallback(9, 18, new SocketCallback(BuyFamilyCommonCallback), true);
		mSocketManager.RegisterCallback(9, 19, new SocketCallback(CallOnTempleCallback), true);
		mSocketManager.RegisterCallback(9, 20, new SocketCallback(OpenFamilyMemberCallback), true);
		mSocketManager.RegisterCallback(9, 21, new SocketCallback(ChangeFamilyPlaceCallback), true);
		mSocketManager.RegisterCallback(9, 22, new SocketCallback(ChangeLeaderCallback), true);
		mSocketManager.RegisterCallback(9, 23, new SocketCallback(GetApplyListCallback), true);
		mSocketManager.RegisterCallback(9, 24, new SocketCallback(InviteUserCallback), true);
		mSocketManager.RegisterCallback(9, 26, new SocketCallback(LookHistoryCallback), true);
		mSocketManager.RegisterCallback(9, 27, new SocketCallback(OpenFuBenCallback), true);
		mSocketManager.RegisterCallback(9, 28, new SocketCallback(GetFuBenTeamInfoCallback), true);
		mSocketManager.RegisterCallback(9, 29, new SocketCallback(MakeTeamCallback), true);
		mSocketManager.RegisterCallback(9, 30, new SocketCallback(TeamJoinCallback), true);
		mSocketManager.RegisterCallback(9, 31, new SocketCallback(TeamKickMemberCallback), true);
		mSocketManager.RegisterCallback(9, 32, new SocketCallback(TeamOutCallback), true);
		mSocketManager.RegisterCallback(9, 33, new SocketCallback(TeamChangePosCallback), true);
		mSocketManager.RegisterCallback(9, 34, new SocketCallback(TeamDeleteCallback), true);
		mSocketManager.RegisterCallback(9, 35, new SocketCallback(TeamFightCallback), true);
		mSocketManager.RegisterCallback(9, 36, new SocketCallback(SearchFamilyCallback), true);
		// Pairs 9#47 onward are sent by OnGetDragonList, OnGetStoreHouse, OnGiveItemPlayer,
		// OnGetGiveData and the Do… formation methods further down.
		mSocketManager.RegisterCallback(9, 47, new SocketCallback(GetDragonListCallback), true);
		// 100#111 and 100#115 are push messages with no request from this class; 20#2 carries team
		// battle data.
		mSocketManager.RegisterCallback(100, 111, new SocketCallback(CopyFightPushCallback), true);
		mSocketManager.RegisterCallback(100, 115, new SocketCallback(CopyTeamPushCallback), true);
		mSocketManager.RegisterCallback(20, 2, new SocketCallback(CopyTeamFightDataCallback), true);
		mSocketManager.RegisterCallback(9, 49, new SocketCallback(GetStoreHouseCallback), true);
		mSocketManager.RegisterCallback(9, 50, new SocketCallback(GiveItemPlayerCallback), true);
		mSocketManager.RegisterCallback(9, 51, new SocketCallback(GetGiveDataCallback), true);
		mSocketManager.RegisterCallback(9, 59, new SocketCallback(GetArmyPatternInitCallback), true);
		mSocketManager.RegisterCallback(9, 60, new SocketCallback(ArmyPatternBuildCallback), true);
	}
	
	/*
	 * 	正常頁面流程：
	 * 1.列表頁 9#1 顯示家族列表 透過此回應可以得到「自己的ID」與「申請狀況」
	 * 2.依申請狀況去顯示2種頁面之一
	 * 	A.若自己尚未加入家族，需要有申請狀況去判斷要顯示為申請探索中or創建
	 * 	B.假如已經加入family_id就會 >0 可透過取得mMyFamilyData家族資訊
	 */

	// B.自己的家族資訊
	public FamilySelfValue MyFamilyData
	{
		// Returns the same instance the 9#10 handler built, so writes through this property
		// (dball, dragon, pcon) change the stored data.
		get{ return mMyFamilyData; }
	}
	
	/// <summary>
	/// Sort order for family list rows: higher have_apply first, then higher level, then earlier
	/// creator_time. For example, x with have_apply 1 and y with 0 gives -1, so x is placed before
	/// y whatever their levels are.
	/// </summary>
	public class MyReverserClass : IComparer 
	{ 
		int IComparer.Compare(object x, object y)
		{
			int ret = 0;
			
			// y is compared against x, which gives descending order on have_apply.
			if((y as FamilyListValue).have_apply > (x as FamilyListValue).have_apply) 
    		{ 
        		ret = 1; 
    		}
			else if((y as FamilyListValue).have_apply < (x as FamilyListValue).have_apply ) 
    		{ 
        		ret = -1; 
    		}
			
			if(ret == 0)
			{
				// Operands are again reversed (y against x), so a higher level sorts first.
				ret = ((y as FamilyListValue).level).CompareTo((x as FamilyListValue).level);
			}
			
			if(ret == 0)
			{
				// Here x is compared against y, so the older creation time sorts first.
				ret = ((x as FamilyListValue).creator_time).CompareTo((y as FamilyListValue).creator_time);
			}
			
			return ret;
		}
	}

	// 自己排最前，其餘依貢獻值由高到低
	public class MyMemberReverserClass : IComparer
	{
		/// <summary>
		/// The current user's row is moved ahead of every other row; the remaining rows sort by
		/// contribute, highest first. For example, contribute 300 vs 120 places the 300 row first.
		/// </summary>
		int IComparer.Compare(object x, object y)
		{
			// GlobalModel.GetUser() is called on each comparison, so the user object must exist
			// while sorting.
			if((y as FamilyMemberInfoValue).user_id == GlobalModel.GetUser().id)
			{
				return 1;
			}
			if((x as FamilyMemberInfoValue).user_id == GlobalModel.GetUser().id)
			{
				return -1;
			}
			return ((y as FamilyMemberInfoValue).contribute).CompareTo((x as FamilyMemberInfoValue).contribute);
		}
	}
	
	/// <summary>
	/// Linear search of the list last loaded by GetFamilyListCallback; it returns null when no row
	/// matches. mFamilyVal must have been created by CreateFamilyList first. The appended marker
	/// row has family_id 999999, so that id matches it.
	/// </summary>
	public FamilyListValue GetFamilyListByTID(int familyid)
	{
		for(int i=0; i<mFamilyVal.listVO.Count; i++)
		{
			FamilyListValue temp = mFamilyVal.listVO[i] as FamilyListValue; 
			if(temp.family_id == familyid)
			{
				return temp;
			}
		}	
		
		return null;
	}

	// ===================================================================================================================
	// 1.家族列表
	public int page = 1;

	/// <summary>
	/// Handles a page of 9#1. A page of 1 rebuilds the list from empty; later pages are merged into
	/// the rows already held, and the whole list is re-sorted and re-numbered. An empty later page
	/// ends paging: page is stepped back so the next request retries the same number.
	/// </summary>
	private void GetFamilyListCallback(ASObject args, ASObject request)
	{
		// Parsed before the check so the failure branch can read status and msg.
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);
				
		if(ActionResult.Check(args["actionResult"], false) == true)
		{
			// The listVO array is required; an absent key or a different type throws here.
			object[] updateList = (object[])args["listVO"];
			
			// page is taken as the number just requested. OnGetFamilyList sends the number it is
			// given without changing page, so a caller loading more must raise page itself before
			// the request.
			if(mFamilyVal != null && updateList.Length == 0 && page > 1)
			{
				// The "no more families" label shows only when rows are already on screen, so an
				// empty first result stays silent.
				if(mFamilyVal.listVO.Count != 0)
					LabelAlert.Show("沒有更多家族",null);
				page--;
				return ;
			}
			// mFamilyVal is used without a null check from here on, so CreateFamilyList must have
			// run first.
			if(page == 1)
			{
				mFamilyVal.listVO.Clear();
			}
						
			// When the earlier load left 10 or more real rows, it appended the marker row at the
			// end, which makes the count above 10. That marker is dropped before the new rows are
			// merged, so it does not take part in the sort or get an index.
			if(mFamilyVal != null && mFamilyVal.listVO != null && mFamilyVal.listVO.Count > 10)
			{
				// 去掉最後一筆花瓣
				mFamilyVal.listVO.RemoveAt(mFamilyVal.listVO.Count-1);
			}
			
			// 設定是否有申請過等資訊奇偶狀態
			for(int i=0; i<updateList.Length; i++)
			{
				// Each raw entry is converted on its own and appended, so duplicates across pages
				// are kept as separate rows.
				FamilyListValue temp = ObjectHelper.Get<FamilyListValue>(updateList[i]);
				mFamilyVal.listVO.Add(temp);
			}
			
			// 排序家族，先依照有申請過擺前，在依照等級排、在依照家族創立時間		
			mFamilyVal.listVO.Sort(new ArmyGroupModel.MyReverserClass());

			// Numbers the rows only after sorting, so index reflects display order.
			SetFamilyListIndex(mFamilyVal);
			
			// 如果沒超過10項代表家族都只有10%所以不顯示最後一項花瓣 若>=10就增加尾端項目
			if(mFamilyVal.listVO.Count >= 10)
			{
				// Marker row with no real family behind it. have_apply -1 keeps it apart from real
				// rows.
				FamilyListValue temp = new FamilyListValue();
				temp.family_id = 999999;																		// 若為9999999不顯示Banner只顯示時間用			
				temp.have_apply = -1;
				mFamilyVal.listVO.Add(temp);
			}
		
			//消費人數 [{皇虛花}{皇虛會}{皇虛莊}]
			object[] spend_list = (object[])args["spend_list"];
			BuildSpendValue[] spend_listARR = new BuildSpendValue[spend_list.Length];
			for(int i =0; i<spend_list.Length; i++)
			{
				BuildSpendValue temp = ObjectHelper.Get<BuildSpendValue>(spend_list[i]);
				spend_listARR[i] = temp;
			}
			// 家族列表外層
			mFamilyVal.spend_list = spend_listARR;
			mFamilyVal.ctime = (int)args["ctime"];
			mFamilyVal.can_create = (int)args["can_create"];
			// Observers receive the same FamilyValue object on every page, not a copy.
			NotifyAnObserver("Get_family_list_succ", mFamilyVal);
		}
		else
		{
			// The label appears only for status 0; other failure statuses show nothing, and both
			// leave the list screen for the Main module.
			if(action.status == 0)
			{
				LabelAlert.Show(action.msg,null);
			}

			ModuleManager.Show("Main");
		}
	}

	// 0刷出來時 近來家族列表時去刷新page資訊
	public void CreateFamilyList()
	{
		mFamilyVal = new FamilyValue();
		page = 1;
		mFamilyVal.listVO = new ListCollection();
	}
	
	/// <summary>
	/// Writes a 1-based position into each row, for example three rows get indexes 1, 2 and 3. A
	/// null value or list is skipped quietly.
	/// </summary>
	private void SetFamilyListIndex(FamilyValue data)
	{
		if(data == null || data.listVO == null)
			return ;
		
		for(int i=0; i<data.listVO.Count; i++)
		{
			FamilyListValue temp = data.listVO[i] as FamilyListValue;
			temp.index = i+1;
		}
	}

	/// <summary>
	/// Sends 9#1 with page_id; the response arrives in GetFamilyListCallback.
	/// </summary>
	public void OnGetFamilyList(int pid)
	{
		ASObject args = new ASObject();
		args["page_id"] = pid;
		mSocketManager.PushMessage(9, 1, args);
	}
	// 2.申請家族列表
	public void GetFamilyList()
	{
		// 往上滑會得到家族列表，如何滑就page+
		page = 1;
		OnGetFamilyList(page);
	}
	
	// ===================================================================================================================
	// 9#2.申請創建家族
	private void CreateFamilyCallback(ASObject args, ASObject request)
	{
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);
		
		if(ActionResult.Check(args["actionResult"], false) == true)
		{
			isKick = 1;			// 1:創建家族，給 ArmyGroupFather做使用
			Alert.Show("創建成功",string.Empty,(uint)Alert.BUTTON_FLAG.YES,null,null);
			// Per the place codes listed with 9#4, 1 is the family leader; the creator is given
			// that place locally without waiting for a server value.
			GlobalModel.GetUser().family_place = 1;
			OnOpenSelfFamily();
		}
		else
		{
			if(action.status == 0)
			{
				LabelAlert.Show(action.msg,null);
			}
		}
	}

	// 創建要送後端位置
	public void OnCreateFamily(ASObject args)
	{
		// args is sent unchanged; the caller builds the creation fields.
		mSocketManager.PushMessage(9, 2, args);
	}
	
	// ===================================================================================================================
	// 9#3.修改家族宣言
	private void UpdateFamilyDescCallback(ASObject args, ASObject request)
	{
		// This and several later handlers read status and msg from the top level of the response,
		// not from an actionResult entry; the choice has to match the shape the server sends for
		// that action.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		if(ActionResult.Check(args, false) == true)
		{
			LabelAlert.Show("家族宣言修改成功！",null);
			// Reloads own family data so the changed declaration is shown.
			OnOpenSelfFamily();
		}
		else
		{
			if(action.status == 0)
			{
				LabelAlert.Show(action.msg,null);
			}
		}
	}

	// 宣言放字串
	public void OnUpdateFamilyDesc(string desc)
	{
		ASObject args = new ASObject();
		args["desc"] = desc;
		mSocketManager.PushMessage(9, 3, args);
	}
	
	// ===================================================================================================================
	// 9#4.申請加入家族
	// {"family_id":[家族ID],"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"state":[0/1]修改宣言失敗|成功],"family_place":[0/1/2/3]这个字段只有在state为1的时候会返回，family_place的等级表示表示，1是族长，2是副族长，3是家族成员],”decree”:[修改后的宣言]}
	private void ApplyFamilyDescCallback(ASObject args, ASObject request)
	{
		// On success the family list is rebuilt from page 1 so the row's apply state is redrawn.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			Alert.Show(action.msg,string.Empty,(uint)Alert.BUTTON_FLAG.YES,null,null);
			// CreateFamilyList resets page to 1, so the next line requests page 1 rather than the
			// page being viewed.
			CreateFamilyList();
			OnGetFamilyList(page);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}

	public void OnApplyFamily(int familyId)
	{
		ASObject args = new ASObject();
		args["family_id"] = familyId;
		// Records the family id of the latest apply or cancel request.
		mRecordFamilyID = familyId;
		mSocketManager.PushMessage(9, 4, args);
	}
	
	// ===================================================================================================================
	// 9#5.踢出家族
	// family/forceOutFamily|memberId:[家族成员ID],|actionResult:{"status":[0/1]失败/成功],"msg":[訊息提示语]},"state":[0/1],}把服務器中memberId对应的家族成员踢出家族，family/forceOutFamily
	private void ForceOutFamilyCallback(ASObject args, ASObject request)
	{
		// Success reloads the member list through 9#20 so the removed member disappears.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			OnOpenFamilyMember();
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}

	public void OnForceOutFamily(int memberId)
	{
		ASObject args = new ASObject();
		args["member_id"] = memberId;
		mSocketManager.PushMessage(9, 5, args);
	}

	// ===================================================================================================================
	// 9#6.主动退出家族
	// family/getOutFamily|actionResult:{"status":[0/1]失败/成功],"msg":[訊息提示语]},"state":[0/1],}主动退出家族，coefficient家族成员不能退出家族，family/getOutFamily
	private void GetOutFamilyCallback(ASObject args, ASObject request)
	{
		// Success clears the user's family id and place locally; no observer is notified here.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			GlobalModel.GetUser().family_place = 0;
			GlobalModel.GetUser().family_id = 0;
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}

	public void OnGetOutFamily()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 6, args);
	}

	// ===================================================================================================================
	// 9#7.同意申请	
	// {"nickname":[申请Name],"actionResult":{"status":[0/1/2],"msg":[訊息提示语]},"userid":[userid],}
	// 0/1正常提示，2成员达到上限，Name是申请者昵称userid是需要的申请者ID family/agreeApply_

	private void AgreeApplyCallback(ASObject args, ASObject request)
	{
		// Success shows the server message and reloads pending applications through 9#23, which
		// also updates the Member navigation flag.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			LabelAlert.Show(action.msg,null);
			OnGetApplyList();
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnAgreeApply(ASObject args)
	{
		// args is sent as given; the caller supplies the applicant fields.
		mSocketManager.PushMessage(9, 7, args);
	}
	
	// ===================================================================================================================
	// 9#8.拒絕申请	
	// {"nickname":[申请Name],"actionResult":{"status":[0/1],"msg":[訊息提示语]},"userid":[userID],}family/refuseApply_
	private void RefuseApplyCallback(ASObject args, ASObject request)
	{
		// Same flow as agreeing, but the server message is shown in an Alert dialog instead of a
		// label.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			Alert.Show(action.msg,string.Empty,(uint)Alert.BUTTON_FLAG.YES,null,null);
			OnGetApplyList();
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnRefuseApply(ASObject args)
	{
		mSocketManager.PushMessage(9, 8, args);
	}
	
	// ===================================================================================================================
	// 9#9.取消申请	
	// family/cancelApply{"family_id":[家族ID],"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]}}
	private void CancelApplyCallback(ASObject args, ASObject request)
	{
		// Same success flow as applying: the family list is rebuilt from page 1.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			Alert.Show(action.msg,string.Empty,(uint)Alert.BUTTON_FLAG.YES,null,null);
			CreateFamilyList();
			OnGetFamilyList(page);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}

	public void OnCancelApply(int familyId)
	{
		ASObject args = new ASObject();
		args["family_id"] = familyId;
		mRecordFamilyID = familyId;
		mSocketManager.PushMessage(9, 9, args);
	}

	// ===================================================================================================================
	// 9#10.查看个人所属家族	
	// family/openSelfFamily{"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"familyInfo":{……},
	// "teachInfo":[{"id":[玩家ID],"level":[等级],"nickname":[玩家昵称],"contribute",[当前的贡献值],"history":[历史总贡献值],"stime":[升级时间],”use”:[1/2]1为初始值，2为学习过的})
	// ],"temple":[0是未拜访过家族神社，1是拜访过家族神社]}
	private void OpenSelfFamilyCallback(ASObject args, ASObject request)
	{
		// Builds a new FamilySelfValue from the response; pcon, temple, familyInfo and teachInfo
		// are required, while dball and dragon are read only when present.
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);
	
		if(ActionResult.Check(args["actionResult"], false) == true)
		{
			mMyFamilyData = new FamilySelfValue();
		    //家族：fprestige 家族聲望
			//個人：prestige  個人聲望
			mMyFamilyData.pcon = (int)args["pcon"];
			mMyFamilyData.temple = (int)args["temple"];
			mMyFamilyData.familyInfo = ObjectHelper.Get<FamilyInfoValue>(args["familyInfo"]);
			mMyFamilyData.teachInfo = new List<FamilyTeachInfoValue>();
			// When a key is missing, the new object keeps its default for that field rather than
			// the earlier response's value.
			if(args.ContainsKey("dball"))
			{
				MyFamilyData.dball = (int)args["dball"];
			}
			if(args.ContainsKey("dragon"))
			{
				MyFamilyData.dragon = (int)args["dragon"];
			}
			// teachInfo entries are converted one by one in server order.
			object[] arry = (object[])args["teachInfo"];
			for(int i=0; i<arry.Length; i++)
			{
				mMyFamilyData.teachInfo.Add(ObjectHelper.Get<FamilyTeachInfoValue>(arry[i]));
			}

			// Observers get null and read the data through MyFamilyData.
			NotifyAnObserver("Open_family_main",null);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}

	public void OnOpenSelfFamily()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 10, args);
	}
	
	// ===================================================================================================================
	// 9#11.更新內部宣言	
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"inner":[内部通告]}/family/updateInnerDesc
	private void UpdateInnerDescCallback(ASObject args, ASObject request)
	{
		// The updated notice is not stored here; observers get only a success event.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			NotifyAnObserver("Update_inner_desc_succ",null);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}

	// 內部宣言放字串
	public void OnUpdateInnerDesc(string inner_desc)
	{
		ASObject args = new ASObject();
		args["inner_desc"] = inner_desc;
		mSocketManager.PushMessage(9, 11, args);
	}
	
	// ===================================================================================================================
	// 9#12.打开家族祭堂	
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"buildInfo":[{"tid":[家族building中tid，按照顺序排列1.家族管理中心 2.家族名堂 3.家族佛堂 4.家族仓库 5.家族神社（祭拜）"level":[等级]},...],"status":[0/1]，1表示该记录已过期],”historyInfo”:[显示记录{"result":[0/1]成功与否，1为成功，0表示失败],”creator”:[操作玩家的昵称],”country”:[成功建设是须要（根据tid判断）信玄、谦信、秀吉对应0、1、2]}..],}
	private void OpenFamilyHallCallback(ASObject args, ASObject request)
	{
		// buildInfo entries are converted to BuildInfoValue, while historyInfo is passed on as the
		// raw object array.
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);
		
		if(ActionResult.Check(args["actionResult"], false) == true)
		{
			FamilyHallValue value = new FamilyHallValue();
			value.buildInfo = new List<BuildInfoValue>();
			object[] arry = (object[])args["buildInfo"];
			for(int i=0; i<arry.Length; i++)
			{
				value.buildInfo.Add(ObjectHelper.Get<BuildInfoValue>(arry[i]));
			}
			value.status = (int)args["status"];
			value.historyInfo = (object[])args["historyInfo"];
			NotifyAnObserver("Open_family_hall",value);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}

	public void OnOpenFamilyHall()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 12, args);
	}
	
	// ===================================================================================================================
	// 9#13.家族供奉	
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]}}

	// 祭堂加Banner
	private int mHallFlag = 0;
	/// <summary>
	/// Set to 1 when an offering succeeds; within this file nothing sets it back, so code that
	/// reads it has to reset it.
	/// </summary>
	public int HallFlag
	{
		get{return mHallFlag;}
		set{mHallFlag = value;}
	}

	/// <summary>
	/// Success sends two refresh requests, 9#10 for own family data and 9#12 for the hall, and each
	/// answer arrives on its own handler.
	/// </summary>
	private void FamilyDayDevoteCallback(ASObject args, ASObject request)
	{
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			LabelAlert.Show(action.msg,null);
			mHallFlag = 1;	// 供奉成功
			OnOpenSelfFamily();
			OnOpenFamilyHall();
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	// 供奉
	public void OnFamilyDayDevote(int con_id)
	{
		ASObject args = new ASObject();
		args["con_id"] = con_id;
		mSocketManager.PushMessage(9, 13, args);
	}
	
	// ===================================================================================================================
	// 9#14.家族Building升級
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]}}/family/BuildUplevel{"tid":[对应building中tid
	private void FamilyBuildUplevelCallback(ASObject args, ASObject request)
	{
		// Success reloads own family data; the building id comes from the request object, not the
		// response.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			LabelAlert.Show(action.msg,null);
			// 於族長模式下，成功
			OnOpenSelfFamily();

			// 将建造的building如果是花虚苑，將相對面板的Godness_office.unity(探索VC指揮部/家族管理中心)改掉回去即可
			int tid = (int)request["tid"];
			// For building tid 200001 only, buildFamily is set and a Pattern flag with state 1 is
			// published to observers through UpdateFlag.
			if(tid == 200001)
			{
				buildFamily = true;
				ArmyNavigationUpdateFlagValue uf = new ArmyNavigationUpdateFlagValue();
				uf.type = "Pattern";
				uf.state = 1;
				UpdateFlag(uf);
			}
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	// 家族建造升級
	public void OnFamilyBuildUplevel(int tid)
	{
		ASObject args = new ASObject();
		args["tid"] = tid;
		mSocketManager.PushMessage(9, 14, args);
	}
	
	// ===================================================================================================================
	// 9#15.家族商店Fine	
	// "city":[信玄、谦信、秀吉公司对应0、1、2]，”entity_id”:[true 区分實體商品]}
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"shopListVO":[{"id":[物品ID]"tid":[tid]"item_type":[item/iteam_freagment],"reward":[消费该奖励要求的公司ID或武将ID],"color":[品质],"item_num":[道具数量],"pcon":[消耗“家名”，可转换为物品],"reward":[所需公司ID]，“entity_id”:[true 區分實體商品],”limit_count”:[1>= 0<無限 購買限制],”buy_count”:[該物品已經購買次數],...}{……}],"ctime":[刷新时间],"devote":玩家貢獻值}
	private void FamilyStoreFineCallback(ASObject args, ASObject request)
	{
		// Parses the fine shop: devote, ctime and shopListVO are required, and items become
		// FamilyShopListValue.
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);
		
		if(ActionResult.Check(args["actionResult"], false) == true)
		{
			FamilyShopValue value = new FamilyShopValue();
			value.devote = (int)args["devote"];
			value.ctime = (int)args["ctime"];
			object[] arry = (object[])args["shopListVO"];
			value.shopListVO = new ListCollection();
			for(int i=0; i<arry.Length; i++)
			{
				value.shopListVO.Add(ObjectHelper.Get<FamilyShopListValue>(arry[i]));
			}
			NotifyAnObserver("Open_store_fine_succ",value);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnFamilyStoreFine()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 15, args);
	}
	
	// ===================================================================================================================
	// 9#16.购买家族商品Fine	
	// {“item_id”：[商品ID],”num”:[购买数量]}
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]}}
	protected object mBuyShopItem = null;
	/// <summary>
	/// Success re-requests the shop list and shows the reward saved when the purchase was sent.
	/// </summary>
	private void BuyFamilyFineCallback(ASObject args, ASObject request)
	{
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			// 更新商店
			OnFamilyStoreFine();
			ArrayList ret = new ArrayList();
			ret.Add(mBuyShopItem);
			RewardPopup.Show(ret,null,string.Empty);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	// 購買
	public void OnBuyFamilyFine(ASObject data)
	{
		// Only item_id and num go to the server; reward is kept locally for the popup.
		ASObject args = new ASObject();
		args["item_id"] = data["item_id"];
		args["num"] = data["num"];
		// mBuyShopItem is shared by both shops, so it holds the reward of the most recent purchase
		// request from either one.
		mBuyShopItem = data["reward"];
		mSocketManager.PushMessage(9, 16, args);
	}
	
	// ===================================================================================================================
	// 9#17.取得商店物品列表Common
	// 九版後 只有黑龍祭interface使用
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"shopListVO":[{"id":[物品ID]"tid":[tid]"item_type":[item/iteam_freagment],"reward":[消费该奖励要求的公司ID或武将ID],"color":[品质],"item_num":[道具数量],"pcon":[消耗“家名”，可转换为物品],"reward":[所需公司ID],”limit_count”:[1>= 0<無限 購買限制],”buy_count”:[該物品已經購買次數]{……}],"ctime":[刷新时间
	//"devote":<個人聲望>玩家貢獻值
	
	private void FamilyStoreCommonCallback(ASObject args, ASObject request)
	{
		// Same shape as the fine shop, but items become FamilyShopListCommonValue and devote is
		// also copied into own family data.
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);
		
		if(ActionResult.Check(args["actionResult"], false) == true)
		{
			FamilyShopValue value = new FamilyShopValue();
			value.devote = (int)args["devote"];
			value.ctime = (int)args["ctime"];
			object[] arry = (object[])args["shopListVO"];
			value.shopListVO = new ListCollection();
			for(int i=0; i<arry.Length; i++)
			{
				value.shopListVO.Add(ObjectHelper.Get<FamilyShopListCommonValue>(arry[i]));
			}
			// Writes through MyFamilyData, so 9#10 must have succeeded earlier or there is no
			// object to write into.
			MyFamilyData.pcon = value.devote;
			NotifyAnObserver("Open_store_common_succ",value);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnFamilyStoreCommon()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 17, args);
	}
	
	// ===================================================================================================================
	// 9#18.家族商店购买Common
	// 九版後 只有黑龍祭interface使用
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"hero_id":[购买的武将原ID]}/family/commonBuy
	private void BuyFamilyCommonCallback(ASObject args, ASObject request)
	{
		// Success reloads the common shop and shows the saved reward; this uses the
		// single-argument RewardPopup.Show overload.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			OnFamilyStoreCommon();
			ArrayList ret = new ArrayList();
			ret.Add(mBuyShopItem);
			RewardPopup.Show(ret);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	// 購買
	public void OnBuyFamilyCommon(ASObject data)
	{
		ASObject args = new ASObject();
		args["item_id"] = data["item_id"];
		args["num"] = data["num"];
		// nlevel is sent in addition to item_id and num for common purchases.
		args["nlevel"] = data["nlevel"];
		mBuyShopItem = data["reward"];
		mSocketManager.PushMessage(9, 18, args);
	}

	// ===================================================================================================================
	// 9#19.拜访家族神社	
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"bplistVO":[{"item_id":[物品ID]"item_type":[item/iteam_freagment],"item_num":[道具数量]},{……}]}/family/callOnTemple
	protected int mTempleLV = 0;
	/// <summary>
	/// Success builds the reward list from local XML, not from the response: the XmlBpTemple row
	/// for the level sent with the request is looked up and its reward string parsed.
	/// </summary>
	private void CallOnTempleCallback(ASObject args, ASObject request)
	{
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			// Sets the first ext_icon entry of the current user to 1.
			GlobalModel.GetUser().ext_icon[0] = 1;
			// mTempleLV holds the level of the most recent OnCallOnTemple call, so it matches this
			// response only when requests don't overlap.
			XmlBpTemple temple = XmlModel.Get<XmlBpTemple>(mTempleLV);
			//temple_reward	碑铭奖励 每组规则为type,id,num 第二组奖励的数据格式为type,id,num|type,id,num
			string reward_string = temple.temple_reward;// 1,1,1|1,1,1|1,1,1;
			// Groups are split on '|' and each group on ','. Each group needs at least three
			// integer parts (type, id, num), or parsing throws. For example "1,5,2|9,3,100" gives
			// two rewards: item id 5 × 2, and resource id 3 × 100.
			string[] reward = reward_string.Split('|');
			ArrayList ret = new ArrayList();
			for(int i=0; i< reward.Length; i++)
			{
				string[] data = reward[i].Split(',');
				ResourceValue resource = new ResourceValue();
				resource.bid = int.Parse(data[0]);
				resource.id = int.Parse(data[1]);
				resource.num = int.Parse(data[2]);
				
				// bid 1 to 12 maps to a ctype string; any other value leaves ctype unset, and the
				// reward is still added.
				if(resource.bid == 1)
				{
					resource.ctype = "item";
				}
				else if(resource.bid == 2)
				{
					resource.ctype = "item_freagment";
				}
				else if(resource.bid == 3)
				{
					resource.ctype = "treasure";
				}
				else if(resource.bid == 4)
				{
					resource.ctype = "treasure_freagment";
				}
				else if(resource.bid == 5)
				{
					resource.ctype = "dress";
				}
				else if(resource.bid == 6)
				{
					resource.ctype = "item_consume";
				}
				else if(resource.bid == 7)
				{
					resource.ctype = "hero";
				}
				else if(resource.bid == 8)
				{
					resource.ctype = "hero_fragment";
				}
				else if(resource.bid == 9)
				{
					resource.ctype = "resource";
				}
				//星之貢物
				else if (resource.bid == 10)
				{
					resource.ctype = "star_gift";
				}
				else if (resource.bid == 11)
				{
					resource.ctype = "box";
				}
				else if (resource.bid == 12)
				{
					resource.ctype = "genuine_energy";
				}
				// The value form from ToValue, not the ResourceValue itself, is what the popup
				// list holds.
				ret.Add(resource.ToValue());
			}
			
			RewardPopup.Show(ret,null,string.Empty);
			NotifyAnObserver("Temple_succ",null);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}

	// 呼叫拜象,nlevel拜象的光輝(XML:bpTemple) bpTemple_level等級
	public void OnCallOnTemple(int nlevel)
	{
		ASObject args = new ASObject();
		args["nlevel"] = nlevel;
		mTempleLV = nlevel;
		mSocketManager.PushMessage(9, 19, args);
	}

	// ===================================================================================================================
	// 9#20.查看家族成员	
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"memberInfo":[{"upDown":[是否可以升降级0/1/2 0后两者不可用，1升级，2降级],"contribute":[当前的贡献值],"contribute_week":[当周的总贡献值],"place":[族内职位1/2/3],"sexual":[1男2女0德川],"hlevel":[综合官职],”contribution_score”:[玩家贡獻值],”total_rank”:[玩家聲望排名],”stat”:[0/1家族是否可以轉讓1可,0禁止]},{……}]}/family/openFamilyMember
	private void OpenFamilyMemberCallback(ASObject args, ASObject request)
	{
		// Converts each member, copies the family's huid onto it, then sorts with the current user
		// first and by contribute after that.
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);
		
		if(ActionResult.Check(args["actionResult"], false) == true)
		{
			object[] arry = (object[])args["memberInfo"];
			ListCollection value = new ListCollection();
			for(int i=0; i<arry.Length; i++)
			{
				FamilyMemberInfoValue tempV = ObjectHelper.Get<FamilyMemberInfoValue>(arry[i]);
				// Reads own family data, so 9#10 must have succeeded before this response is
				// handled.
				tempV.huid = mMyFamilyData.familyInfo.huid;
				value.Add(tempV);
			}
		
			value.Sort(new MyMemberReverserClass());
			
			NotifyAnObserver("Open_family_member_succ",value);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}

	public void OnOpenFamilyMember()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 20, args);
	}
	
	// ===================================================================================================================
	// 8 Request 【傳送給後端】	
	// 9#21.成员升降级	
	// "place":[1/2/3目标位置],”member_id”:[成员ID]}
	// Response
	// "state":[0/1]成功|失败],"msg":[错误原因],“actionResult”:{“status”:[0/1]success|failed,”msg”:[错误提示]}}
	private void ChangeFamilyPlaceCallback(ASObject args, ASObject request)
	{
		// Success shows the message in a dialog and reloads members so the new place is shown.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			Alert.Show(action.msg,string.Empty,(uint)Alert.BUTTON_FLAG.YES,null,null);
			OnOpenFamilyMember();
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	// 升降級 place1,2,3 member_id成員ID
	public void OnChangeFamilyPlace(ASObject args)
	{
		// args must carry the target place and member_id as built by the caller.
		mSocketManager.PushMessage(9, 21, args);
	}
	
	// ===================================================================================================================
	// 9#22.家族成员禅让	
	// "place_id":[成员ID]}
	// “state”:[0/1成功/失败],”msg”:[错误原因],“actionResult”:{“status”:[0/1]success|failed,”msg”:[错误提示]}}
	private void ChangeLeaderCallback(ASObject args, ASObject request)
	{
		// After handing over leadership the user is set to place 3 locally, members are reloaded,
		// and Change_leader_succ is sent right away without waiting for that reload.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			LabelAlert.Show("轉讓成功",null);
			GlobalModel.GetUser().family_place = 3;
			OnOpenFamilyMember();
			NotifyAnObserver("Change_leader_succ",null);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnChangeLeader(int member_id)
	{
		ASObject args = new ASObject();
		args["member_id"] = member_id;
		mSocketManager.PushMessage(9, 22, args);
	}

	// ===================================================================================================================
	// 9#23.查看申請列表	
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"listInfo":[{"level":[等级],"userid":[userID],"stime":[申请时间],"nickname":[昵称],"name":[君主称呼],"mail":[邮箱]"sexual":[性别]"place":[用户职位]"city":[家族类型：信玄、谦信、秀吉],"group":[综合战力],"family_name":[申请的家族名]},{……}],"family_id":[家族ID]}/family/openFamilyAudit
	private void GetApplyListCallback(ASObject args, ASObject request)
	{
		// Converts pending applications and sets the Member navigation flag to state 1 if any
		// exist, 0 otherwise, before observers get the list.
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);

		if(ActionResult.Check(args["actionResult"], false) == true)
		{
			object[] arry = (object[])args["listInfo"];
			ListCollection value = new ListCollection();
			for(int i=0; i<arry.Length; i++)
			{
				FamilyAuditValue tempV = ObjectHelper.Get<FamilyAuditValue>(arry[i]);
				value.Add(tempV);
			}

			ArmyNavigationUpdateFlagValue uf = new ArmyNavigationUpdateFlagValue();
			// Both branches set the same type; only state depends on whether the list is empty.
			if(value.Count > 0)
			{
				uf.type = "Member";
				uf.state = 1;
			}
			else
			{
				uf.type = "Member";
				uf.state = 0;
			}
			UpdateFlag(uf);
			NotifyAnObserver("Open_family_audit_succ",value);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnGetApplyList()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 23, args);
	}

	// ===================================================================================================================
	// 9#24.黑龍祭呼叫玩家	
	// {"nickname":[目标昵称]}
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"msg":[错误提示],"state":[0/1]失败/成功]}
	private void InviteUserCallback(ASObject args, ASObject request)
	{
		// The server message is shown on success, and on failure only for status 0.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			LabelAlert.Show(action.msg,null);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnInviteUser(string nickname)
	{
		ASObject args = new ASObject();
		args["nickname"] = nickname;
		mSocketManager.PushMessage(9, 24, args);
	}
	
	// ===================================================================================================================
	// 9#25.邀请加入家族（页面中将对应的btn的id参数发过来）
	private void AssetFamilyInviteCallback(ASObject args, ASObject request)
	{
		// Shows the server message on success, and on failure only when status is 0.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			LabelAlert.Show(action.msg,null);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	// 9#25.邀请加入家族（页面中将对应的btn的id参数发过来）

	// family_id:{“part_id”:[职业公司],”sexual”:[性别],“own”:[仅我的战力0/1]}
	// {“ID”:[用户ID],”nickname”:[昵称],”group”:[战力],”part_id”:[职业公司],”sexual”:[性别],”own”:[0/1]仅我的战力,”online”:[在线])},...]}
	public void OnAssetFamilyInvite(int family_id)
	{
		// Sends 9#25 with only the family id.
		ASObject args = new ASObject();
		args["family_id"] = family_id;
		mSocketManager.PushMessage(9, 25, args);
	}
	
	// ===================================================================================================================
	// 9#26.查看家族历史纪录
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"state":[0/1]失败/成功],”historyinfo”:[历史记录【授权结果】：2授权成功，1创设建成功，0授权失败，-1申请授权失败，3创家族权限供奉授权成功，4创家族权限建设授权成功，5创家族权限领取奖励授权成功，6创家族权限修改宣言授权成功，11接受邀请成功，10接受邀请失败，-11已经授权加入家族，7族长禅让授权成功，8设置副族长授权成功，9开除族员授权成功，12族长修改宣言，13族长内部通告，14族长接受加入申请，15退出家族，16族长开除族员，17族长禅让，18族长副族长调整,19族长族员级别调整，20族长荣升为家族族长（发送事件方式)[{"date":[时间],result":[0/1成功与否，1为成功，0表示失败],”creator”:[操作玩家的昵称],”cid”:[记录类型，具体类型如上所列],”cid_add”:[对应特定关系的字段，如14为成员昵称，18，19，20为职位等级，其他情形为空]}...]}]}
	private void LookHistoryCallback(ASObject args, ASObject request)
	{
		// Converts each history record to FamilyHistoryInfoValue in server order; the key is the
		// lowercase "historyinfo".
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);

		if(ActionResult.Check(args["actionResult"], false) == true)
		{
			object[] arry = (object[])args["historyinfo"];
			ListCollection value = new ListCollection();
			for(int i=0; i<arry.Length; i++)
			{
				FamilyHistoryInfoValue tempV = ObjectHelper.Get<FamilyHistoryInfoValue>(arry[i]);
				value.Add(tempV);
			}
			NotifyAnObserver("Open_dynamic_succ",value);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnLookHistory()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 26, args);
	}

	// ===================================================================================================================
	// 40#26.進入家族副本
	// {"actionResult":{"status":[0/1/2/3]失败/成功,“msg”:[錯誤原因]},"list_3":[{"id":[副本编码],"condition":[达成条件],"team":[携带副本战队PCC身位ID],["tid":[武将原ID]，"pos_num":[副本ID])]}],"cost":[碑文花费],"entry":[碑文每日领取情况1已领取0未领取]}
	private void OpenFuBenCallback(ASObject args, ASObject request)
	{
		// curproc, suproc, max_fight and max_sup are required integers; dungeon entries come from
		// "listvo".
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);

		if(ActionResult.Check(args["actionResult"], false) == true)
		{
			FamilyFuBenValue value = new FamilyFuBenValue();
			
			value.curproc = (int)args["curproc"];
			value.suproc = (int)args["suproc"];
			value.max_fight = (int)args["max_fight"];
			value.max_sup = (int)args["max_sup"];
			
			object[] arry = (object[])args["listvo"];
			ListCollection list = new ListCollection();
			for(int i=0; i<arry.Length; i++)
			{
				FamilyFubenListValue tempV = ObjectHelper.Get<FamilyFubenListValue>(arry[i]);
				list.Add(tempV);
			}
			value.list = list;
			// Reversed after building, so observers get the entries in the opposite of server
			// order.
			value.list.Reverse();
			
			NotifyAnObserver("Get_fuben_succ",value);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnOpenFuBen()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 27, args);
	}
	
	// ===================================================================================================================
	// 40#27.打开副本队伍信息
	// {"tid":[武将原ID]，"list_3":[{"id":[副本编码],"condition":[达成条件],"team":[携带副本战队PCC身位ID],["tid":[武将原ID]，"pos_num":[副本ID])]}],"big_team":[{“id”:[组队ID],”stime”:[创建时间],”ctime”:[系统时间],”user_id”:[队长ID],”usless”:[剩余人数],”hero_vo”:[所有武将信息和上阵次序],”uname”:[队长名称],"tid":[武将原ID]}...]}
	protected ListCollection mCopyBigTeamList = null;
	/// <summary>
	/// Set by GetFuBenTeamInfoCallback; null until the first successful 9#28 response.
	/// </summary>
	public ListCollection CopyBigTeamList
	{
		get{return mCopyBigTeamList;}
	}
	
	protected ListCollection mCopySmallTeamList = null;
	public ListCollection CopySmallTeamList
	{
		get{return mCopySmallTeamList;}
	}
		
	/// <summary>
	/// Both team lists are replaced wholesale on each success, and observers get null and read the
	/// new lists through the two properties.
	/// </summary>
	private void  GetFuBenTeamInfoCallback(ASObject args, ASObject request)
	{
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);
		
		if(ActionResult.Check(args["actionResult"], false) == true)
		{
			mCopyBigTeamList = new ListCollection();
			object[] arry = (object[])args["big_team"];
			for(int i=0; i<arry.Length; i++)
			{
				FamilyBigTeamValue tempV = ObjectHelper.Get<FamilyBigTeamValue>(arry[i]);
				mCopyBigTeamList.Add(tempV);
			}
			
			mCopySmallTeamList = new ListCollection();
			object[] arry2 = (object[])args["small_team"];
			for(int i=0; i<arry2.Length; i++)
			{
				FamilySmallTeamValue tempV = ObjectHelper.Get<FamilySmallTeamValue>(arry2[i]);
				mCopySmallTeamList.Add(tempV);
			}
			
			NotifyAnObserver("Get_copy_team",null);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	// id:副本ID
	public void OnGetFuBenTeamInfo(int id)
	{
		ASObject args = new ASObject();
		args["fuben_id"] = id;
		// Remembered so join, fight and every refresh after a team change query this same dungeon.
		openTeamFubenID = id;		// 組隊的時候用
		mSocketManager.PushMessage(9, 28, args);
	}
	
	// ===================================================================================================================
	// 40#28.创建队伍
	// {"actionResult":{"status":[0/1]失败/成功,“msg”:[錯誤原因]}}
	private void MakeTeamCallback(ASObject args, ASObject request)
	{
		// On success the team view is reloaded for openTeamFubenID, not for the id sent with this
		// request.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			OnGetFuBenTeamInfo(openTeamFubenID);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	// id:副本ID
	public void OnMakeTeam(int id)
	{
		ASObject args = new ASObject();
		args["fuben_id"] = id;
		mSocketManager.PushMessage(9, 29, args);
	}
	
	// ===================================================================================================================
	// 40#29.加入队伍
	// {"actionResult":{"status":[0/1]失败/成功,“msg”:[錯誤原因]}}
	private void TeamJoinCallback(ASObject args, ASObject request)
	{
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			OnGetFuBenTeamInfo(openTeamFubenID);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	// id:訊息封包接下來的id
	public void OnTeamJoin(string id)
	{
		ASObject args = new ASObject();
		// Dungeon id comes from the stored field, so OnGetFuBenTeamInfo must have run for this
		// dungeon first.
		args["fuben_id"] = openTeamFubenID;
		args["team_id"] = id;
		mSocketManager.PushMessage(9, 30, args);
	}
	
	// ===================================================================================================================
	// 40#30.踢出队员
	// {"actionResult":{"status":[0/1]失败/成功,“msg”:[錯誤原因]}}
	private void TeamKickMemberCallback(ASObject args, ASObject request)
	{
		// No local update on success; the team lists change here only through a later 9#28
		// response, such as the one a 100#115 push sets off.
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);
		
		if(ActionResult.Check(args["actionResult"], false) == true)
		{
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnTeamKickMember(int id)
	{
		ASObject args = new ASObject();
		args["kick_uid"] = id;
		mSocketManager.PushMessage(9, 31, args);
	}
	
	// ===================================================================================================================
	// 40#31.退出队伍
	// {"actionResult":{"status":[0/1]失败/成功,“msg”:[錯誤原因]}}
	private void TeamOutCallback(ASObject args, ASObject request)
	{
		// Success reloads the team view for the stored dungeon id.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			OnGetFuBenTeamInfo(openTeamFubenID);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnTeamOut()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 32, args);
	}

	// ===================================================================================================================
	// 40#33.队伍换位
	// {"actionResult":{"status":[0/1]失败/成功,“msg”:[錯誤原因]}}
	private void TeamChangePosCallback(ASObject args, ASObject request)
	{
		// No local update on success; only failure with status 0 is shown.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{			
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnTeamChangePos(ASObject args)
	{
		// args is sent as built by the caller.
		mSocketManager.PushMessage(9, 33, args);
	}
	
	// ===================================================================================================================
	// 40.34.解散队伍
	// {"actionResult":{"status":[0/1]失败/成功,“msg”:[錯誤原因]}}
	private void TeamDeleteCallback(ASObject args, ASObject request)
	{
		// Success reloads the team view for the stored dungeon id.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
			OnGetFuBenTeamInfo(openTeamFubenID);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnTeamDelete()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 34, args);
	}
	
	// ===================================================================================================================
	// 40.35.开始战斗
	// {"actionResult":{"status":[0/1/2]失败/成功/进入战斗,“msg”:[錯誤原因]},"root_link":[1穿房間訊息2繼續挑戰]}
	private void TeamFightCallback(ASObject args, ASObject request)
	{
		// No local update on success; battle start arrives separately through the 100#111 push.
		ActionResult action = ObjectHelper.Get<ActionResult>(args);
		
		if(ActionResult.Check(args, false) == true)
		{
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}	
	
	public void OnTeamFight()
	{
		ASObject args = new ASObject();
		// Uses the stored dungeon id rather than a parameter.
		args["fuben_id"] = openTeamFubenID;
		mSocketManager.PushMessage(9, 35, args);
	}

	// ===================================================================================================================
	// 011 副本逐一戰鬥	
	// 100#111:進入副本戰鬥的Push訊息
	// battle_key:{$battle_key}字串 戰鬥KEY 區分毀打哪支戰鬥
	// Request
	// “type”:[battle/result]戰鬥類型
	// Response=>p1=>success
	private void CopyFightPushCallback(ASObject args, ASObject request)
	{
		// Hands the battle_key from the push to BattleTeamModel, which starts the dungeon battle;
		// no action result is checked.
		BattleTeamModel mBattleTeamModel = ModelManager.GetModel<BattleTeamModel>() as BattleTeamModel;
		mBattleTeamModel.StartDungeonBattle((string)args["battle_key"]);
	}
	
	// 012 副本多人戰鬥
	// 100#115:副本組隊	
	// type:戰鬥類別【133-玩樂10界，138-手取35年，141-神速82年】玩樂十界、神速82年、手取35年這3個遊戲在此處不需要回應，直接在遊戲side直接進結果畫面 GAME端進副本會需要使用battle_key來進行戰鬥
	private void CopyTeamPushCallback(ASObject args, ASObject request)
	{
		// Only type "reflash_family_fuben" is handled; it reloads the team view for the stored
		// dungeon id, and other types are ignored.
		if((string)args["type"] == "reflash_family_fuben")
		{
			OnGetFuBenTeamInfo(openTeamFubenID);
		}
	}
	
	// GAME端進副本會需要使用battle_key
	// 取得邏輯戰鬥資訊
	private void CopyTeamFightDataCallback(ASObject args, ASObject request)
	{
		// The as-cast yields null when "data" is not a BattleTeamFightValue, and that null is
		// passed to observers.
		BattleTeamFightValue value = (args["data"] as BattleTeamFightValue);
		NotifyAnObserver("Get_fight_data_succ",value);
	}

	// ===================================================================================================================
	// 9.36.搜索家族
	// {"family_name":[家族名字]}
	// 反回鍵跟其他一樣{"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"family_id":[用户家族ID],“fuben_con”:[家族副本消費人數]}
	private void SearchFamilyCallback(ASObject args, ASObject request)
	{
		// Builds a separate FamilyValue from the results without touching the paged list, sorting
		// or adding a marker row, and sends the same Get_family_list_succ event so one observer
		// path shows both lists.
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);
		
		if(ActionResult.Check(args["actionResult"], false) == true)
		{
			object[] updateList = (object[])args["listVO"];
			FamilyValue value = new FamilyValue();
			
			ListCollection list = new ListCollection();
			for(int i=0; i<updateList.Length; i++)
			{
				FamilyListValue temp = ObjectHelper.Get<FamilyListValue>(updateList[i]);
				list.Add(temp);
			}
			
			value.listVO = list;
			// Rows are numbered in server order, since this list is not sorted.
			SetFamilyListIndex(value);
			
			//消費人數 [{皇虛花}{皇虛會}{皇虛莊}]
			object[] spend_list = (object[])args["spend_list"];
			BuildSpendValue[] spend_listARR = new BuildSpendValue[spend_list.Length];
			for(int i =0; i<spend_list.Length; i++)
			{
				BuildSpendValue temp = ObjectHelper.Get<BuildSpendValue>(spend_list[i]);
				spend_listARR[i] = temp;
			}
			// 家族列表外層
			value.spend_list = spend_listARR;
			value.ctime = (int)args["ctime"];
			value.can_create = (int)args["can_create"];
			NotifyAnObserver("Get_family_list_succ", value);
		}
		else
		{
			if(action.status == 0)
			{
				LabelAlert.Show(action.msg,null);
			}

			// As with the family list, any failure returns to the Main module.
			ModuleManager.Show("Main");
		}
	}
	
	public void OnSearchFamily(string name)
	{
		ASObject args = new ASObject();
		args["family_name"] = name;
		mSocketManager.PushMessage(9, 36, args);
	}
	
	/// <summary>
	/// Public so both this class and other code can publish a navigation flag; it only forwards the
	/// value to observers.
	/// </summary>
	public void UpdateFlag(ArmyNavigationUpdateFlagValue value)
	{
		NotifyAnObserver("Update_flag", value);
	}
	
	// ===================================================================================================================
	// 9#47.撿龍
	// {"actionResult":{"status":[0/1]失败/成功],"msg":[訊息提示语]},"listInfo":[{"item_id":[道具ID],"item_num":[数量]},{……}],”time_out”:[剩餘時間]} /family/getDragonBall6:家族撿龍信息
	protected int mRecordFamilyID = 0;
	/// <summary>
	/// Uses the three-argument Check overload on the parsed ActionResult. The whole response
	/// becomes armyGroupActivityValue, and each listInfo entry becomes a "resource" ResourceValue
	/// in the static dragonList.
	/// </summary>
	private void GetDragonListCallback(ASObject args, ASObject request)
	{
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);

		if(ActionResult.Check(action, false, true) == true)
		{
			armyGroupActivityValue = ObjectHelper.Get<ArmyGroupActivityValue>(args);
			// Returning here leaves dragonList as it was and sends no notification.
			if (armyGroupActivityValue == null) return;
			object[] arry = armyGroupActivityValue.listInfo;
			dragonList = new List<ResourceValue>();
			for(int i =0; i< arry.Length; i++)
			{
				ResourceValue resource = new ResourceValue();
				// Each entry must be an ASObject with integer "id" and "num"; other shapes throw.
				resource.id = (int)(arry[i] as ASObject)["id"];
				resource.num = (int)(arry[i] as ASObject)["num"];
				resource.ctype = "resource";
				dragonList.Add(resource);
			}
			
			NotifyAnObserver("Get_dragon_list", null);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}
	
	public void OnGetDragonList()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 47, args);
	}

	// ===================================================================================================================
	// 9#49.打开道具贡献仓库
	// {"total":[特殊物品数量]}
	private void GetStoreHouseCallback(ASObject args, ASObject request)
	{
		// The whole response is converted to FamilyWarehouseValue and passed to observers.
		ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);

		if(ActionResult.Check(action, false, true) == true)
		{
			FamilyWarehouseValue value = ObjectHelper.Get<FamilyWarehouseValue>(args);
			
			NotifyAnObserver("Get_store_house",value);
		}
		else
		{
			if(action.status == 0)
				LabelAlert.Show(action.msg,null);
		}
	}

	public void OnGetStoreHouse()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 49, args);
	}
    // ===================================================================================================================
    // 11#50.道具贡献仓库物品赠送
    private void GiveItemPlayerCallback(ASObject args, ASObject request)
    {
        // Success reloads the warehouse through 9#49 and shows the server message.
        ActionResult action = ObjectHelper.Get<ActionResult>(args);

        if (ActionResult.Check(action, false, true) == true)
        {
            OnGetStoreHouse();
            LabelAlert.Show(action.msg, null);
        }
        else
        {
            if (action.status == 0)
                LabelAlert.Show(action.msg, null);
        }
    }

    public void OnGiveItemPlayer(ASObject args)
    {
        // args is sent as built by the caller.
        mSocketManager.PushMessage(9, 50, args);
    }

    // ===================================================================================================================
    // 11#51.查看道具贡献仓库分配记录
    private void GetGiveDataCallback(ASObject args, ASObject request)
    {
        // Entries from listVO become AllocationLogValue in server order and go to observers as a
        // List.
        ActionResult action = ObjectHelper.Get<ActionResult>(args["actionResult"]);

        if (ActionResult.Check(action, false, true) == true)
        {
            List<AllocationLogValue> value = new List<AllocationLogValue>();

            object[] arry = (object[])args["listVO"];
            for (int i = 0; i < arry.Length; i++)
            {
                AllocationLogValue tempV = ObjectHelper.Get<AllocationLogValue>(arry[i]);
                value.Add(tempV);
            }

            NotifyAnObserver("Get_give_data", value);
        }
        else
        {
            if (action.status == 0)
                LabelAlert.Show(action.msg, null);
        }
    }

	#region Pattern

	/// <summary>
	/// Reads the saved formation as a comma string of four part ids, such as "3,7,12,20", into the
	/// four position fields, then rebuilds the selection lists. Any other part count keeps the
	/// earlier positions.
	/// </summary>
	private void GetArmyPatternInitCallback(ASObject args, ASObject request)
	{
		if(ActionResult.Check(args["actionResult"], ActionResult.Type.LABEL) == true)
		{
			mArmyPatternInitValue = ObjectHelper.Get<ArmyPatternInitValue>(args);
			string[] patternArray = mArmyPatternInitValue.pattern.Split(',');
			if(patternArray.Length == 4)
			{
				// Each part must parse as an integer, or int.Parse throws.
				mPatternPartPosition1 = int.Parse(patternArray[0]);
				mPatternPartPosition2 = int.Parse(patternArray[1]);
				mPatternPartPosition3 = int.Parse(patternArray[2]);
				mPatternPartPosition4 = int.Parse(patternArray[3]);
			}
			InitPatternData();
		}
	}

	private void ArmyPatternBuildCallback(ASObject args, ASObject request)
	{
		// Success re-requests the formation through 9#59, so the lists are rebuilt from the
		// server's saved value, not from local choices.
		if(ActionResult.Check(args, ActionResult.Type.LABEL) == true)
		{
			DoGetArmyPatternInit();
			LabelAlert.Show("修改成功",null);
		}
	}

	public void OnGetGiveData()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 51, args);
	}

	#region 陣形相關

	/// <summary>
	/// Holds the last parsed 9#59 response; it starts as an empty object, so the accessor never
	/// returns null before the first response.
	/// </summary>
	private ArmyPatternInitValue mArmyPatternInitValue = new ArmyPatternInitValue();

	/// <summary>
	/// One selectable list per formation part id 1 to 4, rebuilt by InitPatternData.
	/// </summary>
	public ListCollection armyPatternPartTypeListCollection1 = new ListCollection();
	public ListCollection armyPatternPartTypeListCollection2 = new ListCollection();
	public ListCollection armyPatternPartTypeListCollection3 = new ListCollection();
	public ListCollection armyPatternPartTypeListCollection4 = new ListCollection();

	/// <summary>
	/// Selected pattern id per part; 0 means none chosen yet.
	/// </summary>
	private int mPatternPartPosition1 = 0;
	private int mPatternPartPosition2 = 0;
	private int mPatternPartPosition3 = 0;
	private int mPatternPartPosition4 = 0;

	public ArmyPatternInitValue  ArmyPatternInitValue()
	{
		return mArmyPatternInitValue;
	}
	
	/// <summary>
	/// Clears the four lists and refills them from every XmlPattern row grouped by part_id, marking
	/// the row whose id equals that part's position. Rows with another part_id are skipped.
	/// </summary>
	public void InitPatternData()
	{
		armyPatternPartTypeListCollection1.Clear();
		armyPatternPartTypeListCollection2.Clear();
		armyPatternPartTypeListCollection3.Clear();
		armyPatternPartTypeListCollection4.Clear();
		
		List<XmlPattern> list = XmlModel.GetAll<XmlPattern>();
		for(int i=0; i<list.Count; i++)
		{
			ArmyPatternPartItemValue tempValue = new ArmyPatternPartItemValue();
			tempValue.pattern = list[i];
			tempValue.isSelected = false;
			if(list[i].part_id == 1)
			{
				if(list[i].id == mPatternPartPosition1)
				{
					tempValue.isSelected = true;
				}
				else if(mPatternPartPosition1 == 0)
				{
					mPatternPartPosition1 = list[i].id;
					tempValue.isSelected = true;
				}
					
				armyPatternPartTypeListCollection1.Add(tempValue);
			}
			else if(list[i].part_id == 2)
			{
				if(list[i].id == mPatternPartPosition2)
				{
					tempValue.isSelected = true;
				}
				armyPatternPartTypeListCollection2.Add(tempValue);
			}
			else if(list[i].part_id == 3)
			{
				if(list[i].id == mPatternPartPosition3)
				{
					tempValue.isSelected = true;
				}
				
				armyPatternPartTypeListCollection3.Add(tempValue);
			}
			else if(list[i].part_id == 4)
			{
				if(list[i].id == mPatternPartPosition4)
				{
					tempValue.isSelected = true;
				}
				armyPatternPartTypeListCollection4.Add(tempValue);
			}
		}
		
		// Observers get null and read the four public lists.
		NotifyAnObserver("Init_Army_Pattern_success",null);
	}
	
	/// <summary>
	/// Records a local choice for part type 1 to 4; other types are ignored. Nothing is sent until
	/// DoArmyPatternBuild, and the lists are not re-marked.
	/// </summary>
	public void RecordPatternPartChange(int type, int id)
	{
		if(type == 1)
		{
			mPatternPartPosition1 = id;
		}
		else if(type == 2)
		{
			mPatternPartPosition2 = id;
		}
		else if(type == 3)
		{
			mPatternPartPosition3 = id;
		}
		else if(type == 4)
		{
			mPatternPartPosition4 = id;
		}
	}
	
	// miniSocket	
	public void DoGetArmyPatternInit()
	{
		// Sent with null arguments; the answer is handled by GetArmyPatternInitCallback.
		mSocketManager.PushMessage(9, 59, null);
	}
	
	/// <summary>
	/// Expects a comma string with at least four parts. Each part is sent as a string under pos1 to
	/// pos4, and fewer parts throw on indexing.
	/// </summary>
	public void DoArmyPatternBuild(string pattern)
	{
		ASObject args = new ASObject();
		string[] pattern_array = pattern.Split(',');
		args["pos1"] = pattern_array[0];
		args["pos2"] = pattern_array[1];
		args["pos3"] = pattern_array[2];
		args["pos4"] = pattern_array[3];
		mSocketManager.PushMessage(9, 60, args);
	}

	#endregion

	#endregion
}
