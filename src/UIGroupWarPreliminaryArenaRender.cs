/*
 * Plays one preliminary-round match between two players from a GroupWarReportValue. CommitData
 * fills each side's pattern, power, name, platform and family, survivor count and self marker,
 * hands each hero render its side's info, then starts the scripted fight. The heroes jump in and
 * clash at the center through MoveCenter, Animate and MoveBack, with DoBattle between clashes. On
 * the second clash the loser given by wside dies, and FinishAnimate fades the losing side and
 * plays the winner's celebration. Progress goes up through onTrigger as 'ShakeScene' and
 * 'MatchFinish', and the check button raises 'CheckReport' through eventHandler.
 */
using UnityEngine;

/// <summary>
/// 跨服战对战Render
/// </summary>
public class UIGroupWarPreliminaryArenaRender : UIItemRenderer
{
    /// <summary>
    /// 左侧活动时显示的容器
    /// </summary>
    UIWidget mLeftInfo;

    /// <summary>
    /// 左侧英雄
    /// </summary>
    UIGroupWarHeroRender mLeftHero;

    /// <summary>
    /// 左侧单位阵型
    /// </summary>
    UIPatternItemRenderer mLeftPattern;

    /// <summary>
    /// 左侧战力
    /// </summary>
    UILabel mLeftPower;

    /// <summary>
    /// 左侧玩家名称
    /// </summary>
    UILabel mLeftName;

    /// <summary>
    /// 左侧说明文字
    /// </summary>
    UILabel mLeftText;


    /// <summary>
    /// 左侧生存人数
    /// </summary>
    UILabel mLeftSurvival;

    /// <summary>
    /// 自己本人标记
    /// </summary>
    GameObject mLeftSelf;

    //----------------------------------------------------------
    /// <summary>
    /// 右侧活动时显示的容器
    /// </summary>
    UIWidget mRightInfo;

    /// <summary>
    /// 右侧英雄
    /// </summary>
    UIGroupWarHeroRender mRightHero;

    /// <summary>
    /// 右侧单位阵型
    /// </summary>
    UIPatternItemRenderer mRightPattern;

    /// <summary>
    /// 右侧战力
    /// </summary>
    UILabel mRightPower;

    /// <summary>
    /// 右侧玩家名称
    /// </summary>
    UILabel mRightName;

    /// <summary>
    /// 右侧说明文字
    /// </summary>
    UILabel mRightText;

    /// <summary>
    /// 右侧生存人数
    /// </summary>
    UILabel mRightSurvival;

    /// <summary>
    /// 自己本人标记
    /// </summary>
    GameObject mRightSelf;

    //----------------------------------------------------------
    /// <summary>
    /// 倒计时文字
    /// </summary>
    UILabel mCountTime;

    /// <summary>
    /// 查看战报
    /// </summary>
    UIButton mCheck;

    /// <summary>
    /// 对阵开始显示的图片
    /// </summary>
    GameObject mStart;

    /// 对阵结束显示的图片 
    GameObject mFinish;

    //动画
    UIAnimation mAnimation;    
    //统计死亡人数(用于处理英雄死亡后的逻辑)
    int mCount;   

    protected override void Start()
    {
        Initialize();

        base.Start();
    }

    void Initialize()
    {
        // mFinish being null serves as the not-yet-initialized test, so Finish can run before
        // Start without repeating the lookups or adding the click handler twice.
        if (mFinish == null)
        {
            mStart = UnityHelper.GetObject(transform, "StartFlag");
            mFinish = UnityHelper.GetObject(transform, "FinishFlag");

            mLeftInfo = UnityHelper.Get<UIWidget>(transform, "LeftInfo");
            mLeftHero = UnityHelper.Get<UIGroupWarHeroRender>(transform, "LeftHero");
            // The pattern, labels and self marker are looked up under the side's info container;
            // the hero is looked up under the root.
            mLeftPattern = UnityHelper.Get<UIPatternItemRenderer>(mLeftInfo, "Pattern");
            mLeftPower = UnityHelper.GetLabel(mLeftInfo, "Power");
            mLeftName = UnityHelper.GetLabel(mLeftInfo, "Name");;
            mLeftText = UnityHelper.GetLabel(mLeftInfo, "Label");;
            mLeftSurvival= UnityHelper.GetLabel(mLeftInfo, "Survival");;
            mLeftSelf = UnityHelper.GetObject(mLeftInfo, "Self");

            mRightInfo = UnityHelper.Get<UIWidget>(transform, "RightInfo");
            mRightHero = UnityHelper.Get<UIGroupWarHeroRender>(transform, "RightHero");
            mRightPattern = UnityHelper.Get<UIPatternItemRenderer>(mRightInfo, "Pattern");
            mRightPower = UnityHelper.GetLabel(mRightInfo, "Power");
            mRightName = UnityHelper.GetLabel(mRightInfo, "Name");;
            mRightText = UnityHelper.GetLabel(mRightInfo, "Label");;
            mRightSurvival = UnityHelper.GetLabel(mRightInfo, "Survival");;
            mRightSelf = UnityHelper.GetObject(mRightInfo, "Self");

            mCountTime = UnityHelper.GetLabel(transform, "Countdown");
            mCheck = UnityHelper.GetButton(transform, "Check");
            EventDelegate.Add(mCheck.onClick, OnClickCheck);
        }
    }

