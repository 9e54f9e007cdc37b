/// <summary>
/// 郵件類
/// </summary>
using System;
using UnityEngine;

public class UIMailItemRenderer : UIItemRenderer
{
    private UILabel mDayLabel;
    private UILabel mDesLabel;
    private UISprite mCanvas;
    private UILabel mInfoLabel;

    private UIButton mCenterBtn;
    private UILabel mCenterLabel;

    private UIButton mTopBtn;
    private UILabel mTopLabel;

    private UIButton mBomBtn;
    private UILabel mBomLabel;

    private UIButton mLookBtn;
    private UILabel mLookLabel;

    /// <summary>
    /// MailType holds the normal mail layout and MoreType the load-more row. Each CommitData call
    /// with data shows one of them and hides the other.
    /// </summary>
    private Transform mMailType;
    private Transform mMoreType;
    private UIButton mBackgroupBtn;

    /// <summary>
    /// The row's own collider. It is disabled on the load-more row and re-enabled for normal mail.
    /// </summary>
    private BoxCollider mBoxColl;

    protected override void Start()
    {
        mMailType = UnityHelper.Get<Transform>(transform, "MailType");
        mMoreType = UnityHelper.Get<Transform>(transform, "MoreType");

        mDayLabel = UnityHelper.GetLabel(mMailType, "DayLabel");
        mDesLabel = UnityHelper.GetLabel(mMailType, "DesLabel");
        mCanvas = UnityHelper.GetSprite(mMailType, "Canvas");
        mInfoLabel = UnityHelper.GetLabel(mMailType, "InfoLabel");

        mCenterBtn = UnityHelper.GetButton(mMailType, "CenterBtn");
        mCenterLabel = UnityHelper.GetLabel(mCenterBtn, "Label");

        mTopBtn = UnityHelper.GetButton(mMailType, "TopBtn");
        mTopLabel = UnityHelper.GetLabel(mTopBtn, "Label");

        mBomBtn = UnityHelper.GetButton(mMailType, "BomBtn");
        mBomLabel = UnityHelper.GetLabel(mBomBtn, "Label");

        mLookBtn = UnityHelper.GetButton(mMailType, "LookBtn");
        // The look label is read from the button object itself, not from a child.
        mLookLabel = mLookBtn.GetComponent<UILabel>();
        mLookLabel.text = "[檢視戰報]";

        mBackgroupBtn = UnityHelper.GetButton(mMoreType, "Sprite");

        mBoxColl = this.gameObject.GetComponent<BoxCollider>();

        base.Start();

        EventDelegate.Add(mCenterBtn.onClick, new EventDelegate.Callback(OnCenter));
        EventDelegate.Add(mTopBtn.onClick, new EventDelegate.Callback(OnTop));
        EventDelegate.Add(mBomBtn.onClick, new EventDelegate.Callback(OnBom));
        EventDelegate.Add(mLookBtn.onClick, new EventDelegate.Callback(OnLook));

        EventDelegate.Add(mBackgroupBtn.onClick, new EventDelegate.Callback(OnMore));
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            MailInfoValue mailInfo = mData as MailInfoValue;
            // Status 110 is the placeholder the model appends for loading further pages. It shows
            // only MoreType and skips the date, text and buttons.
            if (mailInfo.status == 110)
            {
                mBoxColl.enabled = false;
                mMailType.gameObject.SetActive(false);
                mMoreType.gameObject.SetActive(true);
                return;
            }
            else
            {
                mMailType.gameObject.SetActive(true);
                mMoreType.gameObject.SetActive(false);
            }

            DateTime dateTime = new DateTime();
            dateTime = TimeHelper.GetTime(mailInfo.mtime).ToLocalTime();

            // A mail from the same calendar day gets a fixed label; otherwise GetDiffDays supplies
            // a day count. [00FF00] ... [-] is NGUI colour markup that makes the text green.
            if (dateTime.Date == DateTime.Now.Date)
            {
                mDayLabel.text = "[00FF00]今天[-]";
            }
            else
            {
                mDayLabel.text = "[00FF00]" + GetDiffDays(DateTime.Now, dateTime) + "[-]";
            }

            mDesLabel.text = mailInfo.mtitle;
            mInfoLabel.text = mailInfo.text;

            // Resets to the narrow layout (canvas 438, text 401) with all buttons hidden. Each
            // CommitData run therefore starts from the same state, and the switch below turns on
            // only what this status and ctype need.
            BtnOnFlase();
            mBoxColl.enabled = true;
            // Status 4 and 5 rows with ctype 1 get top and bottom buttons, and ctype 2 and 3 show
            // the outcome on the centre button. Status 4 with ctype 0 gets a centre button. Status
            // 6 with ctype 1 or 2 gets the centre button plus the look button. Status 5 or 6 with
            // ctype 0, and any other status, switch to the wide layout (canvas 543, text 516) with
            // no buttons.
            switch (mailInfo.status)
            {
                case 4:
                    switch (mailInfo.ctype)
                    {
                        case 0:
                            mCenterBtn.gameObject.SetActive(true);
                            mCenterLabel.text = "回覆";
                            break;

                        case 1:
                            mTopBtn.gameObject.SetActive(true);
                            mTopLabel.text = "同意";

                            mBomBtn.gameObject.SetActive(true);
                            mBomLabel.text = "拒絕";
                            break;

                        case 2:
                            mCenterBtn.gameObject.SetActive(true);
                            mCenterLabel.text = "已拒絕";
                            break;

                        case 3:
                            mCenterBtn.gameObject.SetActive(true);
                            mCenterLabel.text = "已同意";
                            break;
                    }
                    break;

                case 5:
                    switch (mailInfo.ctype)
                    {
                        case 0:
                            mCanvas.width = 543;
                            mInfoLabel.width = 516;
                            break;

                        case 1:
                            mTopBtn.gameObject.SetActive(true);
                            mTopLabel.text = "同意";

                            mBomBtn.gameObject.SetActive(true);
                            mBomLabel.text = "拒絕";
                            break;

                        case 2:
                            mCenterBtn.gameObject.SetActive(true);
                            mCenterLabel.text = "已拒絕";
                            break;

                        case 3:
                            mCenterBtn.gameObject.SetActive(true);
                            mCenterLabel.text = "已同意";
                            break;
                    }
                    break;

                case 6:
                    switch (mailInfo.ctype)
                    {
                        case 0:
                            mCanvas.width = 543;
                            mInfoLabel.width = 516;
                            break;

                        case 1:
                            mCenterBtn.gameObject.SetActive(true);
                            mCenterLabel.text = "競技";
                            mLookBtn.gameObject.SetActive(true);
                            break;

                        case 2:
                            mCenterBtn.gameObject.SetActive(true);
                            mCenterLabel.text = "奪寶";
                            mLookBtn.gameObject.SetActive(true);
                            break;
                    }
                    break;

                default:
                    mCanvas.width = 543;
                    mInfoLabel.width = 516;
                    break;
            }
        }
    }

    /// <summary>
    /// Only status 4 with ctype 0, and status 6 with ctype 1 or 2, raise an event. Clicking the
    /// outcome label shown for ctype 2 or 3 does nothing.
    /// </summary>
    private void OnCenter()
    {
        AudioManager.PlayButtonSound();
        MailInfoValue mail = mData as MailInfoValue;

        switch (mail.status)
        {
            case 4: //好友請求
                if (mail.ctype == 0)
                {
                    eventHandler.Invoke("Click_friend_reply", mail);
                }
                break;

            case 6:
                switch (mail.ctype)
                {
                    case 1: //競技 
                        eventHandler.Invoke("Click_go_to_arena", null);
                        break;

                    case 2: //奪寶
                        eventHandler.Invoke("Click_go_to_indiana", null);
                        break;
                }
                
                break;
        }
    }

    /// <summary>
    /// Agree sends ctype 3 for status 4, or agree 3 for status 5. Once the model's reply copies
    /// that value onto the mail, CommitData shows the ctype 3 outcome label.
    /// </summary>
    private void OnTop()
    {
        AudioManager.PlayButtonSound();
        MailInfoValue mail = mData as MailInfoValue;

        switch (mail.status)
        {
            case 4:
                if (mail.ctype == 1)
                {
                    ASObject request = new ASObject();
                    request["id"] = mail.id;
                    request["ctype"] = 3;
                    eventHandler.Invoke("Friends", request);
                }
                break;

            case 5:
                if (mail.ctype == 1)
                {
                    ASObject request = new ASObject();
                    request["tid"] = mail.id;
                    request["agree"] = 3;
                    eventHandler.Invoke("Gang_invite", request);
                }
                break;
        }
    }

    /// <summary>
    /// Uses the same request keys as OnTop but with value 2, which the model stores as the mail's
    /// new ctype, leading to the ctype 2 outcome label.
    /// </summary>
    private void OnBom()
    {
        AudioManager.PlayButtonSound();
        MailInfoValue mail = mData as MailInfoValue;

        switch (mail.status)
        {
            case 4:
                if (mail.ctype == 1)
                {
                    ASObject request = new ASObject();
                    request["id"] = mail.id;
                    request["ctype"] = 2;
                    eventHandler.Invoke("Friends", request);
                }
                break;

            case 5:
                if (mail.ctype == 1)
                {
                    ASObject request = new ASObject();
                    request["tid"] = mail.id;
                    request["agree"] = 2;
                    eventHandler.Invoke("Gang_invite", request);
                }
                break;
        }
    }

    private void OnLook()
    {
        AudioManager.PlayButtonSound();
        MailInfoValue mail = mData as MailInfoValue;

        // Passes the mail's battle_key straight to ReportModel; this action does not go through
        // eventHandler.
        ModelManager.GetModel<ReportModel>().DoReport(mail.battle_key);
    }

    /// <summary>
    /// Raised from the load-more sprite. The controller then bumps the active tab's page and
    /// requests it.
    /// </summary>
    private void OnMore()
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("Get_more_mail", null);
    }

    private void BtnOnFlase()
    {
        mCanvas.width = 438;
        mInfoLabel.width = 401;
        mCenterBtn.gameObject.SetActive(false);
        mTopBtn.gameObject.SetActive(false);
        mBomBtn.gameObject.SetActive(false);
        mLookBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Compares calendar dates only and takes the absolute whole-day count. A mail from three days
    /// before today therefore yields 3 followed by the suffix, whichever argument is the later
    /// date.
    /// </summary>
    public string GetDiffDays(DateTime bDate, DateTime eDate)
    {
        TimeSpan span = new TimeSpan();
        span = eDate.Date - bDate.Date;

        return Math.Abs((int)span.TotalDays) + "天前";
    }
}
