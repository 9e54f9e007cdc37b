/*
 * Keeps the reward center list and talks to the server through SocketManager with message group
 * 10, where sub-ids 1, 2 and 3 load the list, claim one reward by tid and claim all. The Do
 * methods push requests. The callbacks registered in the constructor update the shared collection,
 * turn off the city's RewardCenter indicator once the collection is empty, and notify observers
 * with InitSucceed, GetSucceed or GetAllSucceed. The collection stays null until the first
 * successful load.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 奖励中心model
/// </summary>
public class RewardCenterModel : Model
{
    /// <summary>
    /// 数据已失效
    /// </summary>
    public bool invalidate;

    private ListCollection mRewardCollection;
    private SocketManager mSocketManager;

    public RewardCenterModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(10, 1, InitCallback, true);
        mSocketManager.RegisterCallback(10, 2, GetCallback, true);
        mSocketManager.RegisterCallback(10, 3, GetAllCallback, true);
    }

    private void InitCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], false))
        {
            // A successful load clears invalidate, so later DoInitialize calls reuse this
            // collection until the flag is set again.
            invalidate = false;
            List<RewardCenterValue> lists = new List<RewardCenterValue>();
            ObjectHelper.SetValue(lists, response["awardList"]);
            mRewardCollection = new ListCollection(lists);
            NotifyAnObserver("InitSucceed", null);
        }
    }

    private void GetCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            // The claimed tid is read back from the request that DoGetReward sent, not from the
            // response.
            int tid = (int)request["tid"];
            // GetRewardByTID removes the first matching entry itself and returns its rewarddata.
            // When no entry matches, observers receive null.
            List<ResourceValue> rewardData = GetRewardByTID(tid);
            RemoveRewardByTID(tid);
            CheckCount();
            NotifyAnObserver("GetSucceed", rewardData);
        }
    }

    private void GetAllCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            // The collection is created only in InitCallback, so this relies on an earlier
            // successful load.
            mRewardCollection.Clear();
            CheckCount();
            NotifyAnObserver("GetAllSucceed", null);
        }
    }

    /// <summary>
    /// 检查领取数量，小于1时取消小红点
    /// </summary>
    private void CheckCount()
    {
        // This only turns the indicator off; nothing in this class turns it back on.
        if (mRewardCollection.Count == 0)
        {
            CityModel city = ModelManager.GetModel<CityModel>();
            city.UpdateVisible("RewardCenter", false);
        }
    }

    /// <summary>
    /// 根据tid获取奖励的资源
    /// </summary>
    /// <param name="tid"></param>
    /// <returns></returns>
    private List<ResourceValue> GetRewardByTID(int tid)
    {
        for (int i = 0; i < mRewardCollection.Count; i++)
        {
            RewardCenterValue val = mRewardCollection[i] as RewardCenterValue;
            if (val.tid == tid)
            {
                mRewardCollection.RemoveAt(i);
                return val.rewarddata;
            }
        }
        return null;
    }

    private void RemoveRewardByTID(int tid)
    {
        for (int i = 0; i < mRewardCollection.Count; i++)
        {
            RewardCenterValue val = mRewardCollection[i] as RewardCenterValue;
            if (val.tid == tid)
            {
                mRewardCollection.RemoveAt(i);
                return;
            }
        }
    }

    public void DoInitialize()
    {
        // For example, on first open mRewardCollection is null, so message 10/1 is sent and
        // InitSucceed later comes from InitCallback. On later opens with invalidate false,
        // InitSucceed fires immediately for the cached list.
        if (mRewardCollection == null || invalidate)
            mSocketManager.PushMessage(10, 1, null);
        else
            NotifyAnObserver("InitSucceed", null);
    }

    public void DoGetReward(int tid)
    {
        ASObject send = new ASObject();
        send["tid"] = tid;
        mSocketManager.PushMessage(10, 2, send);
    }

    public void DoGetAllReward()
    {
        mSocketManager.PushMessage(10, 3, null);
    }

    public ListCollection GetAllRewards()
    {
        return mRewardCollection;
    }
}