    protected override void CommitData()
    {
        var data = mData as GroupWarReportValue;
        if (data != null)
        { 
            // 左侧信息
            mLeftPattern.Data = data.akinfo.pattern;
            mLeftPower.text = data.akinfo.power.ToString();
            mLeftName.text = data.akinfo.name;
            // The info text shows the platform id in yellow, then the family name in green on the
            // next line.
            mLeftText.text = "[ffff00]" + data.akinfo.pid + "\n[00ff00]" + data.akinfo.fname;
            
            // The hero render reads this as a GroupWarFightValue for its hero_id and HP.
            mLeftHero.Data = data.akinfo;
            mLeftSurvival.text = data.akinfo.curnum + "人";
            // The self marker shows only when iself is 1.
            mLeftSelf.SetActive(data.akinfo.iself == 1);

            // 右侧信息
            mRightPattern.Data = data.dfinfo.pattern;
            mRightPower.text = data.dfinfo.power.ToString();
            mRightName.text = data.dfinfo.name;
            mRightText.text = "[ffff00]" + data.dfinfo.pid + "\n[00ff00]" + data.dfinfo.fname;

            mRightHero.Data = data.dfinfo;
            mRightSurvival.text = data.dfinfo.curnum + "人";
            mRightSelf.SetActive(data.dfinfo.iself == 1);

            // Hides the finish, start and countdown states that Finish or SetCountTime may have
            // left, before the fight plays.
            mCheck.gameObject.SetActive(true);
            mFinish.SetActive(false);
            mStart.SetActive(false);
            mCountTime.gameObject.SetActive(false);

            EnterAnimte();
        }
    }

    /// <summary>
    /// 创建战斗动画对象
    /// </summary>
    UIAnimation CreateAnimation()
    {
        // Instantiates the clash effect as a child at center height 75. destroyOnFinish is false
        // so Animate can replay the same object for every clash.
        var path = AssetURI.GetEffectPath("130112");
        var prefab = AssetManager.Load(path);
        var go = Instantiate(prefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, 75, 0);

        var ret = go.GetComponent<UIAnimation>();
        ret.depth = 50;
        ret.destroyOnFinish = false;
        return ret;
    }

    /// <summary>
    /// 向中央移动
    /// </summary>
    void MoveCenter()
    {
        // Both heroes tween to ±30 in 0.2 s. Only the right hero's finish starts Animate, which
        // works because both tweens have the same length.
        Vector3 to = new Vector3(-30f, 75, 0);
        mLeftHero.Move(to, 0.2f);

        to.x = -to.x;
        mRightHero.Move(to, 0.2f, Animate);
    }

