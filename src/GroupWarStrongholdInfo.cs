/*
 * Shows a city's reward items and its list of sign-ups, and lets the player sign up. Start finds
 * the child widgets and registers two model observers, which OnDestroy removes. CommitData reads
 * the city id from mData, fills reward renderers from that city's reward string and asks the model
 * for the sign list. Model notifications then refill the sign list or, after a successful sign-up,
 * hide the confirm button and request the list again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GroupWarStrongholdInfo : UIScriptBehaviour
{
    private UIGrid mGrid;
    /// <summary>
    /// Pool of reward renderers that only grows; CommitData reuses it on each call and hides the
    /// surplus.
    /// </summary>
    private List<UIGoodsItemRenderer> mGoods;
    private GameObject mRender;
    private GameObject mConfirm;
    private UIListLayout mLayout;
    private GroupWarModel mModel;

    protected override void Start()
    {
        mGrid = UnityHelper.Get<UIGrid>(transform, "Reward/ScrollView/Grid");
        mGoods = new List<UIGoodsItemRenderer>();
        mRender = AssetManager.LoadAtControls("GoodsItemRenderer");
        mConfirm = UnityHelper.GetObject(transform, "Confirm");
        mLayout = UnityHelper.Get<UIListLayout>(transform, "SignList/ScrollView/Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("GroupWarStrongholdSignRender", "GroupWar");
        mModel = ModelManager.GetModel<GroupWarModel>();
        // These observers stay registered while the panel is only hidden and are removed in
        // OnDestroy.
        mModel.AddObserver("GetStrongholdSignSucceed", OnGetSignSucceed);
        mModel.AddObserver("StrongholdSignSucceed", OnSignSucceed);

        UIButton confirmBtn = mConfirm.GetComponent<UIButton>();
        UIButton closeBtn = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(confirmBtn.onClick, OnClickConfirm);
        EventDelegate.Add(closeBtn.onClick, OnClickClose);
        base.Start();
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetStrongholdSignSucceed", OnGetSignSucceed);
            mModel.RemoveObserver("StrongholdSignSucceed", OnSignSucceed);
            mModel = null;
        }
    }

    /// <summary>
    /// mData must be a GroupWarBuildingInfoValue here, since its cityid is read without a null
    /// check.
    /// </summary>
    protected override void CommitData()
    {
        GroupWarBuildingInfoValue buildingInfo = mData as GroupWarBuildingInfoValue;
        XmlGvGCity xmlGvGCity = XmlModel.Get<XmlGvGCity>(buildingInfo.cityid);
        if (xmlGvGCity != null)
        {
            // Entries are split on '|' and fields on ':' as bid:id:num, so "1:2:3|4:5:6" yields
            // two items, the first with bid 1, id 2, num 3.
            string[] reward = xmlGvGCity.city_reward.Split('|');
            // Starting at the current pool size creates only the missing renderers, so with 3
            // pooled and 5 rewards, 2 are added.
            for (int i = mGoods.Count; i < reward.Length; ++i)
            {
                GameObject goods = NGUITools.AddChild(mGrid.gameObject, mRender);
                UIGoodsItemRenderer goodsRenderer = goods.GetComponent<UIGoodsItemRenderer>();
                goodsRenderer.eventHandler = this.OnClickGoods;
                mGoods.Add(goodsRenderer);
            }
            mGrid.repositionNow = true;
            for (int i = 0; i < mGoods.Count; ++i)
            {
                if (i < reward.Length)
                {
                    string[] tempItem = reward[i].Split(':');
                    ResourceValue resource = new ResourceValue();
                    resource.bid = int.Parse(tempItem[0]);
                    resource.id = int.Parse(tempItem[1]);
                    resource.num = int.Parse(tempItem[2]);
                    mGoods[i].Data = resource.ToValueByBID();
                    mGoods[i].gameObject.SetActive(true);
                }
                else
                {
                    mGoods[i].gameObject.SetActive(false);
                }
            }
        }
        // The confirm button shows only when FinalSignStatus equals 1.
        mConfirm.SetActive(mModel.FinalSignStatus == 1);
        // The reply arrives through the "GetStrongholdSignSucceed" notification handled by
        // OnGetSignSucceed.
        mModel.DoGetFinal2(buildingInfo.cityid, 3, 1, string.Empty);
    }

    private void OnGetSignSucceed(object data)
    {
        GroupWarSigndataValue value = data as GroupWarSigndataValue;
        // Each reply replaces the whole data provider instead of merging entries.
        mLayout.DataProvider = new ListCollection((System.Collections.ICollection)value.signInfo);
    }

    private void OnSignSucceed(object data)
    {
        GroupWarBuildingInfoValue buildingInfo = mData as GroupWarBuildingInfoValue;
        mConfirm.SetActive(false);
        // Re-requests with the same arguments as CommitData so the refreshed list includes the new
        // sign-up.
        mModel.DoGetFinal2(buildingInfo.cityid, 3, 1, string.Empty);
    }

    private void OnClickGoods(string type, object data)
    {
        UIGoodsItemRenderer.ShowItem(data);
    }

    private void OnClickConfirm()
    {
        GroupWarBuildingInfoValue buildingInfo = mData as GroupWarBuildingInfoValue;
        mModel.DoSignFinal2(buildingInfo.cityid);
    }

    private void OnClickClose()
    {
        // Closing only deactivates the panel, so the pooled renderers and observers are kept.
        gameObject.SetActive(false);
    }
}
