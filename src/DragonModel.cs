/*
 * Network model for smelting and recasting. Its constructor registers handlers for three replies,
 * it exposes the request senders, and it turns successful replies into observer notifications. A
 * recast request is sent twice in one flow, once as a preview and once to confirm. Both replies
 * arrive in OnStartRecast, which tells them apart only by the IsStart value the caller set before
 * sending, and which stores rewards and gold for readers.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragonModel : Model
{
    private SocketManager mSocketManager;

    private List<ResourceValue> mRewards;

    private int mGold;

    /// <summary>
    /// 0 marks a preview, and any other value a confirmed recast. Callers write it through IsStart
    /// before each request.
    /// </summary>
    private int mIsStart;

    /// <summary>
    /// The item being recast, set by the caller before the request and appended as the last entry
    /// of Rewards.
    /// </summary>
    private  ResourceValue mItem;
    public DragonModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(26, 1, OnSmeltList, true);
        mSocketManager.RegisterCallback(26, 3, OnStartSmelt, true);
        mSocketManager.RegisterCallback(26, 4, OnStartRecast, true);
    }

    /// <summary>
    /// The smelt list reply is registered, but nothing is done with it.
    /// </summary>
    private void OnSmeltList(ASObject response, ASObject request) { }

    public void DoSmeltListRequest()
    {
        mSocketManager.PushMessage(26, 1);
    }

    private void OnStartSmelt(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if(ActionResult.Check(response["actionResult"]))
        {
            List<ResourceValue> rewards = ObjectHelper.Get<List<ResourceValue>>(response["reward_info"]);
            // On success the reward list travels inside the notification. On failure, a message is
            // shown only when status is 0.
            NotifyAnObserver("StartSmeltResult",rewards);
        }else if(result.status == 0)
        {
            LabelAlert.Show(result.msg);
        }
    }

    public void DoStartSmeltRequest(ASObject obj)
    {
        mSocketManager.PushMessage(26, 3, obj);
    }

    private void OnStartRecast(ASObject response, ASObject request)
    {
        if(ActionResult.Check(response["actionResult"], true))
        {
            List<ResourceValue> rewards = ObjectHelper.Get<List<ResourceValue>>(response["reward_info"]);
            // Rewards is replaced with a new list on each successful reply.
            mRewards = new List<ResourceValue>();
            for (int i = 0; i < rewards.Count;i++ )
            {
                // Rewards with bid 9 get ctype "resource" before being stored.
                if(rewards[i].bid==9)
                {
                    rewards[i].ctype = "resource";
                }
                mRewards.Add(rewards[i]);
            }
            mRewards.Add(mItem);
            mGold  = (int)response["gold"];
            if(mIsStart ==0)
            {
                // StartRecastResult is the preview, handled by DragonRecastController.
                // IsStartRecastResult is the confirmation, handled by DragonController.
                NotifyAnObserver("StartRecastResult", null);
            }
            else
            {
                NotifyAnObserver("IsStartRecastResult", null);
            }

        }
       
    }

    public void DoStartRecastRequest(ASObject obj)
    {
       mSocketManager.PushMessage(26, 4, obj);
    }


    public List<ResourceValue> Rewards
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

    public int Gold
    {
        get
        {
            return mGold;
        }
    }

    public int IsStart
    {
        set
        {
            mIsStart = value;
        }
    }

    public ResourceValue Item
    {
        set{
            mItem = value;
        }
    }
}
