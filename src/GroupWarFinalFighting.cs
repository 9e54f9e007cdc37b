/*
 * Plays one group-war duel report as an animated fight, with the attacker info on the left and the
 * defender info on the right, or shows a pre-fight countdown instead. CommitData fills both panels
 * and calls EnterAnimte, which jumps the fighters in and schedules one MoveCenter. MoveCenter
 * brings the fighters together and calls Animate, whose effect ends in MoveBack. MoveBack either
 * loops through DoBattle to a second clash or, once a loser is marked dead, calls FinishAnimate.
 * FinishAnimate fades the loser and raises "MatchFinish" to the owner. mCount counts clashes
 * across these callbacks, and mShowPopup, set through the messager, suppresses the screen shake.
 */
using UnityEngine;
using System;
using ProtoBuf;


public class GroupWarFinalFighting : UIScriptBehaviour
{
    //左侧布局
    private UIWidget mLeftInfo;
    /// <summary>
    /// Left fighter; its Data still holds the previous report's attacker when CommitData runs, so
    /// CommitData can tell whether the same fighter stays on for the next duel.
    /// </summary>
    private UIGroupWarHeroRender mLeftHero;
    private UIPatternItemRenderer mLeftPattern;
    private UILabel mLeftPower;
    private UILabel mLeftName;
    private UILabel mLeftServer;
    private UILabel mLeftFamilyName;
    private UILabel mLeftSurvival;
    private GameObject mLeftSelf;
    //右侧布局
    private UIWidget mRightInfo;
    /// <summary>
    /// Right fighter; CommitData compares it against the new defender info in the same way as
    /// mLeftHero.
    /// </summary>
    private UIGroupWarHeroRender mRightHero;
    private UIPatternItemRenderer mRightPattern;
    private UILabel mRightPower;
    private UILabel mRightName;
    private UILabel mRightServer;
    private UILabel mRightFamilyName;
    private UILabel mRightSurvival;
    private GameObject mRightSelf;

    /// <summary>
    /// Countdown label, visible only while SetStatus(false) hides the fight widgets.
    /// </summary>
    private UILabel mCountTime;
    private UIButton mCheck;
    private BattleSceneShaker mShaker;

    private GroupWarMessager mMessager;
    /// <summary>
    /// True while the messager reports "Show"; Animate skips the first-clash screen shake during
    /// that time.
    /// </summary>
    private bool mShowPopup;

    /// <summary>
    /// Clash effect, created on first use by CreateAnimation and reused (hidden, not destroyed) for
    /// every later clash.
    /// </summary>
    private UIAnimation mAnimation;
    /// <summary>
    /// Clashes played for the current report: 1 after the first, then reset to 0 at the second,
    /// when the loser is decided.
    /// </summary>
    private int mCount;

    protected override void Start()
    {
        mLeftInfo = UnityHelper.Get<UIWidget>(transform, "LeftInfo");
        mLeftHero = UnityHelper.Get<UIGroupWarHeroRender>(transform, "LeftHero");
        mLeftPattern = UnityHelper.Get<UIPatternItemRenderer>(mLeftInfo, "PatternItemRenderer");
        mLeftServer = UnityHelper.GetLabel(mLeftInfo, "Server");
        mLeftFamilyName = UnityHelper.GetLabel(mLeftInfo, "FName");
        mLeftSurvival = UnityHelper.GetLabel(mLeftInfo, "Survival");
        mLeftSelf = UnityHelper.GetObject(mLeftInfo, "Self");
        mLeftPower = UnityHelper.GetLabel(mLeftInfo, "Power");
        mLeftName = UnityHelper.GetLabel(mLeftInfo, "Name");

        mRightInfo = UnityHelper.Get<UIWidget>(transform, "RightInfo");
        mRightHero = UnityHelper.Get<UIGroupWarHeroRender>(transform, "RightHero");
        mRightPattern = UnityHelper.Get<UIPatternItemRenderer>(mRightInfo, "PatternItemRenderer");
        mRightServer = UnityHelper.GetLabel(mRightInfo, "Server");
        mRightFamilyName = UnityHelper.GetLabel(mRightInfo, "FName");
        mRightSurvival = UnityHelper.GetLabel(mRightInfo, "Survival");
        mRightSelf = UnityHelper.GetObject(mRightInfo, "Self");
        mRightPower = UnityHelper.GetLabel(mRightInfo, "Power");
        mRightName = UnityHelper.GetLabel(mRightInfo, "Name");

        mCountTime = UnityHelper.GetLabel(transform, "CountTime");
        mShaker = GetComponent<BattleSceneShaker>();

        mCheck = UnityHelper.GetButton(transform, "Check");
        UIButton close = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(mCheck.onClick, OnClickCheck);
        EventDelegate.Add(close.onClick, OnClickClose);

        // Starts looping fight music; OnDestroy swaps in another looping track when the panel
        // closes.
        AudioManager.GetInstance().PlayMusic("fight_bg1", true);

        base.Start();
    }

