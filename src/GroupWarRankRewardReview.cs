/*
 * Shows group-war ranking rewards on two tabs, one for each reward_type value (1 and 2). Start
 * finds the child widgets, fills the list with type 1 rows and wires the three buttons. Each tab
 * click filters all XmlGvGPerson records again by the new reward_type, swaps the two button tints
 * and rewrites the tip text and colour. Closing destroys the panel and then raises OnClose.
 */
using System.Collections.Generic;

using UnityEngine;
using Object = UnityEngine.Object;

public class GroupWarRankRewardReview : UIScriptBehaviour
{
    private UILabel mTips;

    private UIButton mPlayerRank;
    private UIButton mFamilyRank;

    private UIListLayout mLayout;

    public VoidEventHandler OnClose;

    /// <summary>
    /// Holds the reward_type now on screen. It starts at 1, so Start fills the player tab, and the
    /// tab handlers compare against it so that clicking the tab already shown does nothing.
    /// </summary>
    private int type = 1;

    protected override void Start()
    {
        mTips = UnityHelper.GetLabel(transform, "Tips");
        mLayout = UnityHelper.Get<UIListLayout>(transform, "ScrollView/Layout");
        mLayout.ItemRenderer = AssetManager.LoadAtModule("GroupWarRankRewardRender", "GroupWar");
        mLayout.DataProvider = GetDataProvider(type);

        mPlayerRank = UnityHelper.GetButton(transform, "Player");
        mFamilyRank = UnityHelper.GetButton(transform, "Family");
        UIButton mClose = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(mPlayerRank.onClick, OnClickPlayerRank);
        EventDelegate.Add(mFamilyRank.onClick, OnClickFamilyRank);
        EventDelegate.Add(mClose.onClick, OnClickClose);

        // Only the family tint is set here. The player button keeps its prefab default, so the
        // opening look matches type 1.
        mFamilyRank.defaultColor = Color.gray;

        base.Start();
    }

    /// <summary>
    /// Scans every XmlGvGPerson record and keeps the ones whose reward_type equals type, in model
    /// order. A type with no matching record gives an empty collection.
    /// </summary>
    private ListCollection GetDataProvider(int type)
    {
        List<XmlGvGPerson> mData = XmlModel.GetAll<XmlGvGPerson>();
        ListCollection result = new ListCollection();
        for (int i = 0; i < mData.Count; i++)
        {
            if (mData[i].reward_type == type)
            {
                result.Add(mData[i]);
            }
        }
        return result;
    }

    private void OnClickPlayerRank()
    {
        if (type != 1)
        {
            type = 1;

            mPlayerRank.defaultColor = Color.white;
            mFamilyRank.defaultColor = Color.gray;

            mLayout.DataProvider = GetDataProvider(type);
            mTips.text = "本週六晚22點攻城戰結束後，個人總積分排行前30名的玩家可獲得：";
            mTips.color = Color.green;
        }
    }

    private void OnClickFamilyRank()
    {
        if (type != 2)
        {
            type = 2;

            mPlayerRank.defaultColor = Color.gray;
            mFamilyRank.defaultColor = Color.white;

            mLayout.DataProvider = GetDataProvider(type);
            mTips.text = "本週六晚22點攻城戰結束後，家族總積分排行前10名的家族全成員可獲得：";
            mTips.color = Color.cyan;
        }
    }

    private void OnClickClose()
    {
        // Unity runs Destroy at the end of the frame, so the OnClose callback below still runs
        // while this object exists.
        Destroy(gameObject);
        if (OnClose != null)
        {
            OnClose();
        }
    }
}
