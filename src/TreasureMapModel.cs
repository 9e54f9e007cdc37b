/*
 * Client state for a two-member team. Each Do method pushes a socket message, and the constructor
 * registers a callback for the same number pair. The callbacks update state and notify observers
 * with TreasureMapEventType names. Member slots come only from check responses through SetData,
 * and join, kick and refresh each end by sending a fresh check. Invited user ids are kept so that
 * a refetched friend list shows those friends as already invited, and an id is dropped when the
 * second slot empties.
 */
using System.Collections.Generic;
using UnityEngine;


public class TreasureMapModel : Model
{
	private SocketManager mSocketManager;
	private TreasureMapUserValue mLeftUser;
	private TreasureMapUserValue mRightUser;
	private string mTeamID;
	private int mFubenID;
	private bool mIsCaptain;
	/// <summary>
	/// Set by a successful join so that the next check response opens the module instead of sending
	/// an update.
	/// </summary>
	private bool mIsJoin;
	private List<MyFriendValue> mFriends;
	private List<int> mInvitedUsers;
	
	public TreasureMapModel()
	{
		mSocketManager = SocketManager.GetInstance();
		// Each number pair ties a callback to the Do method that pushes the same pair; no method
		// here pushes 100,121 or 100,122.
		mSocketManager.RegisterCallback(13, 11, GetFriendCallback, true);
		mSocketManager.RegisterCallback(38, 2, CheckCallback, true);
		mSocketManager.RegisterCallback(38, 3, InviteCallback, true);
		mSocketManager.RegisterCallback(38, 4, JoinCallback, true);
		mSocketManager.RegisterCallback(38, 5, KickCallback, true);
		mSocketManager.RegisterCallback(38, 6, QuitCallback, true);
		mSocketManager.RegisterCallback(38, 8, DeleteCallback, true);
		mSocketManager.RegisterCallback(38, 9, StartCallback, true);
		mSocketManager.RegisterCallback(100, 121, RefreshCallback, true);
		mSocketManager.RegisterCallback(100, 122, FightCallback, true);
		mInvitedUsers = new List<int>();
	}
	
