/*
 * Sends and receives the consumption-rebate requests. The constructor registers handlers for
 * command pairs 25/6 and 25/7, the Do methods send those commands, and successful replies reach
 * observers under named events. Rewards and Index are filled by the controller for use when a
 * reward reply arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class AccConsumeModel : Model
{
    private SocketManager mSocketManager;

    private List<List<ResourceValue>> mRewards;
    private int mIndex;

    public AccConsumeModel()
    {
        mSocketManager = SocketManager.GetInstance();

        mSocketManager.RegisterCallback(25, 6, OnGetAccConsumeList);
        mSocketManager.RegisterCallback(25, 7, OnGetAccConsumeReward);
    }

    private void OnGetAccConsumeList(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            AccPayVO vo = ObjectHelper.Get<AccPayVO>(response);
            NotifyAnObserver("GetAccConsumeListResult", vo);
        }
    }

    public void DoGetAccConsumeListRequest()
    {
        mSocketManager.PushMessage(25, 6);
    }

    private void OnGetAccConsumeReward(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            // The controller must set Rewards and Index before the claim is sent, because the
            // popup shows the list stored at that index.
            List<ResourceValue> rvalue = Rewards[mIndex];
            RewardPopup.Show(rvalue);
            // The gold value echoed from the request is what observers compare against each row's
            // val.
            int val = (int)request["gold"];
            NotifyAnObserver("GetAccConsumeRewardResult", val);
        }
    }

    public void DoGetAccConsumeRewardRequest(ASObject obj)
    {
        mSocketManager.PushMessage(25, 7, obj);
    }

    public List<List<ResourceValue>> Rewards
    {
        get { return mRewards; }
        set { mRewards = value; }
    }

    public int Index
    {
        get { return mIndex; }
        set { mIndex = value; }
    }
}
