/*
 * Loads the share reward list and claims rewards over the socket. Init replies are sorted into the
 * item collection. On the first fill the collection is replaced and InitSucceed is raised; later
 * replies only update matching items in place. A claim stores its sid so the reply can mark that
 * item as claimed after the reward popup shows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShareBlissModel : Model, IModel, IShareBlissModel
{
    public static string InitSucceed = "InitSucceed";
    public static string GetRewardSucceed = "GetRewardSucceed";

    private SocketManager mSocket;
    private ShareBlissValue mData;
    /// <summary>
    /// Sid of the latest claim request; UpdateRewardState matches against it, so overlapping claims
    /// mark only the last one.
    /// </summary>
    private int mSid;
    public ListCollection mShareBlissItemListCollection;
    public ShareBlissModel()
    {
        mSocket = SocketManager.GetInstance();
        mSocket.RegisterCallback(24, 25, InitCallback, true);
        mSocket.RegisterCallback(24, 26, GetRewardCallback, true);
        mShareBlissItemListCollection = new ListCollection();
    }

    private void InitCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            mData = ObjectHelper.Get<ShareBlissValue>(response);
            UpdateShareBlissItemCollection();
        }
    }

    private void GetRewardCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            var result = ObjectHelper.Get<List<ResourceValue>>(response["rewardinfo"]);
            RewardPopup.Show(result);
            UpdateRewardState();
        }
    }

    private void UpdateRewardState()
    {
        for (int i = 0; i < mShareBlissItemListCollection.Count; i++)
        {
            ShareBlissItemValue value = mShareBlissItemListCollection[i] as ShareBlissItemValue;
            if (value.sid == mSid)
            {
                // hget 2 is the state that is placed last when the list is sorted; the item is
                // changed in place and passed to UpdateItem.
                value.hget = 2;
                mShareBlissItemListCollection.UpdateItem(value);
            }
        }
    }

    private void UpdateShareBlissItemCollection()
    {
        var list = new ListCollection();

        // Order is hget 1, then 0, then 2, and entries with any other hget are dropped, e.g.
        // states [0, 2, 1] come out as 1, 0, 2.
        for (int i = 0; i < mData.listInfo.Count; i++)
        {
            if (mData.listInfo[i].hget == 1) list.Add(mData.listInfo[i]);
        }
        for (int i = 0; i < mData.listInfo.Count; i++)
        {
            if (mData.listInfo[i].hget == 0) list.Add(mData.listInfo[i]);
        }
        for (int i = 0; i < mData.listInfo.Count; i++)
        {
            if (mData.listInfo[i].hget == 2) list.Add(mData.listInfo[i]);
        }
        // Once filled, only hget and cur_num are copied onto entries whose sid already exists; new
        // sids are not added and no event is raised.
        if (mShareBlissItemListCollection.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                ShareBlissItemValue data1 = list[i] as ShareBlissItemValue;
                for (int j = 0; j < mShareBlissItemListCollection.Count; j++)
                {
                    ShareBlissItemValue data2 = mShareBlissItemListCollection[j] as ShareBlissItemValue;
                    if (data1.sid == data2.sid)
                    {
                        data2.hget = data1.hget;
                        data2.cur_num = data1.cur_num;
                        mShareBlissItemListCollection.UpdateItem(data2);
                    }
                }
            }
        }
        else
        {
            // An empty collection, at start or after the controller clears it, is swapped for the
            // sorted list.
            mShareBlissItemListCollection = list;
            NotifyAnObserver(InitSucceed, null);
        }
    }

    public ShareBlissValue Data
    {
        get { return mData; }
    }

    public ListCollection ShareBlissItemListCollection
    {
        get { return mShareBlissItemListCollection; }
    }

    public void DoInitialize()
    {
        mSocket.PushMessage(24, 25, null);
    }

    public void DoGetReward(int sid)
    {
        mSid = sid;
        ASObject request = new ASObject();
        request["sid"] = sid;
        mSocket.PushMessage(24, 26, request);
    }
}