    protected override void CommitData()
    {
        // Anything other than a GroupWarReportValue leaves the panel untouched.
        GroupWarReportValue v = mData as GroupWarReportValue;
        if (v != null)
        {
            SetStatus(true);

            bool animateLeft = false;
            // A fighter who stays from the previous report (same name and pid on the same side)
            // should not jump in again, so the match is recorded before Data is overwritten below.
            if (mLeftHero.Data != null)
            {
                GroupWarFightValue left = mLeftHero.Data as GroupWarFightValue;
                animateLeft = left.name == v.akinfo.name && left.pid == v.akinfo.pid;
            }
            mLeftPattern.Data = v.akinfo.pattern;
            mLeftServer.text = v.akinfo.pid;
            mLeftFamilyName.text = v.akinfo.fname;
            mLeftSurvival.text = v.akinfo.curnum + "人";
            mLeftHero.Data = v.akinfo;
            mLeftSelf.SetActive(v.akinfo.iself == 1);
            mLeftPower.text = v.akinfo.power.ToString();
            mLeftName.text = v.akinfo.name;

            bool animateRight = false;
            if (mRightHero.Data != null)
            {
                GroupWarFightValue right = mRightHero.Data as GroupWarFightValue;
                animateRight = right.name == v.dfinfo.name && right.pid == v.dfinfo.pid;
            }
            mRightPattern.Data = v.dfinfo.pattern;
            mRightServer.text = v.dfinfo.pid;
            mRightFamilyName.text = v.dfinfo.fname;
            mRightSurvival.text = v.dfinfo.curnum + "人";
            mRightHero.Data = v.dfinfo;
            mRightSelf.SetActive(v.dfinfo.iself == 1);
            mRightPower.text = v.dfinfo.power.ToString();
            mRightName.text = v.dfinfo.name;

            // If both fighters are kept, both re-enter; otherwise only a side whose fighter
            // changed enters. Either branch passes at least one true, so EnterAnimte schedules
            // exactly one MoveCenter.
            if (animateLeft && animateRight)
            {
                EnterAnimte(true, true);
            }
            else
            {
                EnterAnimte(!animateLeft, !animateRight);
            }
        }
    }

    void OnDestroy()
    {
        // Switches to another looping background track when the fight panel is destroyed.
        AudioManager.GetInstance().PlayMusic("dungeon_bg3", true);
    }

    #region 战斗动画

    /// <summary>
    /// Loads the clash effect as a child at the meeting height y = -48; destroyOnFinish is off so
    /// Animate can replay the same instance.
    /// </summary>
    private UIAnimation CreateAnimation()
    {
        string path = AssetURI.GetEffectPath("130112");
        GameObject prefab = AssetManager.Load(path);
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, -48, 0);

        UIAnimation anim = go.GetComponent<UIAnimation>();
        anim.depth = 50;
        anim.destroyOnFinish = false;

