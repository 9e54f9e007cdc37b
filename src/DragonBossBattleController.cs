/*
 * Drives the dragon boss screen of the family view from DragonBossBattleModel notifications. Start
 * resolves every widget, subscribes six model events and asks for the family boss info. The reply
 * lands in mData, and CommitData then draws either the live-boss view (nonzero boss_id) or a
 * scrollable list of summonable bosses built from XmlBoss. Centering a list item fills mCenterGO,
 * which the attack button and the confirm callback read to request a summon; a successful summon
 * plays an entry animation guarded by mPlayFlag. HP notifications queue floating damage texts, a
 * one-second timer counts the phase down, and OnDestroy unsubscribes the handlers and the timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DragonBossBattleController : UIScriptBehaviour
{
    protected DragonBossBattleTopTenController mDangerPopup;
    private UIButton mBtnDanger;
    private UIButton mBtnHelp;
    private UIButton mBtnClose;
    private DragonBossBattleAttack mAttack;
    private Transform mNameTab;
    private UIButton mBtnAttack;
    private DragonBossBattleFinish mBossBattleFinishReward;
    private DragonBossBattleReward mDragonBossBattleReward;
    private UIPanel mBoss;
    private UIScrollView mBossSC;
    private UIGrid mGridBoss;
    private List<DragonBossBattleItemRenderer> mGameObj;
    private UICenterOnChild mCenter;
    private UILabel mLblNeed;
    private UILabel mLblBossName;
    private UILabel mLblName;
    private Transform mPnlHP;
    private UILabel mLblHPName;
    private UILabel mLblHPLeftTime;
    private UILabel mLblTime;//剩余时间
    protected DragonBossBattleModel mDragonBossBattleModel;
    protected Transform mFloat;
    /// <summary>
    /// Last object centered in the boss list, set by OnMoveFinish; OnClickAttack and OnAttack read
    /// its renderer's XmlBoss, so a centering must have happened before either runs, otherwise this
    /// is null.
    /// </summary>
    private GameObject mCenterGO;
    /// <summary>
    /// Ring buffers of nicknames and damage strings, filled by OnGetBossHP and read back by
    /// CreateBossHpFloat. mCount is the 1-based write position and mIndex the 1-based read
    /// position; both cycle through 1..29, so only slots 0..28 are used.
    /// </summary>
    protected string[] mNameStr = new string[30];
    protected string[] mKillHpStr = new string[30];
    private UISprite mIcon;
    private Transform mPnlArrow;
    protected int mCount;
    protected int mIndex;
    private UITexture mDragonBoss;//龙神
    private UILabel mLblHave;
    private UISprite mIconHave;
    private DragonBossBattleHelp mDragonBossBattleHelp;
    private Transform mBorder;
    /// <summary>
    /// Added at runtime by ScriptManager in Start and typed only as UIScriptBehaviour; OnMoveFinish
    /// hands it the centered XmlBoss.
    /// </summary>
    private UIScriptBehaviour mDragonBossBattleMaxCanvas;
    private Transform mNameBor;
    private Transform mButtonTransform;
    private int mPlayFlag;//动画飞入标志

    protected override void Start()
    {
        mGameObj = new List<DragonBossBattleItemRenderer>();
        mDragonBossBattleModel = ModelManager.GetModel<DragonBossBattleModel>();
        // Observers are added before DoGetFamilyBossInfoRequest, so the handlers are already in
        // place when the reply is dispatched.
        mDragonBossBattleModel.AddObserver("GetFamilyBossInfoResule", OnGetFamilyBossInfoResule);
        mDragonBossBattleModel.AddObserver("CallDragonResule", OnCallDragonResule);
        mDragonBossBattleModel.AddObserver("GetDragonTopTenResule", OnGetDragonTopTenResule);
        mDragonBossBattleModel.AddObserver("getBossHP", OnGetBossHP);
        mDragonBossBattleModel.AddObserver("getDragonBossFinish", OnGetDragonBossFinish);
        mDragonBossBattleModel.AddObserver("GetFamilyBossInfoResuleFalse", OnGetFamilyBossInfoResuleFalse);

        mDragonBossBattleModel.DoGetFamilyBossInfoRequest();


        UITexture tBackground = UnityHelper.Get<UITexture>(transform, "Background");
        // The background is at least 960 tall and grows with taller screens; for example,
        // RealHeight 1136 gives height 1136 placed at y -568.
        tBackground.height = Mathf.Max((int)Config.RealHeight, 960);
        tBackground.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2f, 0);

        mBorder = UnityHelper.Get<Transform>(transform, "Border");
        mLblName = UnityHelper.GetLabel(mBorder, "Button/LabelBossName");
        mBorder.transform.localPosition = new Vector3(0, -106f);
        // The user-info bar is cloned under the border and given panel depth 40, so it draws above
        // panels of lower depth.
        GameObject tUserInfoPrefab = AssetManager.LoadAtControls("SubUserInfoBattle");
        GameObject go = Instantiate(tUserInfoPrefab) as GameObject;
        go.transform.parent = mBorder.gameObject.transform;
        go.transform.localPosition = new Vector3(0, 43f, 0);
        go.transform.localScale = Vector3.one;
        go.GetComponent<UIPanel>().depth = 40;

        //底部区域
        var tBottomField = UnityHelper.Get<Transform>(transform, "Bottom");
        // y = -RealHeight + 150 keeps the bottom area a fixed 150 units up from -RealHeight, for
        // example -986 when RealHeight is 1136.
        tBottomField.localPosition = new Vector3(0, -Config.RealHeight + 150, 0);
        mAttack = UnityHelper.Get<DragonBossBattleAttack>(tBottomField, "Attack");
        mDangerPopup = UnityHelper.Get<DragonBossBattleTopTenController>(transform, "DangerPopup");
        mDangerPopup.transform.localPosition = Vector3.zero;

        //龙信息
        mBoss = UnityHelper.Get<UIPanel>(transform, "Boss");
        mBoss.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f, 0);
        mGridBoss = UnityHelper.Get<UIGrid>(mBoss.transform, "Grid");

        mPnlHP = UnityHelper.Get<Transform>(mBorder, "HPpnl");
        mLblHPName = UnityHelper.GetLabel(mBorder, "HPpnl/Name");
        mLblHPLeftTime = UnityHelper.GetLabel(mBorder, "HPpnl/LabelTime");
        mNameTab = UnityHelper.Get<Transform>(tBottomField, "NameTab");
        mLblNeed = UnityHelper.GetLabel(tBottomField, "NameTab/LabelDesc/Sprite/Label");
        mNameBor = UnityHelper.Get<Transform>(mBorder, "Button/NameTab");
        mLblBossName = UnityHelper.GetLabel(mBorder, "Button/NameTab/LabelName");
        mBossBattleFinishReward = UnityHelper.Get<DragonBossBattleFinish>(transform, "DragonBossBattleFinish");
        mBossBattleFinishReward.gameObject.SetActive(false);
        mButtonTransform = UnityHelper.Get<Transform>(mBorder, "Button");

        //右侧按钮
        mBtnDanger = UnityHelper.GetButton(mBorder, "Button/BtnDanger");
        EventDelegate.Add(mBtnDanger.onClick, OnClickDanger);

        mBtnAttack = UnityHelper.GetButton(tBottomField, "BtnAttack");
        EventDelegate.Add(mBtnAttack.onClick, OnClickAttack);

        mBtnClose = UnityHelper.GetButton(mBorder, "Button/BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mFloat = UnityHelper.Get<Transform>(transform, "Float");
        mFloat.gameObject.SetActive(true);
        mFloat.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
        
        mPnlArrow = UnityHelper.Get<Transform>(transform, "ArrowPnl");
        mPnlArrow.localPosition = new Vector3(0, -Config.RealHeight / 2f + 100f);
        mCenter = UnityHelper.Get<UICenterOnChild>(mBoss, "Grid");
        // Each time the grid settles on a child, OnMoveFinish refreshes the name, cost and
        // owned-count labels for that boss.
        mCenter.onCenter = OnMoveFinish;

        mIcon = UnityHelper.GetSprite(tBottomField, "NameTab/LabelDesc/Sprite");

        mBossSC = mBoss.GetComponent<UIScrollView>();
        mBossSC.enabled = true;

        mDragonBossBattleReward = UnityHelper.Get<DragonBossBattleReward>(transform, "DragonBossBattleReward");
        mDragonBossBattleReward.gameObject.SetActive(false);

        mDragonBoss = UnityHelper.Get<UITexture>(transform, "DragonBoss");
        mDragonBoss.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
        mLblHave = UnityHelper.GetLabel(tBottomField, "NameTab/LabelHave/Sprite/Label");
        mIconHave = UnityHelper.GetSprite(tBottomField, "NameTab/LabelHave/Sprite");

        mBtnHelp = UnityHelper.GetButton(mBorder, "Button/BtnHelp");
        EventDelegate.Add(mBtnHelp.onClick, OnClickHelp);

        mDragonBossBattleHelp = UnityHelper.Get<DragonBossBattleHelp>(transform, "DragonBossHelp");
        mDragonBossBattleHelp.gameObject.SetActive(false);

        // Hidden until CommitData receives non-null boss info; the rest of Start keeps wiring
        // widgets while the object is inactive.
        gameObject.SetActive(false);
        mPlayFlag = 0;

        mLblTime = UnityHelper.GetLabel(mNameTab, "LabelTime");

        GameObject tDragonBossBattleMaxCanvas = UnityHelper.GetObject(tBottomField, "BossMax");
        // The max-canvas behaviour is attached by name at runtime rather than found on the prefab.
        mDragonBossBattleMaxCanvas = ScriptManager.AddScript(tDragonBossBattleMaxCanvas, "DragonBossBattleMaxCanvas");

        base.Start();
    }


    /// <summary>
    /// Unhooks the six observers and the countdown only if Start got as far as fetching the model;
    /// nulling the reference turns a second call into a no-op.
    /// </summary>
    private void OnDestroy()
    {
        if (mDragonBossBattleModel != null)
        {
            mDragonBossBattleModel.RemoveObserver("GetFamilyBossInfoResule", OnGetFamilyBossInfoResule);
            mDragonBossBattleModel.RemoveObserver("CallDragonResule", OnCallDragonResule);
            mDragonBossBattleModel.RemoveObserver("GetDragonTopTenResule", OnGetDragonTopTenResule);
            mDragonBossBattleModel.RemoveObserver("getBossHP", OnGetBossHP);
            mDragonBossBattleModel.RemoveObserver("getDragonBossFinish", OnGetDragonBossFinish);
            mDragonBossBattleModel.RemoveObserver("GetFamilyBossInfoResuleFalse", OnGetFamilyBossInfoResuleFalse);
            mDragonBossBattleModel = null;
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }

    /// <summary>
    /// When the info request fails, the family screen of ArmyGroupModel is opened instead of this
    /// view.
    /// </summary>
    private void OnGetFamilyBossInfoResuleFalse(object data)
    {
        ArmyGroupModel tArmyGroupModel = ModelManager.GetModel<ArmyGroupModel>();
        tArmyGroupModel.OnOpenSelfFamily();
    }

    private void OnClickHelp()
    {
        mDragonBossBattleHelp.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the end-of-event result with the server data, then re-requests boss info so the main
    /// view redraws for the next state.
    /// </summary>
    private void OnGetDragonBossFinish(object data)
    {
        mBossBattleFinishReward.gameObject.SetActive(true);
        mBossBattleFinishReward.Data = data;
        mBossBattleFinishReward.InvalidNow();
        mDragonBossBattleModel.DoGetFamilyBossInfoRequest();
    }

    /// <summary>
    /// Stores the attacker's nickname and kill_hp in the next ring slot and schedules a float two
    /// seconds later. For example, the first message goes to slot 0 and the 29th to slot 28. For
    /// the 30th, mCount reaches 30, is reset to 1, and the message lands in slot 0 again.
    /// </summary>
    private void OnGetBossHP(object data)
    {
        mCount++;
        if (mCount == 30)
        {
            mCount = 1;
        }

        ASObject tValue = (ASObject)data;
        mNameStr[mCount - 1] = (string)tValue["nickname"];
        mKillHpStr[mCount - 1] = ((int)tValue["kill_hp"]).ToString();
        UIDelayCall.Begin(gameObject, 2f, CreateBossHpFloat);
    }

    /// <summary>
    /// mIndex steps through the same 1..29 cycle as mCount, so the delayed floats consume slots in
    /// the order OnGetBossHP wrote them. Both texts share one random point with x in -200..199 and
    /// y in -100..299, since integer Range excludes the maximum. The red damage rises 100 units;
    /// the white name starts 60 below that point and ends 23 above it.
    /// </summary>
    private void CreateBossHpFloat()
    {
        mIndex++;
        if (mIndex == 30)
        {
            mIndex = 1;
        }

        int tRandomX = UnityEngine.Random.Range(-200, 200);
        int tRandomY = UnityEngine.Random.Range(-100, 300);
        FloatText.show(mKillHpStr[mIndex -1], 60, "[ff0000]", tRandomX, tRandomY, tRandomX, tRandomY + 100, 0.5f, 34, true, FloatText.SCALE, mFloat);
        FloatText.show(mNameStr[mIndex-1], 30, "[ffffff]", tRandomX, tRandomY - 60, tRandomX, tRandomY + 23, 0.5f, 34, true, FloatText.SCALE, mFloat);
    }

    /// <summary>
    /// Ignores the callback argument and reads mCenter.centeredObject directly. ballneed is
    /// comma-separated, with the resource id at index 1 and the required count at index 2; for
    /// "a,301,5" the cost label reads X5 with resource 301's icon. Index 0 is not read.
    /// </summary>
    private void OnMoveFinish(GameObject center)
    {
        mCenterGO = mCenter.centeredObject;

        var tUIItem = mCenterGO.GetComponent<DragonBossBattleItemRenderer>();
        if(tUIItem!=null)
        {
            XmlBoss tBoss = (XmlBoss)tUIItem.Data;
            mLblName.text = XmlModel.Get<XmlHero>(tBoss.dragon_id).name;
            mLblName.MakePixelPerfect();
            mLblBossName.text = mLblName.text;
            mLblBossName.MakePixelPerfect();
            mLblBossName.color = ColorConfig.GetColor(XmlModel.Get<XmlHero>(tBoss.dragon_id).quality);
            mLblHPName.text = mLblBossName.text;
            mLblHPName.MakePixelPerfect();
            string[] tBallneed = tBoss.ballneed.Split(',');
            mLblNeed.text = "X" + tBallneed[2];
            mLblNeed.MakePixelPerfect();
            mIcon.spriteName = XmlModel.Get<XmlResourceBaseCell>(int.Parse(tBallneed[1])).head_icon;
            mIcon.MakePixelPerfect();
            mIcon.width = 50;
            mIcon.height = 50;
            string[] tqzhuqiu = tBoss.ballneed.Split(',');
            int tqzhuqiuid = int.Parse(tqzhuqiu[1]);
            // The owned count comes from ArmyGroupModel.dragonList; if no entry matches the ball
            // id, the have label and icon keep whatever they showed before.
            var tBallList2 = ArmyGroupModel.dragonList;
            for (int i = 0; i < tBallList2.Count; i++)
            {
                if (tqzhuqiuid == tBallList2[i].id)
                {
                    mLblHave.text = "X" + tBallList2[i].num;
                    mLblHave.MakePixelPerfect();
                    mIconHave.spriteName = XmlModel.Get<XmlResourceBaseCell>(int.Parse(tqzhuqiu[1])).head_icon;
                    mIconHave.MakePixelPerfect();
                    mIconHave.width = 50;
                    mIconHave.height = 50;
                }
            }

            // Passes the centered boss to the max canvas attached in Start.
            mDragonBossBattleMaxCanvas.Data = tBoss;
        }

    }

    private void OnGetFamilyBossInfoResule(object data)
    {
        // Keeps the boss info in mData, the value CommitData casts to DragonBossBattleVO, and
        // invalidates the view.
        mData=data;
        InvalidNow();
    }

    private void OnCallDragonResule(object data)
    {
        // Set only once the summon has succeeded: a flag of 1 tells CommitData not to show the
        // dragon and attack panel while the summon animation is pending. OnPlay clears the flag
        // when its tweens finish.
        mPlayFlag = 1;
        // Attack panel, dragon and border stay hidden for the 0.3 s before OnPlay starts the entry
        // animation.
        mAttack.gameObject.SetActive(false);
        mDragonBoss.gameObject.SetActive(false);
        mBorder.gameObject.SetActive(false);
        UIDelayCall.Begin(gameObject, 0.3f, OnPlay);
    }

    /// <summary>
    /// Entry animation: the dragon fades from 0.5 to 1 and shrinks from scale 3 to 1 over 0.3 s
    /// with ease-out. Meanwhile a cloned shadow fades from 0.3 to 0.8 and shrinks over 0.6 s after
    /// a 0.1 s delay. The shadow's scale tween finishing marks the end of the sequence.
    /// </summary>
    private void OnPlay()
    {
        mDragonBoss.gameObject.SetActive(true);
        mDragonBoss.alpha =0.5f;
        mDragonBoss.transform.localScale=new Vector3(3,3,1);
        // Removes the bobbing TweenPosition left by CommitData, so the dragon can be reset to its
        // base y before the bob restarts at the end.
        Destroy(mDragonBoss.GetComponent<TweenPosition>());
        mDragonBoss.transform.localPosition=new Vector3(0,-Config.RealHeight/2);
        TweenAlpha.Begin(mDragonBoss.gameObject,0.3f, 1f);
        TweenScale tTweenScale = TweenScale.Begin(mDragonBoss.gameObject, 0.3f, Vector3.one);
        tTweenScale.method = UITweener.Method.EaseOut;
        var shadow = Instantiate(mDragonBoss.gameObject) as GameObject;
        shadow.transform.parent = mDragonBoss.transform.parent;
        shadow.transform.localScale = mDragonBoss.transform.localScale;
        shadow.transform.localPosition = mDragonBoss.transform.localPosition;
        TweenAlpha tween = TweenAlpha.Begin(shadow, 0.6f, 0.8f);
        tween.delay = 0.1f;
        tween.from=0.3f;
        TweenScale tTweenScale2 = TweenScale.Begin(shadow, 0.6f, Vector3.one);
        tTweenScale2.delay = 0.1f;
        tTweenScale2.method = UITweener.Method.EaseOut;
        // Runs when the shadow finishes, about 0.7 s after OnPlay. The shadow is destroyed, the
        // dragon starts a 1.5 s ping-pong 20 units up from its base, the panels reappear, and
        // mPlayFlag returns to 0 so CommitData shows the dragon again.
        EventDelegate.Add(tTweenScale2.onFinished, () => {
            Destroy(shadow);
            TweenPosition.Begin(mDragonBoss.gameObject, 1.5f, new Vector3(mDragonBoss.transform.localPosition.x, mDragonBoss.transform.localPosition.y + 20, 0));
            TweenPosition tTweenPosition = mDragonBoss.GetComponent<TweenPosition>();
            tTweenPosition.style = UITweener.Style.PingPong;
            mAttack.gameObject.SetActive(true);
            mBorder.gameObject.SetActive(true);
            mPlayFlag = 0;
        });
    }

    private void OnGetDragonTopTenResule(object data)
    {
        // Fills the ranking popup that OnClickDanger opened with the top-ten reply.
        mDangerPopup.Data = data;
        mDangerPopup.InvalidNow();
    }

    protected void OnClickClose()
    {
        // Close does not leave the screen directly; it opens the reward panel and refreshes it.
        mDragonBossBattleReward.gameObject.SetActive(true);
        mDragonBossBattleReward.InvalidNow();
    }
    /// <summary>
    /// Builds a confirmation text with the count, the coloured ball name and the coloured dragon
    /// name of the centered boss. The summon itself is only requested from OnAttack.
    /// </summary>
    protected void OnClickAttack()
    {
        var tUIItem = mCenterGO.GetComponent<DragonBossBattleItemRenderer>();
        var tBoss = ((XmlBoss)tUIItem.Data);
        var tXmlHero = XmlModel.Get<XmlHero>(tBoss.dragon_id);
        string[] tBallneed = tBoss.ballneed.Split(',');
        int tBallneedNum = int.Parse(tBallneed[2]);
        int tBallId = int.Parse(tBallneed[1]);
        var tXmlResourceBaseCell = XmlModel.Get<XmlResourceBaseCell>(tBallId);
        Alert.Show("要花費[00ff00]" + tBallneedNum + "[-]顆" + ColorConfig.GetColorStr(tXmlResourceBaseCell.quality) + tXmlResourceBaseCell.name + "[-]召喚出" + ColorConfig.GetColorStr(tXmlHero.quality) + tXmlHero.name + "[-]嗎？"
          , null, 3u, null, OnAttack);
    }
    /// <summary>
    /// Only a dialog result of 1 sends DoCallDragonRequest with the centered boss's dragon_id; the
    /// server reply then arrives through OnCallDragonResule.
    /// </summary>
    private void OnAttack(uint detail)
    {
        if (detail == 1)
        {
            var tUIItem = mCenterGO.GetComponent<DragonBossBattleItemRenderer>();
            var tBoss = (XmlBoss)tUIItem.Data;
            ASObject value = new ASObject();
            value["dragon_id"] = tBoss.dragon_id;
            mDragonBossBattleModel.DoCallDragonRequest(value);
        }
    }


    /// <summary>
    /// Opens the ranking popup at once; OnGetDragonTopTenResule fills it when the list arrives.
    /// </summary>
    protected virtual void OnClickDanger()
    {
        mDangerPopup.gameObject.SetActive(true);
        mDragonBossBattleModel.DoGetDragonTopTenRequest();
    }
    /// <summary>
    /// Each redraw first hides the dragon, attack panel, name tab, HP panel, max canvas and name
    /// border, and moves the button row to y -80. The boss_id branch then re-enables its own set,
    /// so neither view leaves widgets of the other on screen.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            gameObject.SetActive(true);

            var tDragonBossBattleVO = (DragonBossBattleVO)mData;
            mBtnAttack.gameObject.SetActive(false);
            mAttack.gameObject.SetActive(false);
            mNameTab.gameObject.SetActive(false);
            mPnlHP.gameObject.SetActive(false);
            mDragonBoss.gameObject.SetActive(false);
            mDragonBossBattleMaxCanvas.gameObject.SetActive(false);
            mNameBor.gameObject.SetActive(false);
            mButtonTransform.localPosition = new Vector3(0, -80f);
            mLblTime.text = tDragonBossBattleVO.time_list;
            mLblTime.MakePixelPerfect();

            if (tDragonBossBattleVO.boss_id != 0)
            {
                // While a summon animation is pending (mPlayFlag 1), the dragon and attack panel
                // stay hidden and OnPlay reveals them later; their data is still refreshed below.
                if (mPlayFlag == 0)
                {
                    mDragonBoss.gameObject.SetActive(true);
                    mAttack.gameObject.SetActive(true);
                }

                mAttack.Data = mData;
                mAttack.InvalidNow();

                mDragonBoss.mainTexture = AssetManager.Load<Texture>(AssetURI.GetHeroPath(XmlModel.Get<XmlHero>(tDragonBossBattleVO.boss_id).body_img));
                mDragonBoss.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
                mLblName.text = XmlModel.Get<XmlHero>(tDragonBossBattleVO.boss_id).name;
                mLblName.MakePixelPerfect();
                mLblNeed.text = XmlModel.Get<XmlHero>(tDragonBossBattleVO.boss_id).info;
                mLblNeed.MakePixelPerfect();
                mLblBossName.text = XmlModel.Get<XmlHero>(tDragonBossBattleVO.boss_id).name;
                mLblBossName.MakePixelPerfect();
                mLblBossName.color = ColorConfig.GetColor(XmlModel.Get<XmlHero>(tDragonBossBattleVO.boss_id).quality);
                mLblHPName.text = mLblBossName.text;
                mLblHPName.MakePixelPerfect();

                // battle_status 1 and 2 each pick a label prefix; any other status leaves the
                // previous label text unchanged.
                if (tDragonBossBattleVO.battle_status == 1)
                {
                    mLblHPLeftTime.text = "準備時間  " + SetLeftTime(tDragonBossBattleVO.left_time);
                }

                if (tDragonBossBattleVO.battle_status == 2)
                {
                    mLblHPLeftTime.text = "距離龍神消失  " + SetLeftTime(tDragonBossBattleVO.left_time);
                }

                mLblHPLeftTime.MakePixelPerfect();
                //启动计时器
                UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
                if (tDragonBossBattleVO.left_time > 0)
                {
                    UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
                }

                mBossSC.gameObject.SetActive(false);
                mPnlArrow.gameObject.SetActive(false);
                mLblName.gameObject.SetActive(false);
                // The live-boss view hides the selection list, arrows and max canvas, and shows
                // the HP panel instead.
                mDragonBossBattleMaxCanvas.gameObject.SetActive(false);
                mPnlHP.gameObject.SetActive(true);
                XmlBoss tBoss = XmlModel.Get<XmlBoss>((tDragonBossBattleVO.boss_id - 15251));
                string[] tBallneed = tBoss.ballneed.Split(',');
                int tqzhuqiuid = int.Parse(tBallneed[1]);
                var tBallList2 = ArmyGroupModel.dragonList;
                for (int i = 0; i < tBallList2.Count; i++)
                {
                    if (tqzhuqiuid == tBallList2[i].id)
                    {
                        mLblHave.text = "X" + tBallList2[i].num;
                        mLblHave.MakePixelPerfect();
                        mIconHave.spriteName = XmlModel.Get<XmlResourceBaseCell>(int.Parse(tBallneed[1])).head_icon;
                        mIconHave.MakePixelPerfect();
                        mIconHave.width = 50;
                        mIconHave.height = 50;
                    }
                }
                // mDragonBoss was just reset to its base y, so each redraw restarts the bob
                // between base and base + 20.
                TweenPosition.Begin(mDragonBoss.gameObject, 1.5f, new Vector3(mDragonBoss.transform.localPosition.x, mDragonBoss.transform.localPosition.y + 20, 0));
                TweenPosition tTweenPosition = mDragonBoss.GetComponent<TweenPosition>();
                tTweenPosition.style = UITweener.Style.PingPong;
            }
            else
            {
                // No boss is active, so the selection list is shown and rebuilt with one renderer
                // per XmlBoss entry, after destroying the renderers of a previous redraw.
                mLblName.gameObject.SetActive(false);
                mNameTab.gameObject.SetActive(true);
                mBtnAttack.gameObject.SetActive(true);
                mBossSC.gameObject.SetActive(true);
                mPnlArrow.gameObject.SetActive(true);
                mDragonBossBattleMaxCanvas.gameObject.SetActive(true);
                mNameBor.gameObject.SetActive(true);
                mButtonTransform.localPosition = new Vector3(0, -36f);

                for (int i = 0; i < mGameObj.Count; i++)
                {
                    Destroy(mGameObj[i].gameObject);
                }
                mGameObj.Clear();

                List<XmlBoss> tBoss = XmlModel.GetAll<XmlBoss>();
                for (int i = 0; i < tBoss.Count; i++)
                {
                    // The item prefab is loaded again on every pass of the loop.
                    GameObject tItemPrefab = AssetManager.LoadAtModule("DragonBossItemRenderer", "DragonBossBattle");
                    GameObject tUIObj = Instantiate(tItemPrefab) as GameObject;
                    tUIObj.transform.parent = mGridBoss.transform;
                    tUIObj.transform.localScale = Vector3.one;
                    tUIObj.transform.localPosition = Vector3.zero;
                    DragonBossBattleItemRenderer tUIItem = tUIObj.GetComponent<DragonBossBattleItemRenderer>();

                    tUIItem.Data = tBoss[i];
                    mGameObj.Add(tUIItem);
                }

                mGridBoss.repositionNow = true;

                //当滑动条滑到某一中心位置时这位置会有一个居中顶端动态效果
                SpringPanel.Begin(mBoss.gameObject, new Vector3(0, mBoss.transform.localPosition.y), 8);
                // Centering on the first XmlBoss fills mCenterGO through the onCenter callback set
                // in Start; tBoss[0] requires at least one XmlBoss entry.
                var tCenter = GetBodyRenderer(tBoss[0]);
                if (tCenter != null)
                {
                    mCenter.CenterOn(tCenter.transform);
                }
            }
        }
    }

    /// <summary>
    /// Ticks once a second and decrements left_time directly on the VO held in mData, so a later
    /// CommitData of the same object sees the reduced value. At 0 or below the timer removes
    /// itself; with status 1 it also requests boss info to reach the next phase, while status 2
    /// only stops. Example: left_time 1 becomes 0, the label shows 00:00:00, then the timer is
    /// removed.
    /// </summary>
    private void TimeHandler()
    {
        DragonBossBattleVO tDragonBossBattleVO = (DragonBossBattleVO)mData;
        tDragonBossBattleVO.left_time -= 1;
        if(tDragonBossBattleVO.battle_status==1)
        {
            mLblHPLeftTime.text = "準備時間  " + SetLeftTime(tDragonBossBattleVO.left_time);
        }

        if (tDragonBossBattleVO.battle_status == 2)
        {
            mLblHPLeftTime.text = "距離龍神消失  " + SetLeftTime(tDragonBossBattleVO.left_time);
        }

        mLblHPLeftTime.MakePixelPerfect();
        if (tDragonBossBattleVO.left_time <= 0)
        {
            if (tDragonBossBattleVO.battle_status == 1)
            {
                mDragonBossBattleModel.DoGetFamilyBossInfoRequest();
            }
            UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
        }
    }


    /// <summary>
    /// Formats seconds as zero-padded hh:mm:ss. For 3725: hours 1, minutes 62 % 60 = 2, seconds 5,
    /// giving "01:02:05". Hours are not capped, so 100 hours or more print three digits.
    /// </summary>
    private string SetLeftTime(int time)
    {
        int hour = time / 3600;
        int minute = (time / 60) % 60;
        int second = time % 60;
        string leftTime = string.Empty;
        if (hour < 10)
        {
            leftTime += "0";
        }
        leftTime += hour + ":";

        if (minute < 10)
        {
            leftTime += "0";
        }

        leftTime += minute + ":";

        if (second < 10)
        {
            leftTime += "0";
        }

        leftTime += second;
        return leftTime;
    }

    //获取boss的显示
    private DragonBossBattleItemRenderer GetBodyRenderer(XmlBoss value)
    {
        for (int i = 0; i < mGameObj.Count; i++)
        {
            if (mGameObj[i].Data == value)
            {
                return mGameObj[i];
            }
        }
        return null;
    }




}
