/*
 * Shows one activity button with a red dot and an optional countdown before the activity opens.
 * CommitData copies the icons and the red-dot state from a MoreActivityBtnValue. A positive
 * remainingTime disables the button and starts UpdataNoWarTime, which redraws the remaining time
 * and re-registers itself as a one-second timer until the count drops below zero, then enables the
 * button. The NoOpen sprite is set to match the countdown label's visibility, and OnDestroy
 * removes the timer.
 */
using UnityEngine;

public class UIArmyActivityBtnItemRenderer: UIItemRenderer
{

    private UIButton mActivityIcon;
    private UILabel mActivityName;
   
    private UISprite mRedDot;
    private UILabel mRemainingTime;
    private UISprite mNoOpen;
    /// <summary>
    /// Seconds left before opening, reduced by one on each UpdataNoWarTime call.
    /// </summary>
    private int remainingTime;


    protected override void Start()
    {
        mActivityIcon = UnityHelper.GetButton(transform, "ActivityIcon");
        mActivityName = UnityHelper.GetLabel(transform, "ActivityName");
       
        mRedDot = UnityHelper.GetSprite(transform, "RedDot");

        mRemainingTime = UnityHelper.GetLabel(transform, "RemainingTime");
        mNoOpen = UnityHelper.GetSprite(transform, "NoOpen");

        mActivityName.text = string.Empty;
        base.Start();
        EventDelegate.Add(mActivityIcon.onClick, OnClick);
    }

    void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
    }
    void OnClick() {
        MoreActivityBtnValue activityInfo = mData as MoreActivityBtnValue;
        eventHandler("Click_activity_button", activityInfo);
    }
    protected override void CommitData()
    {
        if (mData != null)
        {
            MoreActivityBtnValue activityInfo = mData as MoreActivityBtnValue;
            mActivityIcon.normalSprite = activityInfo.activityIcon;
            mActivityIcon.disabledSprite = activityInfo.activityDisableIcon;
           

            mRedDot.gameObject.SetActive(activityInfo.status == 1);

           

           
          
            if (activityInfo.remainingTime > 0)
            {
                mActivityIcon.isEnabled = false;
                mRemainingTime.gameObject.SetActive(true);
                remainingTime = activityInfo.remainingTime;
                UpdataNoWarTime();
            }
            else
            {
                // Stops any countdown still running from earlier data this renderer displayed.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
                mActivityIcon.isEnabled = true;
                mRemainingTime.gameObject.SetActive(false);
            }
            mNoOpen.gameObject.SetActive(mRemainingTime.gameObject.activeSelf);
           
          
        }
    }
    public void UpdataNoWarTime()
    {
        mRemainingTime.text = TimeHelper.GetStringToChineseNoSecond(remainingTime) + "後開放";
        // The decrement comes after drawing. With remainingTime 2, the ticks draw 2, then 1, then
        // 0, and that third tick drops the count to -1, hides the label and enables the button.
        remainingTime--;
        if (remainingTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
            if (mRemainingTime != null)
            {
                mRemainingTime.gameObject.SetActive(false);
            }
            mActivityIcon.isEnabled = true;
        }
        else
        {
            // Removing before adding means repeated calls, including the first one from
            // CommitData, do not stack timer registrations.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataNoWarTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdataNoWarTime, 1.0f, -1);
            if (mRemainingTime != null)
            {
                mRemainingTime.gameObject.SetActive(true);
            }
            mActivityIcon.isEnabled = false;
        }
        mNoOpen.gameObject.SetActive(mRemainingTime.gameObject.activeSelf);
    }
}
