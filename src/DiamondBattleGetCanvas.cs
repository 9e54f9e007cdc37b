/*
 * Runs the mining countdown for one mine and ends the round. CommitData resets state, may schedule
 * SendItem, and starts TimeHandler ticking. The controller's OnStopTime then either stores rewards
 * to show after the countdown or ends the round at once. Every end path fires GetReward, which the
 * controller handles by closing this canvas and refreshing the info.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondBattleGetCanvas : UIScriptBehaviour
{
    UILabel mLblDesc = null;
    UIButton mBtnReturn;

    /// <summary>
    /// Ticks left. It is set to time + 1, so with time 30 it reaches -1 on the 32nd tick.
    /// </summary>
    int mTime = 0;
    /// <summary>
    /// Ticks counted after the countdown passes zero; when it reaches 3 the return button appears.
    /// </summary>
    int mReturnTime = 0;

    List<ResourceValue> mReward;

    protected override void Start()
    {
        mLblDesc = UnityHelper.GetLabel(transform, "LabelDesc");
        mBtnReturn = UnityHelper.GetButton(transform, "BtnReturn");
        mBtnReturn.gameObject.SetActive(false);
        mBtnReturn.transform.localPosition = new Vector3(mBtnReturn.transform.localPosition.x,
            Config.RealHeight / 2 - 50);
        EventDelegate.Add(mBtnReturn.onClick, OnClickReturn);
        base.Start();
    }

    void OnClickReturn()
    {
        onTrigger("GetReward", null);
    }

    void OnSendItem()
    {
        onTrigger("SendItem", mData);
    }

    void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mReturnTime = 0;
            DiamondBattleMineVal tmpVal = (DiamondBattleMineVal)mData;
            // outLine 0 schedules SendItem after 3 seconds, which asks the controller to send a
            // match request.
            if (tmpVal.outLine == 0)
            {
                UIDelayCall.Begin(transform.gameObject, 3, OnSendItem);
            }
            // Any running countdown is stopped before a new one starts; with time 0 or less no new
            // one is started.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            if (tmpVal.time > 0)
            {
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1, -1);
            }
            mLblDesc.text = string.Empty;
            mLblDesc.MakePixelPerfect();
            mTime = tmpVal.time+1;
            mBtnReturn.gameObject.SetActive(false);
        }
    }
    void TimeHandler()
    {
        mTime--;
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();
        if (mTime < 0)
        {
            mLblDesc.text = string.Empty;
            mLblDesc.MakePixelPerfect();
            OnGetReward();
            mReturnTime ++;
            if (mReturnTime == 3) mBtnReturn.gameObject.SetActive(true);
        }
    }

    void OnGetReward()
    {
        // While no rewards are stored, the timer keeps ticking and only mReturnTime grows.
        if (mReward == null) return;
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        RewardPopup.Show(mReward, CloseHand);
    }

    void CloseHand(object sender)
    {
        transform.gameObject.SetActive(false);
        mReward = null;
        // Closing the reward popup deactivates this canvas, clears the rewards and ends the round.
        onTrigger("GetReward", null);
    }

    public void OnStopTime(object data)
    {
        ASObject dataObj = data as ASObject;
        int win = (int)dataObj["win"];
        if (win == 3)
        {
            mReward = (List<ResourceValue>)dataObj["rewards"];
        }
        else
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            onTrigger("GetReward", null);
        }
    }
}