    /// <summary>
    /// 向四周移动
    /// </summary>
    void MoveBack()
    {
        Vector3 to = new Vector3(-120, 75, 0);

        // The effect is hidden between clashes and shown again by Animate.
        mAnimation.gameObject.SetActive(false);

        // While both heroes live, they return to ±120, and the left hero's arrival schedules the
        // next clash through DoBattle. Otherwise only the survivor walks back, and its arrival
        // runs FinishAnimate.
        if (!mLeftHero.IsDead && !mRightHero.IsDead)
        {
            mLeftHero.Move(to, 0.2f, DoBattle);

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

    void Animate()
    {
        // The effect object is created once and reused.
        if (mAnimation == null)
        {
            mAnimation = CreateAnimation();
        }
        mLeftHero.Shake(0.25f);
        mRightHero.Shake(0.25f);
        mAnimation.gameObject.SetActive(true);
        mAnimation.ResetToBeginning();
        // When the effect finishes, the heroes return to their places.
        mAnimation.onFinished = MoveBack;
        
        // mCount counts clashes. The first clash raises 'ShakeScene'; the second marks the loser
        // from wside and resets the count, which makes the next MoveBack end the match.
        mCount++;
        if (mCount == 2)
        {
           mCount = 0;
            var data = mData as GroupWarReportValue;
            // wside 1 means the left side won; any other value is treated as a right win.
            if (data.wside == 1)    //左胜
            {
                mRightHero.IsDead = true;
                // Death starts 0.4 s later. The right loser uses dir -1 and leaves to x = 500; the
                // left loser uses dir 1 and leaves to x = -500.
                UIDelayCall.Begin(mRightHero.gameObject, 0.4f, delegate 
                { 
                    mRightHero.Dead(-1);
                });
            }
            else    //右胜
            {
                mLeftHero.IsDead = true;
                UIDelayCall.Begin(mLeftHero.gameObject, 0.4f, delegate 
                { 
                    mLeftHero.Dead(1);
                });
            } 
        }
        else if(mCount==1)
        {
            if (onTrigger != null)
            {
                onTrigger("ShakeScene", null);   
            }
        }
    }

    /// <summary>
    /// 跳跃结束开始战斗
    /// </summary>
    void DoBattle()
    {
        // Pauses 0.2 s after the return before the next clash.
        UIDelayCall.Begin(gameObject, 0.2f, MoveCenter);
    }

    /// <summary>
    /// 进入动画
    /// </summary>
    void EnterAnimte()
    {
        // Alpha and IsDead are reset because the previous match may have faded this side to 0 and
        // marked its hero dead.
        mLeftInfo.alpha = 1f;
        mLeftInfo.gameObject.SetActive(true);
        mLeftHero.gameObject.SetActive(true);
        mLeftHero.transform.localPosition = new Vector3(-485f, 75f, 0f);
        mLeftHero.IsDead = false;
        // Each hero starts offscreen at ±485 and jumps to ±120. Both flights take 365/800 ≈ 0.46
        // s, so they land together, and only the right landing continues the sequence 0.05 s
        // later.
        mLeftHero.Jump(new Vector3(-120f, 75f, 0f), null);

        mRightInfo.alpha = 1f;
        mRightHero.gameObject.SetActive(true);
        mRightInfo.gameObject.SetActive(true);
        mRightHero.transform.localPosition = new Vector3(485f, 75f, 0f);
        mRightHero.IsDead = false;
        mRightHero.Jump(new Vector3(120f, 75f, 0f), delegate
        {
            UIDelayCall.Begin(gameObject, 0.05f, MoveCenter);
        });
    }


    void FinishAnimate()
    {
        var data = mData as GroupWarReportValue;
        // The losing side's info and hero fade out over 0.2 s while the winner plays a non-streak
        // win. 'MatchFinish' is raised with the report once that ends.
        if (data.wside == 1)    //左胜
        {
            TweenAlpha.Begin(mRightInfo.gameObject, 0.2f, 0f);
            TweenAlpha.Begin(mRightHero.gameObject, 0.2f, 0f);
            mLeftHero.PlayWin(false, delegate 
            { 
                if (onTrigger != null)
                {
                    onTrigger("MatchFinish", mData);  
                }
            });
        }
        else    //右胜
        {
            TweenAlpha.Begin(mLeftInfo.gameObject, 0.2f, 0f);
            TweenAlpha.Begin(mLeftHero.gameObject, 0.2f, 0f);
            mRightHero.PlayWin(false, delegate 
            {
                if (onTrigger != null)
                {
                    onTrigger("MatchFinish", mData);   
                }
            });
        }
    }
         
    void OnClickCheck()
    {
        if (eventHandler != null)
        {
            eventHandler("CheckReport", mData);
        }
    }

    public void Finish()
    {
        // Initialize does the lookups first, since this may be called before Start.
        Initialize();

        // Hides both sides and all controls and shows only the finish flag.
        mLeftInfo.gameObject.SetActive(false);
        mLeftHero.gameObject.SetActive(false);
        mRightInfo.gameObject.SetActive(false);
        mRightHero.gameObject.SetActive(false);
        mFinish.SetActive(true);
        mStart.SetActive(false);
        mCountTime.gameObject.SetActive(false);
        mCheck.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置倒计时
    /// </summary>
    public void SetCountTime(int value)
    {
        // The start and finish flags are hidden only when the countdown first becomes visible;
        // later calls only rewrite the seconds in the text.
        if (!mCountTime.gameObject.activeSelf)
        {
            mCountTime.gameObject.SetActive(true);
            mStart.SetActive(false);
            mFinish.SetActive(false);
        }

        mCountTime.text = "對戰即將開始（" + value + "秒）";
    }
}
