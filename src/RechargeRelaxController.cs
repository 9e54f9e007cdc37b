/*
 * Runs the daily recharge reward screen. It asks the model to open the activity chosen in
 * MoreActivityModel, then fills a day list, a preview list, a claim button and a countdown from
 * the reply. The day-999 entry is split off as a separate luxury box. Centring a day in the list
 * changes mCurReceive, which is the day the claim button sends. A successful claim returns through
 * Receive_success and marks that day claimed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RechargeRelaxController : Controller
{
    private UILabel mTitle;
    private UILabel mInfoLabel;
    private UILabel mDayRwardLabel;
    private UIPanel mDayListPanel;
    private UIListContent mDayListContent;
    private UIButton mReceiveBtn;
    private UILabel mReceiveLabel;
    private UILabel mDayRechargeLabel;
    private UILabel mActTimeLabel;
    private UILabel mSurTimeLabel;
    private UIListContent mPreviewListContent;
    private UICenterOnChild mCenter;
    private UIButton mLuxuryBox;
    /// <summary>
    /// The day-999 entry taken out of the list; the luxury box button is shown only when one was
    /// found.
    /// </summary>
    private RechargeRelaxAccListValue mLuxData;
    private GameObject mReward;
    private RechargeRelaxModel mModel;
    private RechargeRelaxValue mData;
    /// <summary>
    /// The day the claim button acts on: the curDay entry after opening, then whichever item the
    /// list centres on.
    /// </summary>
    private RechargeRelaxAccListValue mCurReceive;
    /// <summary>
    /// Copied from MoreActivityModel.selectID in Start, and sent with every request.
    /// </summary>
    int activity_id = 0;
    private UIAddSpriteAtLabel mAddSprite;

    protected override void Start()
    {
        MoreActivityModel mMoreActivityModel = ModelManager.GetModel<MoreActivityModel>();
        ASObject sendOjb = new ASObject();
        // activity_id must be set before InitializeView, which picks the background and title from
        // it.
        activity_id = mMoreActivityModel.selectID;
        sendOjb["activity_id"] = activity_id; ;
        InitializeView();
        mModel = ModelManager.GetModel<RechargeRelaxModel>();
        mModel.AddObserver("Open_recharge_relax_succ", OnOpen);
        mModel.AddObserver("Receive_success", OnShowReceive);
        // The reply arrives as Open_recharge_relax_succ in OnOpen.
        mModel.DoOpenRechargeRelax(sendOjb);
        EventDelegate.Add(mReceiveBtn.onClick, OnReceive);
        EventDelegate.Add(mLuxuryBox.onClick, OnLuxuryBox);
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Open_recharge_relax_succ", OnOpen);
            mModel.RemoveObserver("Receive_success", OnShowReceive);
        }
        // Stops the countdown so the timer no longer calls into this destroyed object.
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
        base.OnDestroy();
    }
    private void InitializeView()
    {
        mTitle = UnityHelper.GetLabel(transform, "Top/Title/Label");
        mInfoLabel = UnityHelper.GetLabel(transform, "Top/Title/InfoLabel");
        mInfoLabel.text = "每日送出好禮，滿足當日儲值金額,\n即可領取[ffff00]" + "超值禮包" + "[-]";
        mDayRwardLabel = UnityHelper.GetLabel(transform, "Center/DayRwardCanvas/Label");
        mReceiveBtn = UnityHelper.GetButton(transform, "Center/DayRwardCanvas/ReceiveBtn");
        mReceiveLabel = UnityHelper.GetLabel(mReceiveBtn, "Label");
        mDayRechargeLabel = UnityHelper.GetLabel(transform, "Center/DayRwardCanvas/DayRechargeLabel");
        mAddSprite = mDayRechargeLabel.GetComponent<UIAddSpriteAtLabel>();
        mActTimeLabel = UnityHelper.GetLabel(transform, "PreviewCanvas/ActTimeLabel");
        mSurTimeLabel = UnityHelper.GetLabel(transform, "Top/SurTimeLabel");
        mLuxuryBox = UnityHelper.GetButton(transform, "PreviewCanvas/LuxuryBox");

        mDayListPanel = UnityHelper.Get<UIPanel>(transform, "Center/DayRwardCanvas/ScrollView");
        mDayListContent = UnityHelper.Get<UIListContent>(mDayListPanel, "ListContent");
        mDayListContent.ItemRenderer = Load("RechargeRelaxRewardItemRenderer");
        mCenter = mDayListContent.transform.GetComponent<UICenterOnChild>();
        // Called after the day list snaps to a child; OnMoveDayList refreshes the labels for that
        // day.
        mCenter.onCenter = OnMoveDayList;
        mPreviewListContent = UnityHelper.Get<UIListContent>(transform, "PreviewCanvas/ScrollView/ListContent");
        mPreviewListContent.ItemRenderer = Load("RewardPreviewItemRenderer");
        mPreviewListContent.eventHandler = OnPreviewEvent;
        mReward = UnityHelper.GetObject(transform, "Center");
        // y = -RealHeight / 2 + 20, for example a RealHeight of 720 gives -340.
        mReward.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f + 20, 0f);

        UITexture mBackground = UnityHelper.Get<UITexture>(transform, "Background");
        UITexture height = UnityHelper.Get<UITexture>(transform, "Center/Human");
        // Activity ids 74 to 78 inclusive use the alternate background, hero body and title; every
        // other id uses the default set.
        if (activity_id >= 74 && activity_id <= 78)
        {
            mBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Background", "background660"));
            height.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_cao"));
            mTitle.text = "日儲豪禮";
        }
        else
        {
            mBackground.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Background", "background11"));
            height.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath("body_xiangle"));
            mTitle.text = "儲值放送";
        }
    }
    private void OnOpen(System.Object data)
    {
        RechargeRelaxValue rlValue = data as RechargeRelaxValue;
        mLuxuryBox.gameObject.SetActive(false);
        for (int i = 0; i < rlValue.listvo.Count; i++)
        {
            var vo = rlValue.listvo[i] as RechargeRelaxAccListValue;
            // Day 999 marks the luxury box, not a daily reward, so it is removed and neither list
            // shows it.
            if (vo.day == 999)
            {
                mLuxData = vo;
                rlValue.listvo.RemoveAt(i);
                mLuxuryBox.gameObject.SetActive(true);
            }
        }
        mData = rlValue;
        mActTimeLabel.text = "活動時間:" + rlValue.time_str;
        mSurTimeLabel.text = "活動剩餘時間:\n" + RemainTime.SetDayLeftTime(rlValue.remainingTime);
        // Removing first keeps a repeat open from adding a second handler that would double the
        // countdown rate.
        UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
        if (rlValue.remainingTime > 0)
        {
            UpdateManager.GetInstance().AddTimerHandler(TimerHandler, 1, -1);
        }

        // curDay is 1-based: curDay 3 with 7 entries selects index 2. If the list is too short,
        // the method stops before any labels or list data are set.
        if (rlValue.listvo.Count > rlValue.curDay - 1)
        {
            mCurReceive = rlValue.listvo[rlValue.curDay - 1] as RechargeRelaxAccListValue;
        }
        else
        {
            return;
        }
        mDayRwardLabel.text = "每日儲值[ffff00]" + mCurReceive.ngold + "[-]金判可領取：[00FFFF]第" + mCurReceive.day + "天禮包[-]";
        mDayRechargeLabel.text = "當日儲值:[00ff00]" + mCurReceive.cgold + "/" + mCurReceive.ngold + "[-]{daoju_05}";
        mAddSprite.Refresh();
        // has 0 disables the button, 1 enables it, and 2 disables it with the claimed label.
        switch (mCurReceive.has)
        {
            case 0: mReceiveLabel.text = "領取"; mReceiveBtn.isEnabled = false; break;
            case 1: mReceiveLabel.text = "領取"; mReceiveBtn.isEnabled = true; break;
            case 2: mReceiveLabel.text = "已領取"; mReceiveBtn.isEnabled = false; break;
        }
        mDayListContent.DataProvider = rlValue.listvo;

        mPreviewListContent.DataProvider = rlValue.listvo;
        // ctY is the full list height. tarY scrolls to the current day unless less than a panel of
        // items would remain below it, and then scrolls to the end. With itemSize 100, 7 items and
        // panel height 300, curDay 3 gives 200 and curDay 6 gives 700 - 300 = 400.
        int ctY = mDayListContent.itemSize * mDayListContent.DataProvider.Count;
        int tarY = ctY - mDayListContent.itemSize * (rlValue.curDay - 1) > mDayListPanel.height ? mDayListContent.itemSize * (rlValue.curDay - 1) : ctY - (int)mDayListPanel.height;
        SpringPanel.Begin(mDayListPanel.gameObject, new Vector3(72f, mDayListPanel.transform.localPosition.y + tarY - 58, 0f), 20f);
    }

    private void OnShowReceive(System.Object data)
    {
        // Only local state changes; the claimed flag goes on whichever entry is current when the
        // reply arrives.
        mCurReceive.has = 2;
        mReceiveLabel.text = "已領取";
        mReceiveBtn.isEnabled = false;
        RewardPopup.Show(mCurReceive.reward);
    }
    private void OnMoveDayList(GameObject go)
    {
        GameObject centeredObject = mCenter.centeredObject;
        // Nothing is centred, so the labels and the claim target stay unchanged.
        if (centeredObject == null)
        {
            return;
        }
        UIRechargeRelaxRewardItemRenderer renderer = centeredObject.GetComponent<UIRechargeRelaxRewardItemRenderer>();
        RechargeRelaxAccListValue curData = renderer.Data as RechargeRelaxAccListValue;
        mDayRwardLabel.text = "每日儲值[ffff00]" + curData.ngold + "[-]金判可領取：[00FFFF]第" + curData.day + "日禮包[-]";
        mDayRechargeLabel.text = "當日儲值:[00ff00]" + curData.cgold + "/" + curData.ngold + "[-]{daoju_05}";
        mAddSprite.Refresh();
        // For has 0, 1 or 2, the switch below sets the final button state; this check decides it
        // only for other values.
        if (curData.day == mData.curDay && curData.has == 1)
        {
            mReceiveBtn.isEnabled = true;
        }
        else
        {
            mReceiveBtn.isEnabled = false;
        }
        // From here on the claim button sends this day.
        mCurReceive = curData;
        switch (mCurReceive.has)
        {
            case 0: mReceiveLabel.text = "領取"; mReceiveBtn.isEnabled = false; break;
            case 1: mReceiveLabel.text = "領取"; mReceiveBtn.isEnabled = true; break;
            case 2: mReceiveLabel.text = "已領取"; mReceiveBtn.isEnabled = false; break;
        }
    }
    private static Dictionary<string, int> time_str = new Dictionary<string, int>()
        {
            {"天", 3600*24}, {"時", 3600}, {"分", 60},{"秒", 1} };
    private void TimerHandler()
    {
        // The handler removes itself once the time reaches zero, or when no data has arrived.
        if (mData == null || mData.remainingTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimerHandler);
            return;
        }
        mData.remainingTime -= 1;
        mSurTimeLabel.text = "活動剩餘時間:\n" + RemainTime.SetDayLeftTime(mData.remainingTime);
    }

    private void OnReceive()
    {
        // Only claimable days are sent; the reply arrives through Receive_success.
        if (mCurReceive != null && mCurReceive.has == 1)
        {
            var sendOjb = new ASObject();
            sendOjb["day"] = mCurReceive.day;
            sendOjb["activity_id"] = activity_id;
            mModel.DoGetPayGoldGiveReward(sendOjb);
        }
    }
    private void OnLuxuryBox()
    {
        string content;
        // The progress text is green once the accumulated recharge reaches the target, and red
        // otherwise.
        if (mLuxData.cgold >= mLuxData.ngold)
        {
            content = "[f9fc06]已累計儲值:[-][00da00]" + mLuxData.cgold + "/" + mLuxData.ngold + "[-]";
        }
        else
        {
            content = "[f9fc06]已累計儲值:[-][ff0600]" + mLuxData.cgold + "/" + mLuxData.ngold + "[-]";
        }
        RewardPreviewPopup.Show(mLuxData.reward, "豪華寶箱預覽", "[00ff00]儲值放送活動期間，儲值達到[ffff00]" + mLuxData.ngold + "[-]金判\n" + "活動結束後，即可獲得[00ff00]豪華禮包[-][-]", content, null, 2, true, string.Empty);
    }

    private void OnLuxReceive(object data)
    {
        var sendOjb = new ASObject();
        sendOjb["day"] = mLuxData.day;
        sendOjb["activity_id"] = activity_id;
        mModel.DoGetPayGoldGiveReward(sendOjb);
    }

    private void OnPreviewEvent(string type, object data)
    {
        switch (type)
        {
            // Raised by preview item renderers; data is that row's entry.
            case "Preview_box":
                var RechargeRelax = data as RechargeRelaxAccListValue;
                RewardPreviewPopup.Show(RechargeRelax.reward, "第" + RechargeRelax.day + "天寶箱", string.Empty, string.Empty, null, 0, true, string.Empty);
                break;

        }
    }
}
