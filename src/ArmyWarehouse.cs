/*
 * Drives a warehouse view with two panes: one lists stored rewards and the members, the other
 * moves items from a full reward list into an add list and gives them to one member. Every list,
 * and the amount dialog, reports through the single OnEvent switch, which moves counts between
 * mAllRewardList's items and mAdds, so an amount taken out of one is added to the other. Member
 * and log data arrive through model observers that are added in Start and removed in OnDestroy.
 * OnSure joins mAdds into an id:num string and sends it with the chosen member id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 军团仓库
/// </summary>
public class ArmyWarehouse : UIItemRenderer
{
    /// <summary>
    /// 军团仓库
    /// </summary>
    private Transform mWarehouseCanvas;

    /// <summary>
    /// 可分配成员
    /// </summary>
    private UIListContent mAllocationList;

    /// <summary>
    /// 奖励列表
    /// </summary>
    private UIListContent mRewardList;

    /// <summary>
    /// 分配记录按钮
    /// </summary>
    private UIButton mAllocationLogBtn;

    /// <summary>
    /// 军团Model
    /// </summary>
    private ArmyGroupModel mModel;

    /// <summary>
    /// 分配数量界面
    /// </summary>
    private AssignedAmountWin mAssigneWin;

    /// <summary>
    /// 接受者ID
    /// </summary>
    private int mSelAlloID;

    /// <summary>
    /// 军团奖励分配界面
    /// </summary>
    private Transform mAllocationCanvas;

    private UIListContent mAllRewardList;

    /// <summary>
    /// 分配物品列表
    /// </summary>
    private ListCollection mAdds;

    private ResourceValue mAddData;

    private UIListLayoutTiled mAddList;

    /// <summary>
    /// 返回按钮
    /// </summary>
    private UIButton mReturnBtn;

    /// <summary>
    /// 确定按钮
    /// </summary>
    private UIButton mSureBtn;

    /// <summary>
    /// 分配记录界面
    /// </summary>
    private AllocationLogWin mLogWin;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ArmyGroupModel>();

        mWarehouseCanvas = UnityHelper.Get<Transform>(transform, "WarehouseCanvas");
        UIPanel mScrollView = UnityHelper.Get<UIPanel>(mWarehouseCanvas, "ScrollView");
        mAllocationList = UnityHelper.Get<UIListContent>(mScrollView, "ListContent");
        mAllocationList.ItemRenderer = AssetManager.LoadAtModule("WarehouseMemberItemRenderer", "ArmyGroup");
        mAllocationList.eventHandler = OnEvent;
        mRewardList = UnityHelper.Get<UIListContent>(mWarehouseCanvas, "RewardCanvas/ScrollView/ListContent");
        mRewardList.ItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        mRewardList.eventHandler = OnEvent;
        mAllocationLogBtn = UnityHelper.GetButton(mWarehouseCanvas, "AllocationLogBtn");

        mAllocationCanvas = UnityHelper.Get<Transform>(transform, "AllocationCanvas");
        mAllRewardList = UnityHelper.Get<UIListContent>(mAllocationCanvas, "AllRewardCanvas/ScrollView/ListContent");
        mAllRewardList.ItemRenderer = AssetManager.LoadAtModule("AllRewardItemRenderer", "ArmyGroup");
        mAllRewardList.eventHandler = OnEvent;
        mAddList = UnityHelper.Get<UIListLayoutTiled>(mAllocationCanvas, "BomCanvas/ScrollView/ListContent");
        mAddList.ItemRenderer = AssetManager.LoadAtModule("AllocationAddItemRenderer", "ArmyGroup");
        mAddList.EventHandler = OnEvent;
        // mAdds starts empty as the add list's provider; CommitData replaces it with a new empty
        // collection each time data arrives.
        mAdds = new ListCollection();
        mAddList.DataProvider = mAdds;
        mReturnBtn = UnityHelper.GetButton(mAllocationCanvas, "ReturnBtn");
        mSureBtn = UnityHelper.GetButton(mAllocationCanvas, "SureBtn");

        // The amount dialog reports the chosen count back into OnEvent as Join_allocation_num.
        mAssigneWin = UnityHelper.Get<AssignedAmountWin>(transform, "AssignedAmountWin");
        mAssigneWin.eventHandler = OnEvent;

        mLogWin = UnityHelper.Get<AllocationLogWin>(transform, "AllocationLogWin");

        base.Start();

        // Both observers are removed in OnDestroy; member data comes back through the first and
        // log data through the second.
        mModel.AddObserver("Open_family_member_succ", OnShowMember);
        mModel.AddObserver("Get_give_data", OnShowLog);
        EventDelegate.Add(mReturnBtn.onClick, OnReturn);
        EventDelegate.Add(mSureBtn.onClick, OnSure);
        EventDelegate.Add(mAllocationLogBtn.onClick, OnLog);

        // Only the member list's scroll view is resized, and its top edge stays at the panel
        // origin: for 640*1920/1080 = 1137 the clip is 697 high, centred at y -348.5.
        float height = 640 * Screen.height / Screen.width;
        Vector4 baseClipRegion;
        baseClipRegion = new Vector4();
        Vector4 v4 = mScrollView.baseClipRegion;
        baseClipRegion.x = v4.x;
        baseClipRegion.z = v4.z;
        baseClipRegion.w = height - 440;
        baseClipRegion.y = -baseClipRegion.w/2;

        mScrollView.baseClipRegion = baseClipRegion;
    }

    private void OnDestroy()
    {
        // mModel is null if Start never ran, in which case no observers were added and none are
        // removed.
        if (mModel != null)
        {
            mModel.RemoveObserver("Open_family_member_succ", OnShowMember);
            mModel.RemoveObserver("Get_give_data", OnShowLog);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // Each new data set shows the warehouse pane and hides the allocation pane.
            mWarehouseCanvas.gameObject.SetActive(true);
            mAllocationCanvas.gameObject.SetActive(false);

            FamilyWarehouseValue w = mData as FamilyWarehouseValue;
            mData = w;

            ListCollection rewardList = new ListCollection();
            // Each stored item is turned into a display value with ToValue and put into a new
            // collection for the reward list.
            for (int i = 0; i < w.itemListVO.Count; i++)
            {
                rewardList.Add(w.itemListVO[i].ToValue());
            }
            mRewardList.DataProvider = rewardList;

            // The member request goes to the model; the reply fills the member list in
            // OnShowMember.
            mModel.OnOpenFamilyMember();
            // Any pending allocation is dropped by giving the add list a fresh empty collection.
            mAdds = new ListCollection();
            mAddList.DataProvider = mAdds;
        }
    }

    /// <summary>
    /// 事件
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnEvent(string type, object data)
    {
        switch (type)
        {
            case "clickGoodsItem":
                if (data != null)
                {
                    UIGoodsItemRenderer.ShowItem(data);
                }
                break;
            // data is the chosen member's id as an int; the full reward list is then built from
            // itemListVO.
            case "Open_warehouse_allocation"://打开分配界面
                {
                    FamilyWarehouseValue w = mData as FamilyWarehouseValue;

                    mSelAlloID = (int)data;

                    mWarehouseCanvas.gameObject.SetActive(false);
                    mAllocationCanvas.gameObject.SetActive(true);

                    mAllRewardList.DataProvider = new ListCollection(w.itemListVO);
                }
                break;
            case "Join_allocation"://添加分配项
                {
                    mAssigneWin.gameObject.SetActive(true);
                    // The picked item is kept in mAddData, and its current count becomes the
                    // dialog's maximum.
                    mAddData = data as ResourceValue;
                    mAssigneWin.Data = mAddData.num;
                }
                break;

            case "Join_allocation_num"://确定添加个数
                // The chosen amount leaves the picked item and joins mAdds: an entry with the same
                // id has its count raised and the method returns, otherwise a new entry copying
                // id, tid, bid and ctype is appended. For example, stock 10, adding 4 and then 3
                // leaves 3 in stock and one entry of 7.
                mAddData.num -= (int)data;
                mAllRewardList.DataProvider.UpdateItem(mAddData);
                for (int i = 0; i < mAdds.Count; i++)
                {
                    if (mAddData.id == (mAdds[i] as ResourceValue).id)
                    {
                        (mAdds[i] as ResourceValue).num += (int)data;
                        mAdds.UpdateItem(mAdds[i]);
                        return;
                    }
                }

                ResourceValue rValue = new ResourceValue();
                rValue.id = mAddData.id;
                rValue.num = (int)data;
                rValue.tid = mAddData.tid;
                rValue.bid = mAddData.bid;
                rValue.ctype = mAddData.ctype;
                mAdds.Add(rValue);
                mAddList.DataProvider = mAdds;
                break;

            case "Cancel_allocation":
                {
                    // Cancelling gives the entry's whole count back to the first reward item with
                    // the same id and then removes the entry from mAdds; with 3 left and an entry
                    // of 7, the item returns to 10.
                    ResourceValue removeData = data as ResourceValue;
                    for (int i = 0; i < mAllRewardList.DataProvider.Count; i++)
                    {
                        ResourceValue compareValue = mAllRewardList.DataProvider[i] as ResourceValue;
                        if (removeData.id == compareValue.id)
                        {
                            compareValue.num += removeData.num;
                            mAllRewardList.DataProvider.UpdateItem(compareValue);
                            break;
                        }
                    }

                    mAdds.Remove(removeData);
                    mAddList.DataProvider = mAdds;
                }                
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 显示军团成员
    /// </summary>
    /// <param name="data"></param>
    private void OnShowMember(object data)
    {
        mAllocationList.DataProvider = data as ListCollection;
    }

    /// <summary>
    /// 显示记录
    /// </summary>
    /// <param name="data"></param>
    private void OnShowLog(object data) 
    {
        mLogWin.gameObject.SetActive(true);
        mLogWin.Data=data;
    }

    /// <summary>
    /// 返回
    /// </summary>
    private void OnReturn()
    {
        mWarehouseCanvas.gameObject.SetActive(true);
        mAllocationCanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// 分配
    /// </summary>
    private void OnSure()
    {
        // mSelAlloID is the member chosen when the allocation pane was opened.
        ASObject obj = new ASObject();

        obj["to_userid"] = mSelAlloID;
        string reward_str = string.Empty;
        // Pairs are joined with commas in mAdds order, so entries 101 x7 and 205 x2 give
        // 101:7,205:2; with no entries the string stays empty and is still sent.
        for (int i = 0; i < mAdds.Count; i++)
        {
            ResourceValue addValue = mAdds[i] as ResourceValue;
            if (reward_str != string.Empty)
            {
                reward_str += ",";
            }
            string temp = reward_str;
            reward_str = temp + addValue.id + ":" + addValue.num;
        }
        obj["reward_str"] = reward_str;
        mModel.OnGiveItemPlayer(obj);
    }

    /// <summary>
    /// 分配记录
    /// </summary>
    private void OnLog() 
    {
        // The log window opens in OnShowLog once the model's reply arrives.
        mModel.OnGetGiveData();
    }
}
