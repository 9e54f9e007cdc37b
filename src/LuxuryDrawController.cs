/*
 * Runs the luxury draw screen: it requests data for the selected activity, builds a grid of prize
 * cells for the chosen tab and animates a highlight around that grid when a draw result arrives.
 * LuxuryDrawModel feeds it through two observers. An open result is stored as mData and rendered
 * by CommitData. An award result starts the OnPlay timer animation, which ends in OnCreateAward
 * showing the rewards and updating cached score and count fields. mType, set by the three tabs,
 * picks which item group is shown, priced and sent with each draw; tabs 2 and 3 use the ten-draw
 * child, whose clicks return through OnTenTrigger.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LuxuryDrawController : UIScriptBehaviour
{
    private UIGrid mGrid;
    private List<LuxuryDrawItemRenderer> mGame;
    private UIToggle mTabFir;
    private UIToggle mTabTwo;
    private UIToggle mTabThree;
    private UIButton mBtnDraw;
    private UILabel mLblTime;
    private UILabel mLblPlay;
    private UISprite mIcon;
    private UILabel mLblPrice;
    private UISprite mProgressBg;
    private UISprite mProgress;
    private UIButton mBtnReward;
    private Transform mBox;
    private UIScriptBehaviour mTen;
    private LuxuryDrawRewardController mLuxuryDrawReward;
    private UILabel mLblPoint;
    private UILabel mLblProgressNum;
    private LuxuryDrawModel mLuxuryDrawModel;
    private int mType;
    private int mTime;
    private int mPlayNum;
    private int mAwardIndex;
    private List<ResourceValue> mReward;
    /// <summary>
    /// Taken from MoreActivityModel.selectID in Start and sent with every open and draw request.
    /// </summary>
    private int activity_id;

    protected override void Start()
    {
        // 请求活动信息
        MoreActivityModel moreModel = ModelManager.GetModel<MoreActivityModel>();
        ASObject obj = new ASObject();
        activity_id = moreModel.selectID;
        obj["activity_id"] = activity_id;
        mLuxuryDrawModel = ModelManager.GetModel<LuxuryDrawModel>();
        mLuxuryDrawModel.DoLuxuryDrawOpenRequest(obj);
        mLuxuryDrawModel.AddObserver("LuxuryDrawOpenResult", OnLuxuryDrawOpenResult);
        mLuxuryDrawModel.AddObserver("LuxuryDrawAwardResult", OnLuxuryDrawAwardResult);

        UITexture background = UnityHelper.Get<UITexture>(this.transform, "Background");
        background.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2);
        Transform tittle = UnityHelper.Get<Transform>(this.transform, "Canvas/Tittle");
        // Space left after the fixed bars is RealHeight minus 326. For example, RealHeight 960
        // gives 634, which is below 700, so the title is hidden; the title shows only from
        // RealHeight 1026 up.
        float gap = Config.RealHeight - 2*78f - 120 - 50;
        if (gap < 700)
        {
            tittle.gameObject.SetActive(false);
        }
        else
        {
            tittle.gameObject.SetActive(true);
        }
        Transform canvas = UnityHelper.Get<Transform>(this.transform, "Canvas");
        canvas.localPosition = new Vector3(0f, -Config.RealHeight / 2);
        mGame = new List<LuxuryDrawItemRenderer>();
        mGrid = UnityHelper.Get<UIGrid>(this.transform, "Canvas/Bg/Grid");
        mTabFir = UnityHelper.Get<UIToggle>(this.transform, "Canvas/Tab/TabFir");
        EventDelegate.Add(mTabFir.onChange, OnChangeFir);
        mTabTwo = UnityHelper.Get<UIToggle>(this.transform, "Canvas/Tab/TabTwo");
        EventDelegate.Add(mTabTwo.onChange, OnChangeTwo);
        mTabThree = UnityHelper.Get<UIToggle>(this.transform, "Canvas/Tab/TabThree");
        EventDelegate.Add(mTabThree.onChange, OnChangeThree);
        mBtnDraw = UnityHelper.GetButton(this.transform, "Canvas/Bg/BtnDraw");
        EventDelegate.Add(mBtnDraw.onClick, OnClickDrawBtn);
        mReward = new List<ResourceValue>();
        mLblTime = UnityHelper.GetLabel(this.transform, "Canvas/LabelDesc");
        mLblPlay = UnityHelper.GetLabel(this.transform, "Canvas/Bottom/Sprite/Label");
        UILabel tittleDesc = UnityHelper.GetLabel(this.transform, "Canvas/Tittle/Label");
        tittleDesc.text = "豪華抽獎";
        tittleDesc.MakePixelPerfect();
        mIcon = UnityHelper.GetSprite(mBtnDraw, "Sprite/Icon");
        mLblPrice = UnityHelper.GetLabel(mIcon, "Label");
        mProgressBg = UnityHelper.GetSprite(this.transform, "Canvas/Bottom/ProgressBg");
        mProgress = UnityHelper.GetSprite(mProgressBg, "Progress");
        mBox = UnityHelper.Get<Transform>(this.transform, "Box");
        mBox.localPosition = new Vector3(0f, -Config.RealHeight / 2);
        mBox.gameObject.SetActive(false);
        mBtnReward = UnityHelper.GetButton(this.transform, "Canvas/Bottom/BtnReward");
        EventDelegate.Add(mBtnReward.onClick, OnClickReward);
        UILabel lblRewardBtn = mBtnReward.GetComponentInChildren<UILabel>();
        lblRewardBtn.text = "最終大禮";
        lblRewardBtn.MakePixelPerfect();
        mLuxuryDrawReward = UnityHelper.Get<LuxuryDrawRewardController>(this.transform, "LuxuryDrawReward");
        mLuxuryDrawReward.gameObject.SetActive(false);
        mLblPoint = UnityHelper.GetLabel(mBtnDraw, "Sprite/Label");
        mLblProgressNum = UnityHelper.GetLabel(mProgressBg, "Label");
        GameObject ten = UnityHelper.GetObject(this.transform, "Canvas/Bg/Ten");
        // The ten-draw child is attached at runtime, and its onTrigger routes its buttons back to
        // OnTenTrigger.
        mTen = ScriptManager.AddScript(ten, "LuxuryDrawTenController");
        mTen.onTrigger = OnTenTrigger;

        base.Start();
    }

    private void OnTenTrigger(string type, object data)
    {
        // DrawOne becomes a single draw (ten = 0) and DrawTen becomes ten = 1.
        if (type == "DrawOne")
        {
            OnClickDraw();
        }
        if (type == "DrawTen")
        {
            OnClickDraw(1);
        }
    }

    private void OnDestroy()
    {
        // Observers and both animation and countdown timers are removed only when Start has
        // fetched the model.
        if (mLuxuryDrawModel != null)
        {
            mLuxuryDrawModel.RemoveObserver("LuxuryDrawOpenResult", OnLuxuryDrawOpenResult);
            mLuxuryDrawModel.RemoveObserver("LuxuryDrawAwardResult", OnLuxuryDrawAwardResult);
            mLuxuryDrawModel = null;
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            UpdateManager.GetInstance().RemoveTimerHandler(OnPlay);
        }
    }

    /// <summary>
    /// 按下最终礼包
    /// </summary>
    private void OnClickReward()
    {
        mLuxuryDrawReward.gameObject.SetActive(true);
        // The panel gets the same LuxuryDrawVO object, so score fields changed locally in
        // OnCreateAward are what it shows.
        mLuxuryDrawReward.Data = this.mData;
        mLuxuryDrawReward.InvalidNow();
    }

    private void OnLuxuryDrawAwardResult(object data)
    {
        // Animation state: mTime counts steps left in the current lap, mPlayNum counts laps left
        // (three), and mReward keeps a copy of the won items for OnCreateAward.
        mTime = mGame.Count;
        mPlayNum = 3;
        mReward.Clear();
        List<ResourceValue> reward = (List<ResourceValue>)data;
        for (int i = 0; i < reward.Count; i++)
        {
            mReward.Add(reward[i]);
        }
        // Covers every cell with the overlay (tid 1) and finds the cell whose id equals the last
        // reward's id; with several matches the last one wins.
        for (int i = 0; i < mGame.Count; i++)
        {
            ResourceValue resource = mGame[i].Data as ResourceValue;
            resource.tid = 1;
            mGame[i].Data = resource;
            if (resource.id == reward[reward.Count - 1].id)
            {
                mAwardIndex = i;
            }
        }
        // Converts the grid index to a step number along the ring. With 8 cells, indices 4, 5, 6,
        // 7 become 7, 6, 5, 4, so a lap visits cells 0, 1, 2, 3, 7, 6, 5, 4.
        if (mAwardIndex >= 4)
        {
            mAwardIndex = mGame.Count - mAwardIndex + 3;
        }

        // The first lap moves one step every 0.04 s.
        UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.04f, -1);
    }

    private void OnPlay()
    {
        mBox.gameObject.SetActive(true);
        // Each tick uncovers one cell and covers the rest. The step is Count - mTime - 1, so with
        // 8 cells mTime 7 gives step 0 and mTime 0 gives step 7. The step is then mapped to a cell
        // the same way as mAwardIndex.
        mTime--;
        for (int i = 0; i < mGame.Count; i++)
        {
            ResourceValue resource = mGame[i].Data as ResourceValue;
            resource.tid = 1;
            mGame[i].Data = resource;
        }
        int index = mGame.Count - mTime - 1;
        if (index >= 4)
        {
            index = mGame.Count - index + 3;
        }
        // In the last lap the timer is re-added at 0.25 s each tick until the step reaches
        // mAwardIndex. At that step no timer is re-added, the landing cell stays uncovered and
        // OnCreateAward runs 0.6 s later. Example: with 8 cells and the prize at cell 5,
        // mAwardIndex is 6; the lap stops at step 6, which maps back to cell 5.
        if (mPlayNum == 1)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(OnPlay);
            if (this.mAwardIndex > (mGame.Count - mTime - 1))
            {
                UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.25f, -1);
            }
            else
            {
                ResourceValue resource = mGame[index].Data as ResourceValue;
                resource.tid = 0;
                mGame[index].Data = resource;
                UIDelayCall.Begin(base.gameObject, 0.6f, OnCreateAward);
            }
        }
        ResourceValue asset = mGame[index].Data as ResourceValue;
        asset.tid = 0;
        mGame[index].Data = asset;
        // At the end of a lap, the second lap runs at 0.06 s per step and the third starts at 0.2
        // s. When mPlayNum falls to 0 (prize on the final step), no timer is added.
        if (mTime <= 0)
        {
            mPlayNum--;

            UpdateManager.GetInstance().RemoveTimerHandler(OnPlay);
            if (mPlayNum == 2)
            {
                mTime = mGame.Count;
                UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.06f, -1);
            }
            if (mPlayNum == 1)
            {
                mTime = mGame.Count;
                UpdateManager.GetInstance().AddTimerHandler(OnPlay, 0.2f, -1);
            }
        }
    }

    private void OnCreateAward()
    {
        mBox.gameObject.SetActive(false);
        RewardPopup.Show(mReward);
        LuxuryDrawVO data = (LuxuryDrawVO)mData;
        int point = 0;
        // Looks up the points per draw for the current tab; the last matching item wins, and the
        // value stays 0 if none matches.
        for (int i = 0; i < data.item.Count; i++)
        {
            if (data.item[i].type == mType)
            {
                point = data.item[i].point;
            }
        }
        mProgress.gameObject.SetActive(true);
        // Score and daily counts advance locally by one draw per reward entry rather than from a
        // new open reply. The width uses integer math: background 400, scoreCur 150 and scoreMax
        // 300 give 400*150/300 - 6 = 194, and at or above the max it is capped at 394.
        data.scoreCur += point * mReward.Count;
        mProgress.width = Math.Min(mProgressBg.width - 6, (mProgressBg.width * data.scoreCur / data.scoreMax) - 6);
        mLblProgressNum.text = "當前積分" + data.scoreCur + "/" + data.scoreMax;
        mLblProgressNum.MakePixelPerfect();
        if (mType == 1)
        {
            data.levelFirCur += mReward.Count;
            mLblPlay.text = "今日次數：" + (data.levelFirMax - data.levelFirCur);
        }
        if (mType == 2)
        {
            data.levelTwoCur += mReward.Count;
            mLblPlay.text = "今日次數：" + (data.levelTwoMax - data.levelTwoCur);
        }
        if (mType == 3)
        {
            data.levelThreeCur += mReward.Count;
            mLblPlay.text = "今日次數：" + (data.levelThreeMax - data.levelThreeCur);
        }
        mLblPlay.MakePixelPerfect();
        // Clears every overlay so the grid returns to its resting state.
        for (int i = 0; i < mGame.Count; i++)
        {
            ResourceValue resource = mGame[i].Data as ResourceValue;
            resource.tid = 0;
            mGame[i].Data = resource;
        }
    }

    private void OnClickDrawBtn()
    {
        OnClickDraw();
    }

    private void OnClickDraw(int ten = 0)
    {
        ASObject obj = new ASObject();
        // ltype is the current tab; ten is 0 for one draw and 1 for the ten-draw button.
        obj["ltype"] = mType;
        obj["activity_id"] = activity_id;
        obj["ten"] = ten;
        mLuxuryDrawModel.DoLuxuryDrawAwardRequest(obj);
    }

    private void OnLuxuryDrawOpenResult(object data)
    {
        // mData holds the LuxuryDrawVO that CommitData, OnCreateAward, TimeHandler and the reward
        // panel cast and modify in place.
        this.mData = data;
        this.InvalidNow();
    }

    private void OnChangeFir()
    {
        // onChange also fires when a toggle turns off; only the toggle that became active sets
        // mType.
        if (this.mTabFir.value)
        {
            this.mType = 1;
            this.InvalidNow();
        }
    }

    private void OnChangeTwo()
    {
        if (this.mTabTwo.value)
        {
            this.mType = 2;
            this.InvalidNow();
        }
    }

    private void OnChangeThree()
    {
        if (this.mTabThree.value)
        {
            this.mType = 3;
            this.InvalidNow();
        }
    }

    protected override void CommitData()
    {
        base.CommitData();
        if (this.mData != null)
        {
            // Both draw controls are hidden first and shown again below only for types 1 to 3.
            // While mType is still 0, neither shows and the grid stays empty.
            mBtnDraw.gameObject.SetActive(false);
            mTen.gameObject.SetActive(false);
            LuxuryDrawVO data = (LuxuryDrawVO)mData;
            data.activity_id = activity_id;
            // Old cells are destroyed before new ones are built, so switching tabs leaves no cells
            // from another type.
            for (int i = 0; i < mGame.Count; i++)
            {
                GameObject.Destroy(mGame[i].gameObject);
            }
            mGame.Clear();
            for (int i = 0; i < data.item.Count; i++)
            {
                if (data.item[i].type == mType)
                {
                    ResourceValue consume = data.item[i].consume;
                    string str = string.Empty;
                    // Picks the cost icon by cost id; any other id leaves the sprite name empty.
                    if (consume.id == 99901)
                    {
                        str = "daoju_01";
                    }
                    if (consume.id == 99902)
                    {
                        str = "daoju_05";
                    }
                    mIcon.spriteName = str;
                    mIcon.MakePixelPerfect();
                    mIcon.width = 30;
                    mIcon.height = 30;
                    mLblPrice.text = consume.num.ToString();
                    mLblPrice.MakePixelPerfect();
                    mLblPoint.text = "[00ff00]" + "獲得" + data.item[i].point + "積分";
                    mLblPoint.MakePixelPerfect();
                    // Builds one cell per prize in the matching item, with each prize reset to tid
                    // 0 so no overlay shows. If several items share the type, all their prizes are
                    // added and the labels show the last one.
                    for (int j = 0; j < data.item[i].list.Count; j++)
                    {
                        GameObject obj = AssetManager.LoadAtModule("LuxuryDrawItemRenderer", "LuxuryDraw");
                        GameObject item = Instantiate(obj) as GameObject;
                        item.transform.parent = mGrid.transform;
                        item.transform.localScale = Vector3.one;
                        item.transform.localPosition = Vector3.zero;
                        LuxuryDrawItemRenderer luxuryDrawItemRenderer = item.GetComponent<LuxuryDrawItemRenderer>();
                        data.item[i].list[j].tid = 0;
                        luxuryDrawItemRenderer.Data = data.item[i].list[j];
                        mGame.Add(luxuryDrawItemRenderer);
                    }
                }
            }
            mGrid.repositionNow = true;
            mLblTime.text = "[00ff00]" + "活動剩餘時間: " + RemainTime.SetDayLeftTime(data.remainingTime);
            mLblTime.MakePixelPerfect();
            // Removed first so each refresh restarts the countdown from the new remainingTime
            // instead of adding another registration.
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            if (data.remainingTime > 0)
            {
                UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
            }

            if (mType == 1)
            {
                mLblPlay.text = "今日次數：" + (data.levelFirMax - data.levelFirCur);
                mBtnDraw.gameObject.SetActive(true);
                mTen.gameObject.SetActive(false);
            }
            if (mType == 2)
            {
                mLblPlay.text = "今日次數：" + (data.levelTwoMax - data.levelTwoCur);
                mBtnDraw.gameObject.SetActive(false);
                mTen.gameObject.SetActive(true);
                // data.type tells the ten-draw child which item's cost and points to show.
                data.type = mType;
                mTen.Data = data;
            }
            if (mType == 3)
            {
                mLblPlay.text = "今日次數：" + (data.levelThreeMax - data.levelThreeCur);
                mBtnDraw.gameObject.SetActive(false);
                mTen.gameObject.SetActive(true);
                data.type = mType;
                mTen.Data = data;
            }
            mLblPlay.MakePixelPerfect();
            // The bar is hidden at zero score because the width formula would give -6.
            if (data.scoreCur == 0)
            {
                mProgress.gameObject.SetActive(false);
            }
            else
            {
                mProgress.gameObject.SetActive(true);
            }
            mProgress.width = Math.Min(mProgressBg.width - 6, (mProgressBg.width * data.scoreCur / data.scoreMax) - 6);
            mLblProgressNum.text = "當前積分" + data.scoreCur + "/" + data.scoreMax;
            mLblProgressNum.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Ticks once a second. The countdown stops once remainingTime reaches zero.
    /// </summary>
    protected virtual void TimeHandler()
    {
        // Decrements the cached VO directly, so the reward panel and any later CommitData see the
        // reduced time.
        LuxuryDrawVO data = (LuxuryDrawVO)mData;
        data.remainingTime--;
        mLblTime.text = "[00ff00]" + "活動剩餘時間: " + RemainTime.SetDayLeftTime(data.remainingTime);
        mLblTime.MakePixelPerfect();
        if (data.remainingTime <= 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }
}
