using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Socket model for the top-up event. Command (25,4) fetches the list and (25,5) claims a
/// milestone.
/// </summary>
public class AccPayModel : Model
{
    private SocketManager mSocketManager;

    private List<List<ResourceValue>> mRewards;
    private int mIndex;

    public AccPayModel()
    {
        mSocketManager = SocketManager.GetInstance();

        mSocketManager.RegisterCallback(25, 4, OnGetAccPayList);
        mSocketManager.RegisterCallback(25, 5, OnGetAccPayReward);
    }

    private void OnGetAccPayList(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            AccPayVO vo = ObjectHelper.Get<AccPayVO>(response);
            NotifyAnObserver("GetAccPayListResult", vo);
        }
    }

    public void DoGetAccPayListRequest(ASObject obj)
    {
        mSocketManager.PushMessage(25, 4, obj);
    }
    private void OnGetAccPayReward(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            // Index and Rewards were set by the controller, when the claim was sent and when the
            // list was last committed.
            List<ResourceValue> rvalue = Rewards[mIndex];
            RewardPopup.Show(rvalue);
            // The claimed row is identified by the "gold" value echoed from the request.
            int val = (int)request["gold"];
            NotifyAnObserver("GetAccPayRewardResult", val);
        }
    }

    public void DoGetAccPayRewardRequest(ASObject obj)
    {
        mSocketManager.PushMessage(25, 5, obj);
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
