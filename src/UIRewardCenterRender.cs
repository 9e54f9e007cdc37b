/*
 * Renders one reward center entry: its title, content, award time and a scrollable grid of reward
 * icons, plus a button that reports the entry to the list owner as a GetReward event. Icon
 * renderers are pooled in mRenders. CommitData creates only as many as the entry needs beyond
 * those already built, and hides the extra ones when an entry has fewer rewards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
///  奖励中心项
/// </summary>
public class UIRewardCenterRender : UIItemRenderer
{
    private UILabel mTitle;
    private UILabel mTime;
    private UIButton mButton;
    private UILabel mDescription;
    private UIGrid mGrid;
    private UIScrollView mScrollView;

    private List<UIGoodsItemRenderer> mRenders;


    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mTime = UnityHelper.GetLabel(transform, "Time");
        mDescription = UnityHelper.GetLabel(transform, "Description");
        mButton = UnityHelper.GetButton(transform, "Button");
        mGrid = UnityHelper.Get<UIGrid>(transform, "ScrollView/Grid");
        mScrollView = UnityHelper.Get<UIScrollView>(transform, "ScrollView");
        mRenders = new List<UIGoodsItemRenderer>();
        EventDelegate.Add(mButton.onClick, OnGetReward);
        base.Start();
    }

    protected override void CommitData()
    {
        RewardCenterValue value = mData as RewardCenterValue;
        if(value != null)
        {
            mTitle.text = value.title;
            mDescription.text = value.content;
            System.DateTime time = TimeHelper.GetTime(value.mtime);
            // Minutes and seconds are dropped, and the fields are not zero-padded.
            mTime.text = "發獎時間: " + time.Year + "年" + time.Month + "月" + time.Day + "日" + time.Hour + "時";

            // For example, with 3 pooled renderers and an entry of 5 rewards, two more are
            // created. A later entry of 2 rewards creates none, reuses the first two and hides the
            // other three in the next loop.
            for (int i = mRenders.Count; i < value.rewarddata.Count; i++)
            {
                GameObject source = AssetManager.LoadAtControls("GoodsItemRenderer");
                GameObject inns = (GameObject)Instantiate(source);
                inns.transform.parent = mGrid.transform;
                inns.transform.localScale = Vector3.one;
                // Removing the drag and collider components leaves the icons without click or drag
                // handling.
                Destroy(inns.GetComponent<UIDragScrollView>());
                Destroy(inns.GetComponent<BoxCollider>());
                UIGoodsItemRenderer render = inns.GetComponent<UIGoodsItemRenderer>();
                mRenders.Add(render);
            }

            for (int i = 0; i < mRenders.Count; i++)
            {
                mRenders[i].gameObject.SetActive(i < value.rewarddata.Count);
                if (i < value.rewarddata.Count)
                {
                    mRenders[i].Data = value.rewarddata[i].ToValue();
                }
            }
            mGrid.Reposition();
            // Repositioning the grid and resetting the scroll view stop a reused row from keeping
            // the previous entry's layout and scroll offset.
            mScrollView.ResetPosition();
        }
    }

    private void OnGetReward()
    {
        if(eventHandler != null)
        {
            // The owning list passes this to RewardCenterController.OnGetReward, which reads the
            // tid from mData.
            eventHandler("GetReward", mData);
        }
    }
}
