/*
 * Drives the friend screen: three tabs (own friends, recommended players, received endurance)
 * share one scroll panel and list, and each tab switch swaps the list's item renderer, clears its
 * rows, resizes the panel and asks FriendModel for data. Every answer comes back through the
 * single "Check_online_user_succ" event, so OnSetList tells the payloads apart by which tab canvas
 * is active. Row and popup events all arrive at ListEventHandler; the "Interflow" event stores the
 * chosen friend, and the message, battle, info and remove commands act on that stored friend.
 * Observers added in Start are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class FriendController : Controller 
{
	private UIToggle mTabMyFriend;
	
	private UIToggle mTabRecommend;
	
	private UIToggle mTabReceive;
	
	private UIButton mReturnBtn;

	private Transform mMyFriendCanvas;

	private UILabel mHasFriendLabel;
	
	private InterfloCanvas mInterfloCanvas;

	private MyFriendValue mMyFriendData;

	private Transform mRecommendCanvas;

	private UIInput mInput;
	
	private UIButton mMoreFriendsBtn;
	
	private UIButton mSearchBtn;
	
	private FriendsCanvas mFriendsCanvas;

	private Transform mReceiveCanvas;

	private UILabel mLaveLabel;
	
	private UIButton mAllReceiveBtn;
	
	private FriendModel mModel;
    
    private object mData;

	private UIPanel mListPanel;

    private UISprite mCanvasBg;

	private UIListContent mListContent;

    /// <summary>
    /// Row count captured just before the next friend page is requested; OnMoveList uses it to
    /// scroll to the new rows, then resets it to 0 so the scroll happens once per load.
    /// </summary>
    private int pageCount = 0;
	
	protected override void Start () 
	{
		// Child lookups must run first, since every delegate below is added to a control found
		// there.
		InitializeView();
		
		mModel = ModelManager.GetModel<FriendModel>();
		
		EventDelegate.Add(mTabMyFriend.onChange, OnMyFriend);
		
		EventDelegate.Add(mTabRecommend.onChange, OnRecommend);
		
		EventDelegate.Add(mTabReceive.onChange, OnReceive);
		
		EventDelegate.Add(mReturnBtn.onClick, OnReturn);
		
		EventDelegate.Add(mMoreFriendsBtn.onClick, OnMoreFriends);
		
		EventDelegate.Add(mSearchBtn.onClick, OnSearch);
		
		EventDelegate.Add(mAllReceiveBtn.onClick, OnAllReceive);
		
		// Each observer added here is paired with a RemoveObserver call in OnDestroy using the
		// same delegate.
		mModel.AddObserver("Check_online_user_succ", OnSetList);
		
		mModel.AddObserver("Send_endurace_succ", OnSendEndSucc);
		
		mModel.AddObserver("Remove_friend_succ", OnRemoveFriendSucc);

        // Starts from an empty cache with invalidate set and page 1, so the first My Friends
        // request goes to the server for page 1.
        mModel.CreatFriendList();
	}
	
	protected override void OnDestroy ()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("Check_online_user_succ", OnSetList);
			
			mModel.RemoveObserver("Send_endurace_succ", OnSendEndSucc);
			
			mModel.RemoveObserver("Remove_friend_succ", OnRemoveFriendSucc);

            // Clearing the cached page marker lets a later page 1 be appended again, since
            // GetFriendCallback skips a page whose id equals this value.
            mModel.addToFriendListPage = 0;
		}
		
		base.OnDestroy();
	}
	
	private void InitializeView()
	{
		mMyFriendCanvas = UnityHelper.Get<Transform>(transform, "MyFriendCanvas");

		mRecommendCanvas = UnityHelper.Get<Transform>(transform, "RecommendCanvas");

		mReceiveCanvas = UnityHelper.Get<Transform>(transform, "ReceiveCanvas");
		
		mTabMyFriend = UnityHelper.Get<UIToggle>(transform, "Menu/TabMyFriend");
		
		mTabRecommend = UnityHelper.Get<UIToggle>(transform, "Menu/TabRecommend");
		
		mTabReceive = UnityHelper.Get<UIToggle>(transform, "Menu/TabReceive");
		
		mReturnBtn = UnityHelper.GetButton(transform, "Menu/ReturnBtn");
		
		mHasFriendLabel = UnityHelper.GetLabel(mMyFriendCanvas, "HasFriendLabel");

		mInput = UnityHelper.Get<UIInput>(mRecommendCanvas, "Input");
		
		mMoreFriendsBtn = UnityHelper.GetButton(mRecommendCanvas, "MoreFriendsBtn");
		
		mSearchBtn = UnityHelper.GetButton(mRecommendCanvas, "SearchBtn");
		
		mLaveLabel = UnityHelper.GetLabel(mReceiveCanvas, "Below/LaveLabel");
		
		mAllReceiveBtn = UnityHelper.GetButton(mReceiveCanvas, "Below/AllReceiveBtn");
		
		mFriendsCanvas = UnityHelper.Get<FriendsCanvas>(transform, "FriendsCanvas");
		
		mFriendsCanvas.eventHandler = ListEventHandler;
		
		// Command ids and display texts are parallel arrays: entry i of each forms one menu
		// button, so both must keep the same order and there must be at least as many labels as
		// commands.
		string[] commands = new string[]
		{
			"Leave_a_message",
			"View_information",
			"Learn",
			"Remove_friend",
			"Returns"
		};
		
		string[] lables = new string[]
		{
			"留言",
			"檢視資訊",
			"切磋",
			"刪除好友",
			"返回"
		};
		
		ArrayList array = new ArrayList();
		
		for ( int i = 0; i < commands.Length; ++i)
		{
			ManageButtonValue m = new ManageButtonValue();
			
			m.ctype = commands[i];
			
			m.name = lables[i];
			
			array.Add(m);
		}

		// Its eventHandler is ListEventHandler, whose cases match these command ids and read the
		// friend stored by the earlier "Interflow" event.
		mInterfloCanvas = UnityHelper.Get<InterfloCanvas>(transform, "InterfloCanvas");
		
		mInterfloCanvas.eventHandler = ListEventHandler;
		
		mInterfloCanvas.Data = array;
		
		mListPanel = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		
		mListContent = UnityHelper.Get<UIListContent>(mListPanel, "ListContent");
		
        mListContent.eventHandler = ListEventHandler;

        mCanvasBg = UnityHelper.GetSprite(transform, "CanvasBg");

        // BagModel.DefaultOpen picks the starting tab: 0 My Friends, 1 Recommend, 2 Receive; any
        // other value leaves all three off.
        mTabMyFriend.value = BagModel.DefaultOpen == 0;
        mTabRecommend.value = BagModel.DefaultOpen == 1;
        mTabReceive.value = BagModel.DefaultOpen == 2;
	}

	private void CloseAllCanvas()
	{
        mMyFriendCanvas.gameObject.SetActive(false);

		mRecommendCanvas.gameObject.SetActive(false);

		mReceiveCanvas.gameObject.SetActive(false);
	}
	
	private void OnMyFriend()
	{
		// The handler runs on every toggle change, including a tab turning off, so the body only
		// acts when this tab became active.
		if (mTabMyFriend.value)
		{
			CloseAllCanvas();

            mMyFriendCanvas.gameObject.SetActive(true);
			
			mListContent.ItemRenderer = Load("MyFriendItemRenderer");
            // Rows are cleared here and refilled by OnSetList when the model answers.
            mListContent.DataProvider = null;

            Vector4 size = new Vector4();
            
            Vector4 v = mListPanel.baseClipRegion;
            
            size.x = v.x;
            
            size.z = v.z;
            
            // The clip height is the screen height minus a fixed reserve; centring it at minus
            // half that height puts its top edge at the panel origin. With a RealHeight of 1136, w
            // is 796, y is -398 and the background becomes 806 high.
            size.w = Config.RealHeight - 340;

            size.y = -(size.w / 2);
            
            mListPanel.baseClipRegion = size;

            mListPanel.transform.localPosition = new Vector3(mListPanel.transform.localPosition.x, -158, 0);

            mCanvasBg.width = 600;
            mCanvasBg.height = (int)size.w + 10;
            mCanvasBg.transform.localPosition = new Vector3(mCanvasBg.transform.localPosition.x, -154, 0);

            ASObject args = new ASObject();
            // Uses the model's current page, so after More loads this is the last page fetched;
            // while the cache is valid the model skips the server and replays the whole cached
            // list.
            args["page_id"] = mModel.page;

            mModel.DoGetFriend(args);
		}
	}
	
	private void OnRecommend()
	{
		if (mTabRecommend.value)
		{
			CloseAllCanvas();
			
            mRecommendCanvas.gameObject.SetActive(true);
			
			mListContent.ItemRenderer = Load("FriendsItemRenderer");
            mListContent.DataProvider = null;

            Vector4 size = new Vector4();

            Vector4 v = mListPanel.baseClipRegion;

            size.x = v.x;

            size.z = v.z;

            // Same layout rule with 490 reserved; the background here is 140 taller than the clip,
            // against 10 on the other tabs.
            size.w = Config.RealHeight - 490;
            size.y = -(size.w / 2);

            mListPanel.baseClipRegion = size;

            mListPanel.transform.localPosition = new Vector3(mListPanel.transform.localPosition.x, -232, 0);
            
            mCanvasBg.width = 530;
            mCanvasBg.height = (int)size.w + 140;
            mCanvasBg.transform.localPosition = new Vector3(mCanvasBg.transform.localPosition.x, -228, 0);
            
            // The recommend list is not cached; each visit asks the server for online users again.
            mModel.DoCheckOnlineUser();
        }
	}
	
	private void OnReceive()
	{
		if (mTabReceive.value)
		{
			CloseAllCanvas();
			
            mReceiveCanvas.gameObject.SetActive(true);
			
			mListContent.ItemRenderer = Load("ReceiveEndeItemRenderer");
            mListContent.DataProvider = null;

            Vector4 size = new Vector4();

            Vector4 v = mListPanel.baseClipRegion;

            size.x = v.x;

            size.z = v.z;

            size.w = Config.RealHeight - 400;
            size.y = -(size.w / 2);

            mListPanel.baseClipRegion = size;

            mListPanel.transform.localPosition = new Vector3(mListPanel.transform.localPosition.x, -158, 0);

            mCanvasBg.width = 600;
            mCanvasBg.height = (int)size.w + 10;
            mCanvasBg.transform.localPosition = new Vector3(mCanvasBg.transform.localPosition.x, -154, 0);
			// The reply carries both the rows and the remaining claim count, handled in the
			// receive branch of OnSetList.
			mModel.DoOpenFriendEndu();
		}
	}
	
	private void OnReturn()
	{
		AudioManager.PlayButtonSound();
		
		ModuleManager.Show("Main");
	}
	
	private void OnSetList(object data)
	{
		// Receive tab data is an ASObject with "list" and "proc"; the other tabs get a
		// ListCollection. Non-ASObject data while Receive is showing is dropped, so a late friend
		// or search reply cannot fill the receive list.
		if (mReceiveCanvas.gameObject.activeSelf)
		{
			if (!(data is ASObject))
				return;
			mListContent.DataProvider = (data as ASObject)["list"] as ListCollection;
			
			mLaveLabel.text = "[EEAD0E]" + "今日剩餘領取次數:"+"[-]"+"[ffff00]" + (data as ASObject)["proc"] + "[-]";
		}
		else
		{
			mListContent.DataProvider = data as ListCollection;
		}
        if (mMyFriendCanvas.gameObject.activeSelf)
        { 
            // The model appends one placeholder row (status 110) once the list reaches 10 entries,
            // so above 10 rows the shown count leaves it out: 11 rows show as 10/100, 9 rows as
            // 9/100.
            if (mListContent.DataProvider.Count > 10)
            {
                mHasFriendLabel.text = "[EEAD0E]" + "當前好友：" + "[-]" + "[ffff00]" + (mListContent.DataProvider.Count - 1) + "/100" + "[-]";
            }
            else
            { 
                mHasFriendLabel.text = "[EEAD0E]" + "當前好友：" + "[-]" + "[ffff00]" + mListContent.DataProvider.Count + "/100" + "[-]";
            }
            // Scrolling is deferred 0.1 s after the rows are set, and only moves if a More load
            // set pageCount.
            UIDelayCall.Begin(gameObject, 0.1f, OnMoveList);
        }
    }

    private void OnMoveList()
    {
        if (pageCount == 0)
            return;

        // Scroll target is the row two above the old end, unless that leaves less than one panel
        // of content below, in which case it scrolls to the bottom. With itemSize 100, 11 old
        // rows, 21 new rows and a panel 800 high: pc is 9, total 2100, 2100 - 900 = 1200 > 800, so
        // p is 900.
        int pc = pageCount - 2;
        int totalH = mListContent.itemSize * mListContent.DataProvider.Count;
        int p = totalH - (mListContent.itemSize * pc) > mListPanel.height ? 
            mListContent.itemSize * pc      : 
            totalH - (int)mListPanel.height;

        // SpringPanel animates the panel up by p at strength 8 rather than jumping.
        SpringPanel.Begin(mListPanel.gameObject, new Vector3(0, 
            mListPanel.transform.localPosition.y + p, 0), 8);
        
        pageCount = 0;
    }
	
	private void OnSendEndSucc(object data)
	{
		// data is the user id the model stored in DoSendEndurace; the first matching row gets
		// status 0 and is redrawn.
		for (int i = 0; i < mListContent.DataProvider.Count; ++i)
		{
			MyFriendValue m = mListContent.DataProvider[i] as MyFriendValue;
			
			if ((int)data == m.user_id)
			{
				m.status = 0;
                mListContent.DataProvider.UpdateItem(m);
				
				break;
			}
		}
	}
	
	private void OnRemoveFriendSucc(object data)
	{
        // Removes the friend picked by the last "Interflow" event, whose id the delete request
        // carried.
        mListContent.DataProvider.Remove(mMyFriendData);
	}
	
	private void ListEventHandler(string type, object data)
	{
		switch (type)
		{
			// 在推薦好友上
			case "Friends":
				
				// data here is the recommended player's user id; anyone already in the cached
				// friend list gets a notice instead of the invite popup.
				if (mModel.GetMyFriends((int)data) != null)
				{
					LabelAlert.Show("已經是你的好友了");
				}
				else
				{
					mFriendsCanvas.gameObject.SetActive(true);
                    
                    mFriendsCanvas.Type = "Show_friends";
					
					mFriendsCanvas.Data = data;
				}
				
				break;
			
			// 发送好友邀请
			case "Friends_send":
			
				mModel.DoSendFriendMail(data as ASObject);
			
				break;
			
			// 赠送体力
			case "Send_endurace":
			
				mModel.DoSendEndurace(data as ASObject);
			
				break;
			
			// 交流
			case "Interflow":
                
                // Stored for the following menu commands, which all read mMyFriendData.
                mMyFriendData = data as MyFriendValue;

				mInterfloCanvas.gameObject.SetActive(true);
				
				mInterfloCanvas.Name = mMyFriendData.nickname;
			
				break;
				
			// 留言
			case "Leave_a_message":

				mFriendsCanvas.gameObject.SetActive(true);
				
				mFriendsCanvas.Type = "Show_friends_reply";
				
				mFriendsCanvas.Data = mMyFriendData;
				
				break;
			
			// 切磋
			case "Learn":

				BattleModel bm = ModelManager.GetModel<BattleModel>();
			
				bm.StartFriendBattle(mMyFriendData.user_id.ToString());
				
				break;
				
			// 查看信息
			case "View_information":
				
				CheckFormationPopup.Show(mMyFriendData.user_id);
				break;
			
			// 删除好友
			case "Remove_friend":
			
				// Only a flag of 1u from the dialog goes on to the delete request in
				// OnRemoveFriend.
				Alert.Show("是否確定將"+mMyFriendData.nickname+"從你的好友列表中刪除", string.Empty, 3u, null, OnRemoveFriend);
				
				break;
			
			// 发送新邮件
			case "Send_new_mail":
			
				MailModel m = ModelManager.GetModel<MailModel>();
				
				m.DoSendNewMail(data as ASObject);
			
				break;
				
			// 领取赠送体力
			case "Receive_endurance":
                
                // data is the tid of one received endurance entry; on success the model reloads
                // the receive list.
                mModel.DoGetFriendEndu((int)data);
				
				break;
            
            case "More_friend":

                ASObject args = new ASObject();

                // Advancing page and setting invalidate forces DoGetFriend to the server for the
                // next page; if that page comes back empty the callback steps page back.
                args["page_id"] = ++mModel.page;

                mModel.invalidate = true;
                
                mModel.DoGetFriend(args);

                // Row count before the new page arrives, placeholder row included, read later by
                // OnMoveList.
                pageCount = mListContent.DataProvider.Count;
                    
                break;
		}
	}
	
	private void OnRemoveFriend(uint flags)
	{
		if (flags == 1u)
		{
			mModel.DoDelFriend(mMyFriendData.user_id);
		}
	}

	private void OnMoreFriends()
	{
		AudioManager.PlayButtonSound();
		
		mModel.DoCheckOnlineUser();
	}
    private void OnSearch()
	{
		AudioManager.PlayButtonSound();
		
		// A null or empty name shows a prompt and sends nothing; matches come back as a list
		// through OnSetList.
		if (mInput.value == null || mInput.value == string.Empty)
		{
			LabelAlert.Show("請輸入搜尋的名字");
		}
		else
		{
			ASObject args = new ASObject();
		
			args["user_name"] = mInput.value;
		
			mModel.DoSearchUser(args);
		}
	}
	
	private void OnAllReceive()
	{
		AudioManager.PlayButtonSound();
		
		// On success the model marks matching friends and reloads the receive list.
		mModel.DoGetReturnFriend();
	}
}
