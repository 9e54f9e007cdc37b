/*
 * Sends the gift list request and the gift claim request over the shared socket (messages 25/17
 * and 25/18) and turns successful replies into observer notifications. The claim reply does not
 * carry the reward: the handler shows the list at Rewards[Index], so a caller sets both before
 * sending a claim.
 */
using System.Collections.Generic;

public class AccPayGiftModel : Model
{
    private SocketManager mSocketManager;
    private List<List<ResourceValue>> mRewards;
    private int mIndex;

    public AccPayGiftModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(25, 17, OnGetAccPayGiftList, true);
        mSocketManager.RegisterCallback(25, 18, OnGetAccPayGiftReward, true);
    }

    void OnGetAccPayGiftList(ASObject response, ASObject request)
    {
        // The list reply is checked through its actionResult field, while the claim reply below
        // passes the whole response to Check.
        if (ActionResult.Check(response["actionResult"], true))
        {
            AccPayVO vo = ObjectHelper.Get<AccPayVO>(response);
            NotifyAnObserver("GetAccPayListResult", vo);
        }
    }

    public void DoGetAccPayGiftListRequest(ASObject obj)
    {
        mSocketManager.PushMessage(25, 17, obj);
    }

    void OnGetAccPayGiftReward(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            // The index set by the caller picks the reward, not anything in the reply; a null
            // Rewards or an out-of-range Index throws here.
            List<ResourceValue> rewards = Rewards[mIndex];
            RewardPopup.Show(rewards, null, string.Empty, 0, string.Empty);
            // Gold is read back from the original request and cast directly, so the request must
            // carry an int under "gold".
            int gold = (int)request["gold"];
            NotifyAnObserver("GetAccPayRewardResult", gold);
        }
    }

    public void DoGetAccPayRewardGiftRequest(ASObject obj)
    {
        mSocketManager.PushMessage(25, 18, obj);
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
