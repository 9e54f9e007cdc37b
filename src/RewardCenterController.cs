/*
 * Drives the reward center panel by observing RewardCenterModel. Start wires up the list and the
 * Get All and Close buttons, subscribes to the model's three notifications, then calls
 * DoInitialize, which answers with InitSucceed either from cached data or after a server reply. A
 * list item's event claims one entry and the button claims all of them. Each success notification
 * either refreshes the list or closes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 奖励中心界面控制器
/// </summary>
public class RewardCenterController : Controller
{
    private UIListContent mListContent;
    private UIButton mGetAllButton;
    private UIButton mCloseButton;
    private RewardCenterModel mModel;

    protected override void Start()
    {
        mListContent = UnityHelper.Get<UIListContent>(transform, "Center/ScrollView/ListContent");
        mGetAllButton = UnityHelper.GetButton(transform, "Center/GetAll");
        mCloseButton = UnityHelper.GetButton(transform, "Center/Close");
        // List items report clicks through this handler, and OnGetReward treats the event data as
        // a RewardCenterValue whatever the event type is.
        mListContent.eventHandler = OnGetReward;
        mListContent.ItemRenderer = Load("RewardCenterRender");
        EventDelegate.Add(mCloseButton.onClick, OnClose);
        EventDelegate.Add(mGetAllButton.onClick, OnGetAllReward);

        mModel = ModelManager.GetModel<RewardCenterModel>();
        mModel.AddObserver("InitSucceed", OnInitSucceed);
        mModel.AddObserver("GetSucceed", OnGetSucceed);
        mModel.AddObserver("GetAllSucceed", OnGetAllSucceed);

        // Observers are added before this call because DoInitialize notifies InitSucceed at once
        // when its cached list is still valid.
        mModel.DoInitialize();

    }

    protected override void OnDestroy()
    {
        // The model comes from ModelManager and is not owned by this panel, so its observers are
        // removed to stop callbacks into a destroyed panel. The null check covers destruction
        // before Start ran.
        if(mModel != null)
        {
            mModel.RemoveObserver("InitSucceed", OnInitSucceed);
            mModel.RemoveObserver("GetSucceed", OnGetSucceed);
            mModel.RemoveObserver("GetAllSucceed", OnGetAllSucceed);
            mModel = null;
        }
        base.OnDestroy();
    }

    private void OnInitSucceed(object data)
    {
        mListContent.DataProvider = mModel.GetAllRewards();
    }

    private void OnGetReward(string type, object data)
    {
        RewardCenterValue value = data as RewardCenterValue;
        mModel.DoGetReward(value.tid);
    }

    private void OnGetAllReward()
    {
        mModel.DoGetAllReward();
    }

    private void OnClose()
    {
        ModuleManager.Hide(gameObject, true);
    }

    private void OnGetSucceed(object data)
    {
        RewardPopup.Show(data as List<ResourceValue>, (EventHandler)null, string.Empty, 0, string.Empty);
        // The model has already taken the claimed entry out before notifying, so an empty
        // collection here means the last reward was claimed and the panel closes.
        if (mModel.GetAllRewards().Count == 0)
            ModuleManager.Hide(gameObject, true);
    }

    private void OnGetAllSucceed(object data)
    {
        Alert.Show("領取成功\n獎勵已經發放到背包中");
        ModuleManager.Hide(gameObject, true);
    }




}
