/*
 * Shows the seven day buttons, the event end time and a per-second countdown of the claim time
 * left, and reports day and help clicks to the owner through onTrigger. CommitData marks the
 * latest open day by disabling its button and restarts the countdown; TimeHandler then ticks the
 * shared info object down until it reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class SevenDayDayCanvas : UIScriptBehaviour
{
    protected List<UIButton> mBtn;
    protected List<UILabel> mLbl;
    protected UIButton mBtnHelp;
    protected UILabel mLblTimeDesc;
    /// <summary>
    /// Latest open day, 1 to 7, set in CommitData; days after it refuse clicks.
    /// </summary>
    protected int mDay;

    protected override void Start()
    {
        mBtn = new List<UIButton>();
        mLbl = new List<UILabel>();
        for (int i = 0; i < 7; i++)
        {
            mBtn.Add(UnityHelper.GetButton(transform, "Day/BtnDay" + (i + 1)));
            mLbl.Add(mBtn[i].GetComponentInChildren<UILabel>());
            EventDelegate.Add(mBtn[i].onClick, OnClickDay);
        }
        // The help button is looked up under the seventh day button.
        mBtnHelp = UnityHelper.GetButton(mBtn[6], "Help");
        EventDelegate.Add(mBtnHelp.onClick, OnClickHelp);

        mLblTimeDesc = UnityHelper.GetLabel(transform, "TimeCanvas/Label");
        mLblTimeDesc.text = string.Empty;
        mLblTimeDesc.MakePixelPerfect();

        base.Start();
    }

    private void OnDestroy()
    {
        // Unregisters the countdown when the canvas goes away.
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
    }

    protected virtual void OnClickHelp()
    {
        if (onTrigger != null)
        {
            XmlSeven xmlSeven = XmlModel.Get<XmlSeven>(7);
            onTrigger(SevenDayEventType.CLICK_HELP, xmlSeven);
        }
    }

    private void OnClickDay()
    {

        // Button names are BtnDay1 to BtnDay7, so skipping the six characters of the prefix leaves
        // the day number, e.g. BtnDay4 gives 4.
        int day = int.Parse(UIButton.current.name.Substring(6));
        // Days after the latest open day only show an alert and go no further.
        if (day > mDay)
        {
            LabelAlert.Show("未達到開放天數");
            return;
        }

        if (onTrigger != null)
        {
            onTrigger(SevenDayEventType.CLICK_DAY, day);
        }

        for (int i = 0; i < mBtn.Count; i++)
        {
            mBtn[i].isEnabled = true;
        }

        // The disabled state marks the selected day and is drawn with the disabled sprite and
        // white color set in CommitData.
        UIButton.current.isEnabled = false;
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            SevenDayInfoVO infoVO = (SevenDayInfoVO)mData;

            for (int i = 0; i < mBtn.Count; i++)
            {
                mBtn[i].isEnabled = true;
                mBtn[i].disabledSprite = "Btn_samllC_s3";
                mBtn[i].disabledColor = new Color(1f, 1f, 1f);
                mLbl[i].color = new Color(1f, 1f, 1f);
            }

            // Days are capped at 7, so with days 10 the seventh button is the one disabled.
            mDay = infoVO.days > 7 ? 7 : infoVO.days;
            mBtn[mDay - 1].isEnabled = false;

            mLblTimeDesc.text = "[72ff00]活動結束時間:\n" + infoVO.endTime 
                    + "\n\n[-]領獎剩餘時間:\n" + SetLeftTime(infoVO.remainTime);
            mLblTimeDesc.MakePixelPerfect();
            // Any running countdown is removed before a new one starts, so a later commit does not
            // add a second per-second decrement.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            if (infoVO.remainTime > 0)
            {
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
            }
        }
    }

    protected void TimeHandler()
    {
        // Counts down on the shared info object each second; the timer is removed once the value
        // reaches zero.
        SevenDayInfoVO infoVO = (SevenDayInfoVO)mData;
        infoVO.remainTime --;

        mLblTimeDesc.text = "[72ff00]活動結束時間:\n" + infoVO.endTime 
            + "\n\n[-]領獎剩餘時間:\n" + SetLeftTime(infoVO.remainTime);
        mLblTimeDesc.MakePixelPerfect();

        if (infoVO.remainTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }

    protected string SetLeftTime(int time)
    {
        // Splits seconds into days, hours, minutes and seconds and pads the last three to two
        // digits, e.g. 90061 gives 1, 01, 01 and 01, each followed by its unit character.
        int day = time / (24 * 60 * 60);
        int hour = time / (60 * 60) % 24;
        int minute = time / 60 % 60;
        int second = time % 60;
        string str = string.Empty;
        str += day + "天";
        if (hour < 10)
        {
            str += "0";
        }
        str += hour + "時";
        if (minute < 10)
        {
            str += "0";
        }
        str += minute + "分";
        if (second < 10)
        {
            str += "0";
        }
        str += second + "秒";
        return str;
    }
}