        return anim;
    }

    private void MoveCenter()
    {
        // Fighters stop 40 units either side of centre. Only the right move carries the Animate
        // callback, so the clash starts once, when both 0.2 s moves have ended.
        Vector3 to1 = new Vector3(-40, -48, 0);
        mLeftHero.Move(to1, 0.2f);

        Vector3 to2 = new Vector3(-to1.x, -48, 0);
        mRightHero.Move(to2, 0.2f, Animate);
    }

    private void MoveBack()
    {
        Vector3 to = new Vector3(-160, -48, 0);
        // Hides the finished effect before the fighters separate.
        mAnimation.gameObject.SetActive(false);

        // With both fighters alive they return to ±160 and DoBattle starts the next clash;
        // otherwise only the survivor walks back and FinishAnimate follows.
        if (!mLeftHero.IsDead && !mRightHero.IsDead)
        {
            mLeftHero.Move(to, 0.2f, DoBattle);
            // The same vector is reused with x mirrored, giving +160 for the right side.
            to.x = -to.x;
            mRightHero.Move(to, 0.2f);
        }
        else
        {
            if (mLeftHero.IsDead)
            {
                to.x = -to.x;
                mRightHero.Move(to, 0.2f, FinishAnimate);
            }
            else
            {
                mLeftHero.Move(to, 0.2f, FinishAnimate);
            }
        }
    }

    private void Animate()
    {
        if (mAnimation == null)
        {
            mAnimation = CreateAnimation();
        }

        mLeftHero.Shake(0.25f);
        mRightHero.Shake(0.25f);

        // ResetToBeginning replays the reused effect from the start, and its end calls MoveBack.
        mAnimation.gameObject.SetActive(true);
        mAnimation.ResetToBeginning();
        mAnimation.onFinished = MoveBack;

        // Starting from mCount 0, a report plays two clashes: the first only shakes the screen and
        // the second marks the loser dead. Example: with wside 1, at count 2 the right hero is
        // flagged dead at once, so MoveBack sees it, and its death animation plays 0.4 s later
        // with argument -1.
        ++mCount;
        if (mCount == 2)
        {
            mCount = 0;
            GroupWarReportValue v = mData as GroupWarReportValue;
            if (v.wside == 1)
            {
                mRightHero.IsDead = true;
                UIDelayCall.Begin(mRightHero.gameObject, 0.4f, () => { mRightHero.Dead(-1); });
            }
            else
            {
                mLeftHero.IsDead = true;
                UIDelayCall.Begin(mLeftHero.gameObject, 0.4f, () => { mLeftHero.Dead(1); });
            }
        }
        else if (mCount == 1 && !mShowPopup)
        {
            // Horizontal screen shake on the first clash, skipped while a messager popup is shown.
            mShaker.Shake(0.5f, BattleSceneShaker.Type.Horizontal);
        }
    }

    private void DoBattle()
    {
        // A 0.2 s pause between the fighters returning and the second clash.
        UIDelayCall.Begin(gameObject, 0.2f, MoveCenter);
    }

    /// <summary>
    /// Each requested side is reset and jumps in from off-screen (±460) to its start spot (±160).
    /// The info panel alpha is reset to 1 because FinishAnimate fades the loser's panel to 0.
    /// </summary>
    private void EnterAnimte(bool animateLeft, bool animateRight)
    {
        if (animateLeft)
        {
            mLeftInfo.alpha = 1;
            mLeftInfo.gameObject.SetActive(true);
            mLeftHero.gameObject.SetActive(true);
            mLeftHero.transform.localPosition = new Vector3(-460, -48, 0);
            mLeftHero.IsDead = false;
            // When both sides enter, only the right jump carries the MoveCenter callback, so the
            // clash is started once.
            if (animateRight)
            {
                mLeftHero.Jump(new Vector3(-160, -48, 0));
            }
            else
            {
                mLeftHero.Jump(new Vector3(-160, -48, 0), () =>
                    {
                        UIDelayCall.Begin(gameObject, 0.05f, MoveCenter);
                    });
            }
        }
        if (animateRight)
        {
            mRightInfo.alpha = 1;
            mRightInfo.gameObject.SetActive(true);
            mRightHero.gameObject.SetActive(true);
            mRightHero.transform.localPosition = new Vector3(460, -48, 0);
            mRightHero.IsDead = false;
            mRightHero.Jump(new Vector3(160, -48, 0), () =>
                {
                    UIDelayCall.Begin(gameObject, 0.05f, MoveCenter);
                });
        }
    }

    private void FinishAnimate()
    {
        GroupWarReportValue v = mData as GroupWarReportValue;
        // wside 1 means the left fighter won, so the right panel and hero fade out over 0.2 s. The
        // winner's PlayWin flag is wintype == 1 on the left and wintype == 2 on the right. When
        // PlayWin ends, the owner gets "MatchFinish" with the report.
        if (v.wside == 1)
        {
            TweenAlpha.Begin(mRightInfo.gameObject, 0.2f, 0);
            TweenAlpha.Begin(mRightHero.gameObject, 0.2f, 0);
            mLeftHero.PlayWin(v.wintype == 1, () =>
                {
                    if (onTrigger != null)
                    {
                        onTrigger("MatchFinish", mData);
                    }
                });
        }
        else
        {
            TweenAlpha.Begin(mLeftInfo.gameObject, 0.2f, 0);
            TweenAlpha.Begin(mLeftHero.gameObject, 0.2f, 0);
            mRightHero.PlayWin(v.wintype == 2, () =>
                {
                    if (onTrigger != null)
                    {
                        onTrigger("MatchFinish", mData);
                    }
                });
        }
    }

    #endregion

    private void OnClickCheck()
    {
        if (onTrigger != null)
        {
            // Hands the current report to the owner under "CheckReport".
            onTrigger("CheckReport", mData);
        }
    }

    private void OnClickClose()
    {
        // Destroying the panel also triggers OnDestroy's music change.
        Destroy(gameObject);
    }

    private void OnMessagerTrigger(string type, object data)
    {
        // Any trigger other than "Show" clears the flag, which re-enables the first-clash screen
        // shake.
        if (type == "Show")
        {
            mShowPopup = true;
        }        
        else
        {
            mShowPopup = false;
        }
    }

    private void SetStatus(bool isFight)
    {
        // Returns without change until mIsStart is set, so calls from CommitData or SetCountTime
        // before the panel has started do not switch views.
        if (!mIsStart)
        {
            return;
        }

        // true shows the fight (both sides and the report button) and hides the countdown; false
        // does the opposite.
        mCheck.gameObject.SetActive(isFight);
        mCountTime.gameObject.SetActive(!isFight);
        mLeftInfo.gameObject.SetActive(isFight);
        mLeftHero.gameObject.SetActive(isFight);
        mRightInfo.gameObject.SetActive(isFight);
        mRightHero.gameObject.SetActive(isFight);
    }

    public GroupWarMessager GetMessager()
    {
        // Created once on demand as a child; its trigger feeds OnMessagerTrigger, which tracks
        // whether a popup is shown.
        if (mMessager == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("GroupWarMessager", "GroupWar");
            GameObject go = NGUITools.AddChild(gameObject, prefab);
            mMessager = go.GetComponent<GroupWarMessager>();
            mMessager.onTrigger = OnMessagerTrigger;
        }
        return mMessager;
    }

    public void SetCountTime(int value)
    {
        // May be called before Start has assigned the label, so the label is looked up here if
        // needed.
        if (mCountTime == null)
        {
            mCountTime = UnityHelper.GetLabel(transform, "CountTime");
        }
        SetStatus(false);
        // Countdown text with the seconds value inserted.
        mCountTime.text = "對戰即將開始（" + value + "秒）";
    }
}
