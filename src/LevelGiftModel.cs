/*
 * Handles level gift messages: 24/9 fetches the level list and 24/10 claims one level. The
 * controller sets Rewards and Index so that a successful claim can show the right reward list,
 * picked by mIndex, before passing the claimed level on to observers. A failure on either message
 * shows the server's msg in an Alert.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelGiftModel:Model
{
    private SocketManager mSocketManager;
    private List<List<ResourceValue>> mRewards;
    private int mIndex;

    public LevelGiftModel()
    {
            mSocketManager=SocketManager.GetInstance();
			mSocketManager.RegisterCallback(24, 9, OnLevelInfo);
			mSocketManager.RegisterCallback(24, 10, OnLevelGive);
            // Starts as an empty list until the controller supplies the per-level lists through
            // Rewards.
            mRewards=new List<List<ResourceValue>>();
    }

    private void OnLevelInfo(ASObject response,ASObject request)
    {
        ActionResult vo=ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if(vo.result == 1)
        {
            List<LevelGiftVO> data=ObjectHelper.Get<List<LevelGiftVO>>(response["levelAwardList"]);
			NotifyAnObserver("LevelInfoResult",data);
        } else 
        {
            Alert.Show(vo.msg);
        }
    }

    public void DoLevelInfoRequest()
    {
		mSocketManager.PushMessage(24, 9, null);
    }

    private void OnLevelGive(ASObject response,ASObject request)
    {
        ActionResult vo=ObjectHelper.Get<ActionResult>(response);

        if(vo.result == 1)
        {
            // The claimed level is read back from the request, not from the response.
            int val=(int)request["level"];

            // Relies on Index having been set to the claimed row before the request went out.
            List<ResourceValue> reward=mRewards[mIndex];

            RewardPopup.Show(reward);
            NotifyAnObserver("LevelGiveResult",val);
        } else 
        {
            Alert.Show(vo.msg);
        }
    }

    public void DoLevelGiveRequest(ASObject obj)
    {
		mSocketManager.PushMessage(24, 10, obj);
    }

    public List<List<ResourceValue>> Rewards
    {
        set
        {
            mRewards=value;
        }
        get
        {
            return mRewards;
        }
    }

    public int Index
    {
        set
        {
            mIndex=value;
        }
        get
        {
            return mIndex;
        }
    }
}
