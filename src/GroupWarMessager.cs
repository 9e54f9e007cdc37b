/*
 * Drives a slide-in message panel for a group war match. Start caches the child widgets by path,
 * wires the Show and Hide buttons and subscribes to the model's GetMessageSucceed notification.
 * OnClickShow picks a layout from day, asks GroupWarModel for data and slides the panel in.
 * OnGetMessageSucceed then fills either the two-side duel view (days 4 and 6) or the
 * own-stats-and-ranking view, and schedules the next request, so each reply leads to another
 * request and the panel keeps polling. Day 0 and day -1 show only status tips, and they return
 * before the next request is scheduled, which ends the loop.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupWarMessager : UIScriptBehaviour
{
    #region 组件变量

    private GameObject mOverlay;

    private GameObject mMessage;

    private GameObject mInfo1;
    private GameObject mInfo2;
    private GameObject mInfo3;

    private UILabel mTips1;
    private UILabel mTips2;
    private UILabel mTips3;

    private UILabel mScoreText;

    private GameObject mTop;
    private GameObject mCenter;
    private GameObject mBottom;

    private GameObject mDuel;

    private UILabel mDuelFamily1;
    private UILabel mDuelRank1;
    private UILabel mDuelKiller1;
    private UILabel mDuelFierce1;
    private UILabel mDuelSurvival1;
    private UIProgressBar mDuelProgress1;

    private UILabel mDuelFamily2;
    private UILabel mDuelRank2;
    private UILabel mDuelKiller2;
    private UILabel mDuelFierce2;
    private UILabel mDuelSurvival2;
    private UIProgressBar mDuelProgress2;
    
    private UILabel mTopMsg;
    private UILabel mRank;
    private UILabel mKiller;
    private UILabel mFierce;
    private UILabel mSurvival;
    private UIProgressBar mProgress;

    private UIGrid mGrid;

    /// <summary>
    /// Pool of ranking rows under mGrid. It only grows to the largest list received; unused rows
    /// are hidden rather than destroyed.
    /// </summary>
    private List<UIGroupWarMessageRankRender> mRenders;

    private UIButton mShow;
    private UIButton mHide;

    /// <summary>
    /// Row prefab loaded once in Start and cloned into mGrid whenever more ranking rows are needed.
    /// </summary>
    private GameObject mPrefab;

    #endregion

    #region 逻辑变量

    /// <summary>
    /// Source of the message data. It is set in Start and cleared in OnDestroy once the observer is
    /// removed.
    /// </summary>
    private GroupWarModel mModel;

    /// <summary>
    /// 当前比赛天数
    /// </summary>
    public int day;

    /// <summary>
    /// 城市ID
    /// </summary>
    public int cityid;

    /// <summary>
    /// 据点ID
    /// </summary>
    public int place;

    /// <summary>
    /// 对手唯一ID
    /// </summary>
    public string ak_unique = string.Empty;
    /// <summary>
    /// 自己唯一ID
    /// </summary>
    public string df_unique = string.Empty;

    #endregion

    #region 重载函数

    /// <summary>
    /// Every lookup is relative to an earlier one, so the order matters: mMessage must be found
    /// before its children, mInfo3 before mScoreText and mGrid, and mDuel before Info1 and Info2.
    /// </summary>
    protected override void Start()
    {
        mOverlay = UnityHelper.GetObject(transform, "Sprite");
        mMessage = UnityHelper.GetObject(transform, "Message");

        mInfo1 = UnityHelper.GetObject(mMessage, "Top/Info");
        mInfo2 = UnityHelper.GetObject(mMessage, "Center/Info");
        mInfo3 = UnityHelper.GetObject(mMessage, "Bottom/Info");

        mTips1 = UnityHelper.GetLabel(mMessage, "Top/Tips");
        mTips2 = UnityHelper.GetLabel(mMessage, "Center/Tips");
        mTips3 = UnityHelper.GetLabel(mMessage, "Bottom/Tips");

        mScoreText = UnityHelper.GetLabel(mInfo3, "Score");

        mTop = UnityHelper.GetObject(mMessage, "Top");
        mCenter = UnityHelper.GetObject(mMessage, "Center");
        mBottom = UnityHelper.GetObject(mMessage, "Bottom");

        mDuel = UnityHelper.GetObject(mMessage, "Duel");

        var mInfoDuel1 = UnityHelper.GetObject(mDuel, "Info1");
        mDuelFamily1 = UnityHelper.GetLabel(mInfoDuel1, "Name");
        mDuelRank1 = UnityHelper.GetLabel(mInfoDuel1, "Rank");
        mDuelKiller1 = UnityHelper.GetLabel(mInfoDuel1, "Killer");
        mDuelFierce1 = UnityHelper.GetLabel(mInfoDuel1, "Fierce");
        mDuelSurvival1 = UnityHelper.GetLabel(mInfoDuel1, "Survival/Label");
        mDuelProgress1 = UnityHelper.Get<UIProgressBar>(mInfoDuel1, "Survival");

        var mInfoDuel2 = UnityHelper.GetObject(mDuel, "Info2");
        mDuelFamily2 = UnityHelper.GetLabel(mInfoDuel2, "Name");
        mDuelRank2 = UnityHelper.GetLabel(mInfoDuel2, "Rank");
        mDuelKiller2 = UnityHelper.GetLabel(mInfoDuel2, "Killer");
        mDuelFierce2 = UnityHelper.GetLabel(mInfoDuel2, "Fierce");
        mDuelSurvival2 = UnityHelper.GetLabel(mInfoDuel2, "Survival/Label");
        mDuelProgress2 = UnityHelper.Get<UIProgressBar>(mInfoDuel2, "Survival");

        mTopMsg = UnityHelper.GetLabel(mInfo1, "Label");
        mRank = UnityHelper.GetLabel(mInfo2, "Rank");
        mKiller = UnityHelper.GetLabel(mInfo2, "Killer");
        mFierce = UnityHelper.GetLabel(mInfo2, "Fierce");
        mSurvival = UnityHelper.GetLabel(mInfo2, "Survival/Label");
        mProgress = UnityHelper.Get<UIProgressBar>(mInfo2, "Survival");

        mGrid = UnityHelper.Get<UIGrid>(mInfo3, "Grid");

        mRenders = new List<UIGroupWarMessageRankRender>();

        mPrefab = AssetManager.LoadAtModule("GroupWarMessageRankRender", "GroupWar");

        mShow = UnityHelper.GetButton(mMessage, "Show");
        mHide = UnityHelper.GetButton(mMessage, "Hide");

        EventDelegate.Add(mShow.onClick, new EventDelegate.Callback(OnClickShow));
        EventDelegate.Add(mHide.onClick, new EventDelegate.Callback(OnClickHide));

        mModel = ModelManager.GetModel<GroupWarModel>();
        // Replies to DoGetMessage arrive through this notification rather than as a return value,
        // which is why the request calls below do not use a result.
        mModel.AddObserver("GetMessageSucceed", new NotificationObserver(OnGetMessageSucceed));

        base.Start();
    }

    /// <summary>
    /// Unsubscribes from the model so that later notifications no longer reach this panel after it
    /// is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetMessageSucceed", new NotificationObserver(OnGetMessageSucceed));
            mModel = null;
        }
    }

    #endregion

    #region 消息回调

    /// <summary>
    /// Runs for every GetMessageSucceed reply. It reads day at call time, so the layout it fills
    /// must match the one OnClickShow chose for the same day.
    /// </summary>
    void OnGetMessageSucceed(object data)
    {
        if (day == 0)
        {
            mInfo1.SetActive(false);
            mInfo2.SetActive(false);
            mInfo3.SetActive(false);

            mTips1.gameObject.SetActive(true);
            mTips2.gameObject.SetActive(true);
            mTips3.gameObject.SetActive(true);

            mTips1.text = "賽事還未開始";
            mTips1.color = Color.green;

            mTips2.text = "賽事還未開始";
            mTips2.color = Color.green;

            mTips3.text = "賽事還未開始";
            mTips3.color = Color.green;

            return;

        }
        if (day == -1)
        {
            mInfo1.SetActive(false);
            mInfo2.SetActive(false);
            mInfo3.SetActive(false);

            mTips1.gameObject.SetActive(true);
            mTips2.gameObject.SetActive(true);
            mTips3.gameObject.SetActive(true);

            mTips1.text = "當前賽事已經結束";
            mTips1.color = Color.red;

            mTips2.text = "當前賽事已經結束";
            mTips2.color = Color.red;

            mTips3.text = "當前賽事已經結束";
            mTips3.color = Color.red;
            return;
        }
        // The payload is expected to be a GroupWarMessageValue; its report lines, top list and own
        // data feed the views below.
        var vo = data as GroupWarMessageValue;
        var report = string.Empty;
        // Joins the report lines with newlines and no trailing separator; for instance ["A", "B"]
        // becomes "A\nB".
        for (var i = 0; i < vo.reportDataVO.Length; i++)
        {
            if (report != string.Empty)
                report += "\n";

            report += vo.reportDataVO[i];
        }
        mTopMsg.text = report;

        // Days 4 and 6 use the duel layout, matching the branch order in OnClickShow.
        if (day == 4 || day == 6)
        {

            // With fewer than two entries the duel labels keep their previous values, but the
            // report text is still updated and the next poll is still scheduled.
            if (vo.topDataVO.Length >= 2)
            {
                var a = vo.topDataVO[0];
                var b = vo.topDataVO[1];
                // Each side's win share is its cur_num divided by both sides' combined cur_num, as
                // a percentage. With a.cur_num 30 and b.cur_num 10, side a gets 75 and shows "75%"
                // in orange, and side b gets 25 and shows "25%" in blue.
                var v = (a.cur_num / (float)(a.cur_num + b.cur_num)) * 100.0f;

                mDuelFamily1.text = "[" + a.platformid + "]" + a.family_name;
                mDuelRank1.text = "贏面：" + Mathf.Round(v).ToString() + "%";
                mDuelRank1.color = GetRateColor(v);
                mDuelKiller1.text = "已擊殺敵人：[ff0000]" + a.kill_num;
                mDuelFierce1.text = "最給力族員：\n[ff7100]" + a.nickname + "[-]";
                mDuelSurvival1.text = a.cur_num + "/" + a.max_num;
                // The bar shows the fraction of members remaining, in the range 0 to 1 for cur_num
                // between 0 and max_num; for example 12 of 40 gives 0.3.
                mDuelProgress1.value = a.cur_num / (float)a.max_num;

                v = (b.cur_num / (float)(a.cur_num + b.cur_num)) * 100.0f;
                mDuelFamily2.text = "[" + b.platformid + "]" + b.family_name;
                mDuelRank2.text = "贏面：" + Mathf.Round(v).ToString() + "%";
                mDuelRank2.color = GetRateColor(v);
                mDuelKiller2.text = "已擊殺敵人：[ff0000]" + b.kill_num;
                mDuelFierce2.text = "最給力族員：\n[ff7100]" + b.nickname + "[-]";
                mDuelSurvival2.text = b.cur_num + "/" + b.max_num;
                mDuelProgress2.value = b.cur_num / (float)b.max_num;
            }
        }
        else
        {
            // An order_num of 0 means there is no placing, so the label shows the "none" text
            // instead of a number.
            mRank.text = vo.selfDataVO.order_num == 0 ? "當前排名：[00ff00]無[-]" : "當前排名：[00ff00]" + vo.selfDataVO.order_num + "[-]";
            mKiller.text = "已擊殺敵人：[ff0000]" + vo.selfDataVO.kill_num;
            mFierce.text = vo.selfDataVO.nickname == string.Empty ? "最給力族員：[ff7100]無[-]" : "最給力族員：[ff7100]" + vo.selfDataVO.nickname + "[-]";
            mSurvival.text = vo.selfDataVO.cur_num + "/" + vo.selfDataVO.max_num;
            mProgress.value = vo.selfDataVO.cur_num / (float)vo.selfDataVO.max_num;

            // Creates only the rows still missing. With 3 pooled rows and 5 entries, rows 3 and 4
            // are added.
            for (var i = mRenders.Count; i < vo.topDataVO.Length; i++)
            {
                var go = NGUITools.AddChild(mGrid.gameObject, mPrefab);
                mRenders.Add(go.GetComponent<UIGroupWarMessageRankRender>());
            }
            // Asks the grid to lay out its children again, so newly added rows and shown or hidden
            // rows are arranged on the next reposition.
            mGrid.repositionNow = true;

            for (var i = 0; i < mRenders.Count; i++)
            {
                if (i < vo.topDataVO.Length)
                {
                    // Writes the zero-based position into each entry before handing it to its row.
                    vo.topDataVO[i].rank = i;
                    mRenders[i].Data = vo.topDataVO[i];
                    mRenders[i].gameObject.SetActive(true);
                }
                else
                {
                    mRenders[i].gameObject.SetActive(false);
                }
            }
        }

        // Schedules the next request after Config.GroupWarRequestTime, using the current day,
        // cityid, place and both unique ids. Its reply re-enters this method, which keeps the
        // polling going.
        UIDelayCall.Begin(gameObject, Config.GroupWarRequestTime, new EventDelegate.Callback(() =>
        {
            mModel.DoGetMessage(day, cityid, place, ak_unique, df_unique);
        }));
    }

    #endregion

    /// <summary>
    /// Maps a win percentage to a colour. Each upper bound is inclusive: 20 gives green, 20.5 blue,
    /// 60 purple, 80 orange, and anything above 80 red.
    /// </summary>
    private Color GetRateColor(float value)
    {
        if (value <= 20)
        {
            return ColorConfig.Green;
        }
        else if (value <= 40)
        {
            return ColorConfig.Blue;
        }
        else if (value <= 60)
        {
            return ColorConfig.Purple;
        }
        else if (value <= 80)
        {
            return ColorConfig.Orange;
        }
        return ColorConfig.Red;
    }

    #region 按钮回调

    /// <summary>
    /// Branch order decides the layout. Days 0 and -1 only rewrite the tips, without showing them
    /// or sending a request. Days 4 and 6 take the duel branch before the day &lt;= 5 test can
    /// catch day 4. Any other day up to 5 uses the full three-panel view. Days above 6 send no
    /// request. In every case the panel still slides in.
    /// </summary>
    void OnClickShow()
    {
        if (day == 0)
        {
            mTips1.text = "賽事還未開始";
            mTips1.color = Color.green;

            mTips2.text = "賽事還未開始";
            mTips2.color = Color.green;

            mTips3.text = "賽事還未開始";
            mTips3.color = Color.green;
        }
        else if (day == -1)
        {
            mTips1.text = "當前賽事已經結束";
            mTips1.color = Color.red;

            mTips2.text = "當前賽事已經結束";
            mTips2.color = Color.red;

            mTips3.text = "當前賽事已經結束";
            mTips3.color = Color.red;
        }
        else if (day == 4 || day == 6)
        {
            mInfo1.SetActive(true);
            mDuel.SetActive(true);
            mTips1.gameObject.SetActive(false);

            mCenter.SetActive(false);
            mBottom.SetActive(false);

            // Moves the Top block into the space freed by hiding Center and Bottom in the duel
            // layout.
            mTop.transform.localPosition = new Vector3(35, 104, 0);
            mModel.DoGetMessage(day, cityid, place, ak_unique, df_unique);
        }
        else if (day <= 5)
        {
            mInfo1.SetActive(true);
            mInfo2.SetActive(true);
            mInfo3.SetActive(true);

            mTips1.gameObject.SetActive(false);
            mTips2.gameObject.SetActive(false);
            mTips3.gameObject.SetActive(false);


            // On day 5 the score column header uses the stronghold-score text; on the other days
            // it uses the plain points text.
            if (day == 5)
            {
                mScoreText.text = "據點分";
            }
            else
            {
                mScoreText.text = "積分";
            }


            // Non-duel requests send empty strings in place of the two unique ids.
            mModel.DoGetMessage(day, cityid, place, string.Empty, string.Empty);
        }

        mOverlay.SetActive(true);
        var tween = TweenPosition.Begin(mMessage, 0.5f, new Vector3(-26f, 0f, 0f));
        tween.method = UITweener.Method.EaseOut;
        // The final argument makes the handler run once, so the Show and Hide buttons swap only
        // after this slide finishes and the handler does not stay on the tween.
        EventDelegate.Add(tween.onFinished, () =>
        {
            mShow.gameObject.SetActive(false);
            mHide.gameObject.SetActive(true);
        }
        , true);

        // onTrigger is inherited from the base behaviour and is told which action happened; no
        // data is passed with it.
        if (onTrigger != null)
            onTrigger("Show", null);
    }

    /// <summary>
    /// Hides the overlay at once but swaps the buttons only when the slide out to x 572 finishes.
    /// </summary>
    void OnClickHide()
    {
        mOverlay.SetActive(false);
        var tween = TweenPosition.Begin(mMessage, 0.5f, new Vector3(572f, 0f, 0f));
        tween.method = UITweener.Method.EaseIn;
        EventDelegate.Add(tween.onFinished, () =>
        {
            mShow.gameObject.SetActive(true);
            mHide.gameObject.SetActive(false);
        }
        , true);

        if (onTrigger != null)
            onTrigger("Hide", null);
    }

    #endregion
}
