/*
 * Plays mining messages into a text list one at a time, 1.5 seconds apart, and shows the list only
 * when stat is 1. CommitData starts a delayed chain and DelayCallAddText advances it; each step
 * checks mChainId so that only the newest chain continues.
 */
using UnityEngine;

public class DiamondBattleDescCanvas : UIScriptBehaviour
{
    UITextList mTextList;

    /// <summary>
    /// Messages still to add. It counts down from msgList.Count to 0.
    /// </summary>
    int mTextIndex = 0;
    int mChainId = 0;
    protected override void Start()
    {
        mTextList = UnityHelper.Get<UITextList>(transform, "TextList");
        base.Start();
    }

    void DelayCallAddText()
    {
        DiamondBattleMsgVO tmpVal = (DiamondBattleMsgVO)mData;
        // The index Count - mTextIndex walks from the oldest message: with 3 messages it reads 0,
        // then 1, then 2.
        mTextList.Add(tmpVal.msgList[tmpVal.msgList.Count - mTextIndex].record);
        mTextIndex--;
        int chainId = mChainId;
        if (mTextIndex > 0) UIDelayCall.Begin(this.gameObject, 1.5f, () => { if (chainId == mChainId) DelayCallAddText(); });
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            DiamondBattleMsgVO tmpVal = (DiamondBattleMsgVO)mData;
            // A second CommitData while a chain is still running resets the counter and starts a
            // new delayed chain; the earlier chain ends at its next step.
            mTextIndex = tmpVal.msgList.Count;
            int chainId = ++mChainId;
            if (mTextIndex > 0) UIDelayCall.Begin(this.gameObject, 1.5f, () => { if (chainId == mChainId) DelayCallAddText(); });
            OnSetDesc(tmpVal.stat);
        }
    }

    public void OnSetDesc(int ac)
    {
        if (ac == 1)
        {
            mTextList.gameObject.SetActive(true);
        }
        else
        {
            mTextList.gameObject.SetActive(false);
        }
    }
}
