/*
 * Wraps the friend commands of socket group 13: each Do method pushes a request with a numbered
 * command, and the callback registered for that number in the constructor reads the ActionResult,
 * builds value lists and notifies observers. The friend list, online users, search results and
 * endurance list are all published under "Check_online_user_succ", as a ListCollection or, for
 * endurance, an ASObject holding "proc" and "list". The friend list is cached and paged: page is
 * the last page asked for, addToFriendListPage the last page appended, and invalidate forces the
 * next DoGetFriend to the server.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class FriendModel : Model 
{
	/// <summary>
	/// Orders MyFriendValue items by onls from high to low; onls 3 sorts before 1.
	/// </summary>
	public class FriendReverserClass : IComparer {
        int IComparer.Compare(System.Object x, System.Object y)
        {
            return (y as MyFriendValue).onls - (x as MyFriendValue).onls;
        }
    }

	/////////////////////////////////////////////////////////////////////////////
	// 参数
	/////////////////////////////////////////////////////////////////////////////
	private SocketManager mSocketManager;
	
	// 好友列表
	private ListCollection mFriendList;
	
	// 领取列表
	private ListCollection mEnduList;

	// 好友列表是否需要重新获取
	public bool invalidate = false;

    // 当前列表已经缓存页码
    public int addToFriendListPage = 0;
    
    
	public FriendModel()
	{
		mSocketManager = SocketManager.GetInstance();
		
		mSocketManager.RegisterCallback(13, 1, GetFriendCallback, true);
		
		mSocketManager.RegisterCallback(13, 2, SendEnduraceCallback, true);

		mSocketManager.RegisterCallback(13, 3, DelFriendCallback, true);

		mSocketManager.RegisterCallback(13, 4, CheckOnlineUserCallback, true);

		mSocketManager.RegisterCallback(13, 5, SearchUserCallback, true);

		mSocketManager.RegisterCallback(13, 6, SendFriendMailCallback, true);

		mSocketManager.RegisterCallback(13, 7, OpenFriendEnduCallback, true);

		mSocketManager.RegisterCallback(13, 8, GetFriendEnduCallback, true);

		mSocketManager.RegisterCallback(13, 9, GetReturnFriendCallback, true);

		// Starts at page 1; CreatFriendList sets the same value when the screen opens.
		page = 1;
	}
	
	/////////////////////////////////////////////////////////////////////////////
	// 命令回调
	/////////////////////////////////////////////////////////////////////////////
    public static int ShowType = 0;
	
	/// <summary>
	/// Id from the most recent DoSendEndurace, reported by its callback; a second send before the
	/// reply replaces it.
	/// </summary>
	private int mSendEndID;

    public int page = 0;
	
	// 打开好友系统回调
	private void GetFriendCallback(ASObject response, ASObject request)
	{
		ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);

		if (ar.result == 1)
		{
			object[] olist = (object[])response["listvo"];

            int page_id = (int)request["page_id"];

            // An empty reply once the list exists means no further page: page is stepped back to
            // undo the increment made before asking, and no observer is notified.
            if (mFriendList != null && olist.Length == 0)
            {
                if (mFriendList.Count != 0)
                {
                    LabelAlert.Show("沒有更多好友");
                }
                page--;
                return;
            }

            if (mFriendList == null)
            {
                mFriendList = new ListCollection();
            }
            else if (mFriendList.Count > 10)
            { 
                mFriendList.RemoveAt(mFriendList.Count - 1);
            }

            // Skips a page already appended, so a repeated reply for the same page adds no
            // duplicates.
            if (page_id != addToFriendListPage)
            {
                for (int i = 0; i < olist.Length; ++i)
                {
                    MyFriendValue myFriendValue = ObjectHelper.Get<MyFriendValue>(olist[i]);
                    mFriendList.Add(myFriendValue);
                }

                addToFriendListPage = page_id;
            }

            // Ten or more rows get a blank row with status 110 at the end. With 10 friends on page
            // 1 the list holds 11 rows; page 2 with 4 friends removes it, adds 4, and appends it
            // again for 15.
            if (mFriendList.Count >= 10)
            {
                MyFriendValue m = new MyFriendValue();

                m.status = 110;

                mFriendList.Add(m);
            }

			invalidate = false;

			NotifyAnObserver("Check_online_user_succ", mFriendList);
		}
		else
		{
			Alert.Show(ar.msg, string.Empty, 1u);
		}
	}

	/// <summary>
	/// Linear search by user_id, returning null when absent; needs mFriendList set, which
	/// CreatFriendList does.
	/// </summary>
	public MyFriendValue GetMyFriends(int id)
	{
		for (int i = 0; i < mFriendList.Count; ++i)
		{
			MyFriendValue m = mFriendList[i] as MyFriendValue;
			
			if (m.user_id == id)
			{
				return m;
			}
		}
		
		return null;
	}
	
	// 打开原有好友系统
	public void DoGetFriend(ASObject args)
	{
        // Served from cache unless nothing was loaded or invalidate is set; the cached reply
        // ignores page_id.
        if (mFriendList == null || invalidate)
        {
			mSocketManager.PushMessage(13, 1, args);
		}
		else
		{
			NotifyAnObserver("Check_online_user_succ", mFriendList);
		}
	}

    public void CreatFriendList()
    {
        mFriendList = new ListCollection();
        invalidate = true;
        page = 1;
        addToFriendListPage = 0;
    }

	// 发送好友体力赠送回调
	private void SendEnduraceCallback(ASObject response, ASObject request)
	{
		// Unlike the list callbacks, this reply is itself the ActionResult rather than nesting it
		// under "actionResult".
		ActionResult ar = ObjectHelper.Get<ActionResult>(response);

		if (ar.result == 1)
		{
			LabelAlert.Show(ar.msg);
			
			NotifyAnObserver("Send_endurace_succ", mSendEndID);
		}
		else
		{
			Alert.Show(ar.msg, string.Empty, 1u);
		}
	}
	
	// 发送好友体力赠送
	public void DoSendEndurace(ASObject args)
	{
        mSendEndID = (int)args["send_uid"];

		mSocketManager.PushMessage(13, 2, args);
	}

	// 删除好友回调
	private void DelFriendCallback(ASObject response, ASObject request)
	{
		ActionResult ar = ObjectHelper.Get<ActionResult>(response);

		if (ar.result == 1)
		{
			LabelAlert.Show(ar.msg);
			
			// No payload is sent: the listener removes its own selected friend.
			NotifyAnObserver("Remove_friend_succ", null);
		}
		else
		{
			Alert.Show(ar.msg, string.Empty, 1u);
		}
	}
	
	// 删除好友
	public void DoDelFriend(int id)
	{
		ASObject args = new ASObject();
		
		args["del_uid"] = id;
		
		mSocketManager.PushMessage(13, 3, args);
	}
	
	// 检查在线玩家回调
	private void CheckOnlineUserCallback(ASObject response, ASObject request)
	{
		ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);

		if (ar.result == 1)
		{
			object[] olist = (object[])response["listvo"];
			
			// Built fresh on every reply and not cached.
			ListCollection list = new ListCollection();

			for (int i = 0; i < olist.Length; ++i)
			{
				FriendsValue f = ObjectHelper.Get<FriendsValue>(olist[i]);

				list.Add(f);
			}
			
			NotifyAnObserver("Check_online_user_succ", list);
		}
		else
		{
			Alert.Show(ar.msg, string.Empty, 1u);
		}
	}

	// 检查在线玩家
	public void DoCheckOnlineUser()
	{
		ASObject args = new ASObject();
		
		mSocketManager.PushMessage(13, 4, args);
	}

	// 搜索玩家回调
	private void SearchUserCallback(ASObject response, ASObject request)
	{
		ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);

		if (ar.result == 1)
		{
			object[] olist = (object[])response["listvo"];
			
			ListCollection list = new ListCollection();
			
			for (int i = 0; i < olist.Length; ++i)
			{
				FriendsValue f = ObjectHelper.Get<FriendsValue>(olist[i]);

                // Drops the current user from the search results.
                if (f.user_id != GlobalModel.GetUser().id)
                {
                    list.Add(f);
                }
			}
			
			NotifyAnObserver("Check_online_user_succ", list);
		}
		else
		{
			LabelAlert.Show(ar.msg);
		}
	}

	// 搜索玩家
	public void DoSearchUser(ASObject args)
	{
		mSocketManager.PushMessage(13, 5, args);
	}

	// 发送好友邀请回调
	private void SendFriendMailCallback(ASObject response, ASObject request)
	{
		ActionResult ar = ObjectHelper.Get<ActionResult>(response);

		if (ar.result == 1)
		{
			LabelAlert.Show("好友請求已傳送");
		}
		else
		{
			Alert.Show(ar.msg, string.Empty, 1u);
		}
	}

	// 发送好友邀请
	public void DoSendFriendMail(ASObject args)
	{
		mSocketManager.PushMessage(13, 6, args);
	}

	// 打开领取体力列表回调
	private void OpenFriendEnduCallback(ASObject response, ASObject request)
	{
		ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);

		if (ar.result == 1)
		{
			object[] olist = (object[])response["listvo"];

			// Kept for GetReturnFriendCallback, which matches its send_uid values against the
			// friend list.
			mEnduList = new ListCollection();
			
			for (int i = 0; i < olist.Length; ++i)
			{
				FriendEnduraceValue f = ObjectHelper.Get<FriendEnduraceValue>(olist[i]);

				mEnduList.Add(f);
			}

            ASObject responseData = new ASObject();

            responseData["proc"] = response["proc"];

            responseData["list"] = mEnduList;

			NotifyAnObserver("Check_online_user_succ", responseData);
		}
		else
		{
			Alert.Show(ar.msg, string.Empty, 1u);
		}
	}

	// 打开领取体力列表
	public void DoOpenFriendEndu()
	{
		ASObject args = new ASObject();
		
		mSocketManager.PushMessage(13, 7, args);
	}

	// 领取体力回调
	private void GetFriendEnduCallback(ASObject response, ASObject request)
	{
		ActionResult ar = ObjectHelper.Get<ActionResult>(response);

		if (ar.result == 1)
		{
			// Reloads the endurance list so the claimed entry and the remaining count refresh,
			// then clears the "Friend" navigation flag.
			DoOpenFriendEndu();

			LabelAlert.Show("領取成功");

			NavigationHelper.RemoveFlag("Friend");
		}
		else
		{
			LabelAlert.Show(ar.msg);
		}
	}

	// 领取体力
	public void DoGetFriendEndu(int tid)
	{
		ASObject args = new ASObject();
		
		args["tid"] = tid;
		
		mSocketManager.PushMessage(13, 8, args);
	}

	// 全部领取回调
	private void GetReturnFriendCallback(ASObject response, ASObject request)
	{
		ActionResult ar = ObjectHelper.Get<ActionResult>(response);

		if (ar.result == 1)
		{
			// Every friend who appears as a sender in the endurance list gets status 0; the nested
			// loop compares each friend with each entry, so both lists must already be loaded.
			for (int i = 0; i < mFriendList.Count; ++i)
			{
				MyFriendValue m = mFriendList[i] as MyFriendValue;

				for (int j = 0; j < mEnduList.Count; ++j)
				{
					FriendEnduraceValue e = mEnduList[j] as FriendEnduraceValue;

					if (m.user_id == e.send_uid)
					{
						m.status = 0;
					}
				}
			}

			LabelAlert.Show(ar.msg);

			DoOpenFriendEndu();

			NavigationHelper.RemoveFlag("Friend");
		}
		else
		{
			LabelAlert.Show(ar.msg);
		}
	}

	// 全部领取
	public void DoGetReturnFriend()
	{
		ASObject args = new ASObject();
		
		mSocketManager.PushMessage(13, 9, args);
	}
}
