/*
 * Shows the temple panel's level, total build score, remaining build needed and contribution cost,
 * with a button to go to the temple. Setting Data only stores the value and raises a flag; the
 * next Update runs CommitData once, so several sets within one frame render only the last. The go
 * button raises Call_on_temple with the level through eventHandler, and OverTemple disables the
 * button afterwards.
 */
using UnityEngine;

/// <summary>
/// 靖国神社
/// </summary>
public class ArmyYasukuniWin : MonoBehaviour
{
    /// <summary>
    /// Lv
    /// </summary>
    public UILabel lvLabel;

    /// <summary>
    /// 建设度
    /// </summary>
    public UILabel buildingInfo;

    /// <summary>
    /// 消耗
    /// </summary>
    public UILabel expendLabel;

    /// <summary>
    /// 达成奖励
    /// </summary>
    public UIButton rewardBtn;

    /// <summary>
    /// 转向靖国神社
    /// </summary>
    public UIButton yasukuniBtn;

    /// <summary>
    /// 达成奖励列表界面
    /// </summary>
    public RewardTipCanvas rewardTipCanvas;

    private bool mInvalidData;

    private object mData;

    public TypeEventHandler eventHandler;

    private EventHandler mCloseHandler;

    private void Start()
    {
        EventDelegate.Add(rewardBtn.onClick, OnReward);
        EventDelegate.Add(yasukuniBtn.onClick, OnYasukuni);

        rewardTipCanvas.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (mInvalidData)
        {
            // The flag is cleared before CommitData, so a Data set during the commit is rendered
            // on the next frame.
            mInvalidData = false;
            CommitData();
        }
    }

    public object Data
    {
        set
        {
            mData = value;
            mInvalidData = true;
        }
    }

    private void CommitData()
    {
        if (mData != null)
        {
            FamilyTeachInfoValue info = mData as FamilyTeachInfoValue;            
            ArmyGroupModel mModel = ModelManager.GetModel<ArmyGroupModel>();

            lvLabel.text = "Lv." + info.lv;
            string nextLvUp;
            // For max 800 and cur 800 the label shows MAX; for cur 650 it shows 150.
            if (info.max - info.cur != 0)
            {
                nextLvUp = (info.max - info.cur).ToString();
            }
            else
            {
                nextLvUp = "MAX";
            }
            buildingInfo.text = "[ffc900]總建設度：[-]" + mModel.MyFamilyData.familyInfo.allscore + "\n" + "[ffc900]升級所需：[-]" + nextLvUp;
            // The contribution cost is looked up in the temple table keyed by the current level.
            expendLabel.text = "[00FF06]消耗個人貢獻：[-]" + "[00FF06]" + XmlModel.Get<XmlBpTemple>(info.lv).gx_cost + "[-]";

            // This is checked again on every commit, so it can turn back on a button that
            // OverTemple turned off.
            if (mModel.MyFamilyData.temple == (int)bp_temple_type.bp_temple_type_1)
            {
                yasukuniBtn.isEnabled = false;
            }
            else
            {
                yasukuniBtn.isEnabled = true;
            }
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        if (mCloseHandler != null)
        {
            mCloseHandler(mData);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 关闭处理
    /// </summary>
    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }

    /// <summary>
    /// 打开达成奖励界面
    /// </summary>
    private void OnReward()
    {
        AudioManager.PlayButtonSound();
        rewardTipCanvas.gameObject.SetActive(true);
    }

    /// <summary>
    /// 转向靖国神社
    /// </summary>
    private void OnYasukuni()
    {
        FamilyTeachInfoValue info = mData as FamilyTeachInfoValue;
        // mData must be a FamilyTeachInfoValue and eventHandler must be set before this is
        // clicked.
        eventHandler("Call_on_temple",info.lv);
    }

    /// <summary>
    /// 已经跳转到神社
    /// </summary>
    public void OverTemple()
    {
        AudioManager.PlayButtonSound();
        yasukuniBtn.isEnabled = false;
    }
}
