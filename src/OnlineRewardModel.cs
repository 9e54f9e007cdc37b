/*
 * Fetches and claims online rewards over socket module 23, with command 1 for the award list and
 * command 2 for a claim. The list handler caches the awards in mReward, and the claim handler
 * shows that cache in a reward popup, so the list must have arrived before a claim succeeds.
 */
using System.Collections.Generic;

public class OnlineRewardModel : Model
{
	private SocketManager mSocketManager;
	private List<ResourceValue> mReward;

	public OnlineRewardModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(23, 1, OnGetOnlineAwardList, true);
		mSocketManager.RegisterCallback(23, 2, OnGetOnlineAwardGive, true);
	}

	private void OnGetOnlineAwardList(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (result.result == 1)
		{
			OnlineRewardVO data = ObjectHelper.Get<OnlineRewardVO>(response["awardList"]);
			mReward = data.online_award;
			NotifyAnObserver("GetOnlineAwardListResult", data);
		}
		else
		{
			Alert.Show(result.msg);
		}
	}

	public void DoGetOnlineAwardListRequest()
	{
		mSocketManager.PushMessage(23, 1);
	}

	private void OnGetOnlineAwardGive(ASObject response, ASObject request)
	{	
		// Here the whole response is read as the result, not its "actionResult" entry.
		ActionResult result = ObjectHelper.Get<ActionResult>(response);

		if (result.result == 1)
		{
			RewardPopup.Show(mReward);
			// Example: a claim with id 3 refetches the list for the next award, while id 7 tells
			// observers the claims are finished.
			if ((int)request["id"] < 7)
			{
				DoGetOnlineAwardListRequest();
			}
			else
			{
				NotifyAnObserver("GetOnlineAwardGiveResult",null);
			}
			NavigationHelper.RemoveFlag("OnlineReward");
		}
		else
		{
			Alert.Show(result.msg);
		}
	}

	public void DoGetOnlineAwardGiveRequest(ASObject obj)
	{
		mSocketManager.PushMessage(23, 2, obj);
	}
}
