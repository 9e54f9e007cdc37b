/*
 * Shows the state of one boss fight: the boss picture, the HP bar, the player's attack count and
 * how many items of the boss's required type are held. Start looks up every widget by path and
 * wires the buttons. Each click forwards the current DragonBossBattleVO through onTrigger, except
 * attack, which sends only its boss id. CommitData redraws everything from mData whenever data is
 * set.
 */
using System;
using UnityEngine;

public class NewDragonBossBattleCanvas : UIScriptBehaviour
{
    
    private Transform mBattle;
    private Transform mDragonHave;

    private UITexture mBoss;//boss图片
    private UILabel mLblHPName;//名字
    private UILabel mLblBossHP;//hp数字
    private UISprite mProgressBg;//进度条
    private UISprite mProgress;//进度条
    private UILabel mLblNum;//我的攻打次数
    private UILabel mLblDesc;//恢复次数描述
    private UIButton mBtnAttack;//攻打
    private UIButton mBtnReward;//奖励
    private UIButton mBtnDanger;//危险机会
    //已拥有
    private UILabel mLblNeed;
    private UISprite mIcon;
    private UILabel mLblHave;
    private UILabel mLblTime;//武神召唤时间

    private UIButton mBtnAdd;//add
    private UIButton mBtnHelp;//help

    protected override void Start()
    {

        mBattle = UnityHelper.Get<Transform>(transform, "Battle");
        mDragonHave = UnityHelper.Get<Transform>(transform, "Border/DragonHave");
        mBoss = UnityHelper.Get<UITexture>(transform, "Battle/Boss");
        mLblHPName = UnityHelper.GetLabel(transform, "Battle/HPpnl/Name");//名字
        mLblBossHP = UnityHelper.GetLabel(transform, "Battle/HPpnl/ProgressBg/Label");//hp数字
        mProgressBg = UnityHelper.GetSprite(transform, "Battle/HPpnl/ProgressBg");//进度条
        mProgressBg.MakePixelPerfect();
        mProgress = UnityHelper.GetSprite(mProgressBg, "Progress");//进度条
        mProgress.MakePixelPerfect();
        mLblNum = UnityHelper.GetLabel(transform, "Battle/BtnAttack/LabelNum");//我的攻打次数
        mLblNum.text = string.Empty;
        mLblNum.MakePixelPerfect();
        mLblDesc = UnityHelper.GetLabel(transform, "Battle/BtnAttack/LabelDesc");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();
        mBtnAttack = UnityHelper.GetButton(transform, "Battle/BtnAttack");
        // The button's y depends on screen height. For example, RealHeight 1136 gives -1136 + 446
        // = -690.
        mBtnAttack.transform.localPosition = new Vector3(0, -Config.RealHeight + 446);
        EventDelegate.Add(mBtnAttack.onClick, OnClickAttack);
        mBtnReward = UnityHelper.GetButton(transform, "Battle/HPpnl/BtnAward");
        EventDelegate.Add(mBtnReward.onClick, OnClickReward);
        mLblNeed = UnityHelper.GetLabel(mDragonHave, "LabelDesc/Sprite/Label");
        mIcon = UnityHelper.GetSprite(mDragonHave, "LabelDesc/Sprite");
        mLblHave = UnityHelper.GetLabel(mDragonHave, "LabelDesc/Sprite/Label/Label");
        mLblTime = UnityHelper.GetLabel(mDragonHave, "LabelTime");
        mLblTime.text = "[FFF600]每天15:00自動進行召喚";
        mLblTime.MakePixelPerfect();
        mBtnDanger = UnityHelper.GetButton(transform, "Battle/HPpnl/BtnDanger");//危险机遇
        EventDelegate.Add(mBtnDanger.onClick, OnClickDanger);
        mBtnAdd = UnityHelper.GetButton(mLblNum, "BtnAdd");//按钮add
        EventDelegate.Add(mBtnAdd.onClick, OnClickAdd);
        mBtnHelp = UnityHelper.GetButton(transform, "Border/BtnHelp");//按钮help
        EventDelegate.Add(mBtnHelp.onClick, OnClickHelp);
        base.Start();
    }

    private void OnClickHelp()
    {
        onTrigger(NewDragonBossBattlEventType.CLICK_HELP, null);
    }

    private void OnClickAdd()
    {
        DragonBossBattleVO oData = (DragonBossBattleVO)mData;
        onTrigger(NewDragonBossBattlEventType.CLICK_ADD, oData);
    }