	private void GetFriendCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		// For this message the result sits under actionResult, while the 38-series callbacks check
		// the whole response.
		if (ActionResult.Check(response["actionResult"]))
		{
			mFriends = ObjectHelper.Get<List<MyFriendValue>>(response["listvo"]);
			for (int i = 0; i < mFriends.Count; i++)
			{
				if (IsInvitedUser(mFriends[i].user_id))
				{
					// Friends already invited get status -1 before observers see the list, which
					// disables their rows' Invite buttons.
					mFriends[i].status = -1;
				}
			}
			NotifyAnObserver(TreasureMapEventType.GET_FRIEND_SUCCEED, mFriends);
		}
		else
		{
			LabelAlert.Show(result.msg);
		}
	}
	
	private void CheckCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"]))
		{
			SetData(response);
			
			// Both slots empty after a check means the team no longer exists, and observers
			// receive it as a quit.
			if (mLeftUser == null && mRightUser == null)
			{
				LabelAlert.Show("隊伍已經解散");
				NotifyAnObserver(TreasureMapEventType.QUIT_SUCCEED, null);
				return;
			}
			
			// The first check after a join opens the TreasureMap module, whose Initialize then
			// reads the state SetData just stored.
			if (mIsJoin)
			{
				mIsJoin = false;
				ModuleManager.Show("TreasureMap");
			}
			else
			{
				NotifyAnObserver(TreasureMapEventType.UPDATE_SUCCEED, null);
			}
		}
	}
	
	private void InviteCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response))
		{
			// The invited id is read back from the original request, not from the response.
			int userid = (int)request["invite_id"];
			AddInvitedUser(userid);
			
			LabelAlert.Show("傳送邀請成功");
			NotifyAnObserver(TreasureMapEventType.INVITE_SUCCEED, userid);
		}
		else
		{
			LabelAlert.Show(result.msg);
		}
	}
	
	private void JoinCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response))
		{
			mIsJoin = true;
			NotifyAnObserver(TreasureMapEventType.JOIN_SUCCEED, request);
			// The fuben_id from the join request is reused for the follow-up check.
			DoCheck((int)request["fuben_id"]);
		}
		else
		{
			LabelAlert.Show(result.msg);
		}
	}
	
	private void KickCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response))
		{
			DoCheck(mFubenID);
		}
		else
		{
			LabelAlert.Show(result.msg);
		}
	}
	
	private void QuitCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response))
		{
			LabelAlert.Show("你已成功離開隊伍");
			NotifyAnObserver(TreasureMapEventType.QUIT_SUCCEED, null);
		}
		else
		{
			LabelAlert.Show(result.msg);
		}
	}
	
	private void DeleteCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		if (ActionResult.Check(response))
		{
			NotifyAnObserver(TreasureMapEventType.DELETE_SUCCEED, null);
		}
		else
		{
			LabelAlert.Show(result.msg);
		}
	}
	
	private void StartCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response);
		// Success sends no notification here; START_SUCCEED comes from FightCallback.
		if (!ActionResult.Check(response))
		{
			LabelAlert.Show(result.msg);
		}
	}

	private void RefreshCallback(ASObject response, ASObject request)
	{
		DoCheck(mFubenID);
	}
	
	private void FightCallback(ASObject response, ASObject request)
	{
		// The battle key goes to BattleTeamModel before observers hear START_SUCCEED.
		string battleKey = response["battle_key"].ToString();
		BattleTeamModel model = ModelManager.GetModel<BattleTeamModel>();
		model.StartReportBattle(battleKey);
		NotifyAnObserver(TreasureMapEventType.START_SUCCEED, null);
	}
	
	public void DoGetFriend()
	{
		mSocketManager.PushMessage(13, 11);
	}
	
	public void DoCheck(int fubenID)
	{
		ASObject request = new ASObject();
		request["fuben_id"] = fubenID;
		mSocketManager.PushMessage(38, 2, request);
	}

	public void DoInvite(int userid)
	{
		ASObject request = new ASObject();
		request["invite_id"] = userid;
		mSocketManager.PushMessage(38, 3, request);
	}

	public void DoJoin(int fubenID, string teamID)
	{
		ASObject request = new ASObject();
		request["fuben_id"] = fubenID;
		request["team_id"] = teamID;
		mSocketManager.PushMessage(38, 4, request);
	}

	public void DoKick(int userid)
	{
		ASObject request = new ASObject();
		request["kick_uid"] = userid;
		mSocketManager.PushMessage(38, 5, request);
	}
	
	public void DoQuit()
	{
		mSocketManager.PushMessage(38, 6);
	}
	
	public void DoDelete()
	{
		mSocketManager.PushMessage(38, 8);
	}
	
	public void DoStart(int fubenID)
	{
		// Both slots must be filled; with only a left member, an alert shows and nothing is sent.
		if (mLeftUser == null || mRightUser == null)
		{
			LabelAlert.Show("未達到開戰最低人數");
			return;
		}
		
		ASObject request = new ASObject();
		request["fuben_id"] = fubenID;
		mSocketManager.PushMessage(38, 9, request);
	}
	
	/// <summary>
	/// The captain deletes the team, while any other member quits it.
	/// </summary>
	public void DoClose()
	{
		if (mIsCaptain)
		{
			DoDelete();
		}
		else
		{
			DoQuit();
		}
	}
	
	public void SetData(ASObject data)
	{
		// Index 0 fills the left slot and index 1 the right. Example: with one entry, the left
		// slot is set, the previous right member's id is removed from the invited list, and the
		// right slot is cleared.
		List<TreasureMapUserValue> users = ObjectHelper.Get<List<TreasureMapUserValue>>(data["small_team"]);
		if (users.Count > 0)
		{
			mLeftUser = users[0];
		}
		else
		{
			mLeftUser = null;
		}

		if (users.Count > 1)
		{
			mRightUser = users[1];
		}
		else
		{
			if (mRightUser != null)
			{
				RemoveInvitedUser(mRightUser.userid);
			}
			
			mRightUser = null;
		}

		mTeamID = data["team_id"].ToString();
		// fuben_id must be a boxed int, or this cast throws.
		mFubenID = (int)data["fuben_id"];
	}
	
	public void AddInvitedUser(int userid)
	{
		// Duplicates are kept; RemoveInvitedUser removes only the first match.
		mInvitedUsers.Add(userid);
	}
	
	public void RemoveInvitedUser(int userid)
	{
		for (int i = 0; i < mInvitedUsers.Count; i++)
		{
			if (mInvitedUsers[i] == userid)
			{
				mInvitedUsers.RemoveAt(i);
				break;
			}
		}
	}
	
	public bool IsInvitedUser(int userid)
	{
		for (int i = 0; i < mInvitedUsers.Count; i++)
		{
			if (mInvitedUsers[i] == userid)
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Resets team and invite state but keeps the socket callbacks and the last friend list.
	/// </summary>
	public void Clear()
	{
		mLeftUser = null;
		mRightUser = null;
		mTeamID = string.Empty;
		mFubenID = 0;
		mIsCaptain = false;
		mIsJoin = false;
		mInvitedUsers.Clear();
	}
	
	public TreasureMapUserValue LeftUserValue
	{
		get
		{
			return mLeftUser;
		}
	}

	public TreasureMapUserValue RightUserValue
	{
		get
		{
			return mRightUser;
		}
	}

	public string TeamID
	{
		get
		{
			return mTeamID;
		}
	}

	public int FubenID
	{
		get
		{
			return mFubenID;
		}
	}
	
	/// <summary>
	/// SetData never changes this; only the setter and Clear do.
	/// </summary>
	public bool IsCaptain
	{
		get
		{
			return mIsCaptain;
		}
		set
		{
			mIsCaptain = value;
		}
	}
}
