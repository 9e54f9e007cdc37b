/*
 * Sends four socket messages in the special-server group: info and award requests for new-server
 * and luxury rewards. Each reply handler checks actionResult, shows its msg in an alert on
 * failure, and on success notifies observers under a named event. Info replies tag every
 * ServiceGiftVO with type 1 (new server) or 2 (luxury). Award replies show a list from Rewards,
 * which the controller replaces on each commit.
 */
using System.Collections.Generic;

public class ServiceGiftModel : Model
{
	private SocketManager mSocketManager;
	/// <summary>
	/// One reward list per day at index day - 1; the controller's CommitData replaces it whole.
	/// </summary>
	private List<List<ResourceValue>> mRewards;

	public ServiceGiftModel()
	{
		mSocketManager = SocketManager.GetInstance();
		// Callbacks are registered once, when the model is constructed.
		mSocketManager.RegisterCallback((int)ServerMessageType.SPECIAL_SERVER, (int)SpecialServer.NEW_SERVER_INFO, OnNewServerInfo, true);
		mSocketManager.RegisterCallback((int)ServerMessageType.SPECIAL_SERVER, (int)SpecialServer.NEW_SERVER_AWARD, OnNewServerAward, true);
		mSocketManager.RegisterCallback((int)ServerMessageType.SPECIAL_SERVER, (int)SpecialServer.LUXURY_SERVER_INFO, OnLuxuryInfo, true);
		mSocketManager.RegisterCallback((int)ServerMessageType.SPECIAL_SERVER, (int)SpecialServer.LUXURY_SERVER_AWARD, OnLuxuryAward, true);
		mRewards = new List<List<ResourceValue>>();
	}

	private void OnLuxuryInfo(ASObject response, ASObject request)
	{
		ActionResult mReAction = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (mReAction.result == 1)
		{
			List<ServiceGiftVO> mList = ObjectHelper.Get<List<ServiceGiftVO>>(response["dayAwardList"]);
			for (int i = 0; i < mList.Count; i++)
			{
				// Type 2 marks luxury entries; the controller's red dot and claim matching rely on
				// it.
				mList[i].type = 2;
			}
			NotifyAnObserver("LuxuryInfoResult", mList);
		}
		else
		{
			Alert.Show(mReAction.msg);
		}
	}

	public void DoLuxuryInfoRequest()
	{
		mSocketManager.PushMessage((int)ServerMessageType.SPECIAL_SERVER, (int)SpecialServer.LUXURY_SERVER_INFO);
	}

	private void OnLuxuryAward(ASObject response, ASObject request)
	{
		// Award replies read actionResult from the whole response, while info replies read
		// response["actionResult"].
		ActionResult mReAction = ObjectHelper.Get<ActionResult>(response);
		if (mReAction.result == 1)
		{
			int mDay = (int)request["day"];
			// Day 4 reads index 3 of the list the controller last committed.
			List<ResourceValue> mReward = Rewards[mDay - 1];
			RewardPopup.Show(mReward);
			NotifyAnObserver("LuxuryAwardResult", mDay);
		}
		else
		{
			Alert.Show(mReAction.msg);
		}
	}

	public void DoLuxuryAwardRequest(ASObject obj)
	{
		mSocketManager.PushMessage((int)ServerMessageType.SPECIAL_SERVER, (int)SpecialServer.LUXURY_SERVER_AWARD, obj);
	}

	private void OnNewServerInfo(ASObject response, ASObject request)
	{
		//查看领取记录，去掉判定
		if (request.ContainsKey("type"))
		{
			// Replies to requests that carried a type key end here, with no event and no alert.
			return;
		}

		ActionResult mReAction = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (mReAction.result == 1)
		{
			
				List<ServiceGiftVO> mList = ObjectHelper.Get<List<ServiceGiftVO>>(response["dayAwardList"]);

                for (int i = 0; i < mList.Count; i++)
                {
                    mList[i].type = 1;
                 }
				NotifyAnObserver("NewServerInfoResult", mList);
		}
		else
		{
			Alert.Show(mReAction.msg);
		}
	}

	public void DoNewServerInfoRequest()
	{
		mSocketManager.PushMessage((int)ServerMessageType.SPECIAL_SERVER, (int)SpecialServer.NEW_SERVER_INFO);
	}

	private void OnNewServerAward(ASObject response, ASObject request)
	{
		ActionResult mReAction = ObjectHelper.Get<ActionResult>(response);
		if (mReAction.result == 1)
		{
			int mDay = (int)request["day"];
			List<ResourceValue> mReward = Rewards[mDay - 1];
			RewardPopup.Show(mReward);
			NotifyAnObserver("NewServerAwardResult", mDay);
		}
		else
		{
			Alert.Show(mReAction.msg);
		}
	}

	public void DoNewServerAwardRequest(ASObject obj)
	{
		mSocketManager.PushMessage((int)ServerMessageType.SPECIAL_SERVER, (int)SpecialServer.NEW_SERVER_AWARD, obj);
	}

	public List<List<ResourceValue>> Rewards
	{
		get
		{
			return mRewards;
		}
		set
		{
			mRewards = value;
		}
	}
}