    private void OnClickDanger()
    {
        DragonBossBattleVO oData = (DragonBossBattleVO)mData;
        onTrigger(NewDragonBossBattlEventType.CLICK_DANGER, oData);
    }

    private void OnClickReward()
    {
        DragonBossBattleVO oData = (DragonBossBattleVO)mData;
        onTrigger(NewDragonBossBattlEventType.CLICK_REWARD, oData);
    }

    /// <summary>
    /// Shows or hides both the battle area and the owned-items panel together. The default false
    /// hides them.
    /// </summary>
    public void SetVistable(bool active = false)
    {
        mBattle.gameObject.SetActive(active);
        mDragonHave.gameObject.SetActive(active);
    }

    private void OnClickAttack()
    {
        DragonBossBattleVO oData = (DragonBossBattleVO)mData;
        ASObject asObject = new ASObject();
        asObject["dragon_id"] = oData.boss_id;
        onTrigger(NewDragonBossBattlEventType.CLICK_ATTACK, asObject);
    }

    /// <summary>
    /// Last boss id drawn. The texture and tween are rebuilt only when the id changes, so
    /// refreshing data for the same boss does not restart the floating animation.
    /// </summary>
    private int mBossID = 0;//hack 记录boss 变动时，重新加载图片
    protected override void CommitData()
    {
        if (mData != null)
        {
            SetVistable(true);
            DragonBossBattleVO oData = (DragonBossBattleVO)mData;
            // The boss table row is keyed by boss_id minus a fixed offset, while XmlHero is looked
            // up by boss_id directly.
            var bossLibrary = XmlModel.Get<XmlBoss>(oData.boss_id - 15251);
            XmlHero xmlInfo = XmlModel.Get<XmlHero>(oData.boss_id);
            if (mBossID != oData.boss_id)
            {
                mBoss.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(xmlInfo.body_img));
                mBoss.MakePixelPerfect();
                mBoss.transform.localPosition = new Vector3(0, -Config.RealHeight / 2);
                // Starts half the screen height below centre and ping-pongs 25 units up over 1.8
                // seconds with ease-in-out.
                TweenPosition.Begin(mBoss.gameObject, 1.8f, new Vector3(mBoss.transform.localPosition.x, mBoss.transform.localPosition.y + 25, 0));
                TweenPosition tp = mBoss.GetComponent<TweenPosition>();
                tp.style = UITweener.Style.PingPong;
                tp.method = UITweener.Method.EaseInOut;
            }
            mBossID = oData.boss_id;
            mLblHPName.text = ColorConfig.GetColorStr(xmlInfo.quality) + xmlInfo.name;
            mLblHPName.MakePixelPerfect();
            mLblBossHP.text = oData.boss_hp + "/" + oData.max_boss_hp;
            mLblBossHP.MakePixelPerfect();
            // Bar width is the HP fraction of the background width. For example, 300 of 1200 HP on
            // a 400-wide background gives 0.25 × 400 = 100.
            float bossHpR = (float)oData.boss_hp / (float)oData.max_boss_hp;
            mProgress.width = (int)(bossHpR * mProgressBg.width);
            // At zero HP the bar is hidden instead of drawn at width 0.
            if (oData.boss_hp == 0)
            {
                mProgress.gameObject.SetActive(false);
            }
            else
            {
                mProgress.gameObject.SetActive(true);
            }

            mLblNum.text = "[FFF600]我的攻打次數：[18FF00]" + oData.cnum + "/" + oData.mnum;
            mLblNum.MakePixelPerfect();
            mLblDesc.text = "每天 00:00 恢復[18FF00]5次挑戰次數";
            mLblDesc.MakePixelPerfect();
            // ballneed is comma separated. Field 1 is the resource id whose head_icon is shown and
            // field 2 the amount after "X", so it needs at least three fields.
            string[] ballNeed = bossLibrary.ballneed.Split(',');
            mLblNeed.text = "X" + ballNeed[2];
            mLblNeed.MakePixelPerfect();
            mIcon.spriteName = XmlModel.Get<XmlResourceBaseCell>(int.Parse(ballNeed[1])).head_icon;
            mIcon.MakePixelPerfect();
            mIcon.width = 30;
            mIcon.height = 30;
            int ballCount = 0;
            // Without a break, the last entry with the boss id sets the count; if none match, zero
            // is shown.
            for (int i = 0; i < oData.listBoss.Count; i++)
            {
                if (oData.listBoss[i].draid == oData.boss_id)
                {
                    ballCount = oData.listBoss[i].num;
                }
            }
            mLblHave.text = "現有（"+ballCount+")";
            mLblHave.MakePixelPerfect();
        }
    }
}
