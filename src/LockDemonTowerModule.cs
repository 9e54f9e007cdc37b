/*
 * Drives the tower-challenge screen: it shows the current floor's configuration, starts fights,
 * mop-up runs, resets and purchases, and animates each climb to the next floor. Awake subscribes
 * to model notifications. Those handlers, or direct calls, set mData from the model and raise
 * mInvaliMapDate, and the next Update runs CommitData to redraw. A fight or wipe success starts a
 * callback chain. The dead effect reaches frame 3, the card fades out, the data is marked dirty,
 * towerTi plays twice, then the card fades back in and the fight button is rewired. Confirmations
 * come back through Alert and GoldBuyWin callbacks, where 1u means confirm, and then call the
 * matching model request.
 */
using UnityEngine;

public class LockDemonTowerModule : MonoBehaviour
{
    public UITexture background;
    public UITexture backgroundTween;
    public UILabel curFloor;
    public UIButton ranking;
    public UIButton rewardPreview;
    public UIPanel interactionPanel;
    public UIButton mopUpButton;
    public UILabel mopUpLabel;
    public UILabel mopUpTimeLabel;
    public UILabel countDown;
    public UIButton resetButton;
    public UILabel resetCount;
    public NumberSprite recommendNumber;
    public UISprite recommendWan;
    public UILabel challengeCount;    
    public UILabel floorSilverNum;
    public UILabel floorSoulNum;
    public UIButton specialReward;
    public UILabel specialRewardLabel;
    public UIBossHalfBodyRender harfBodyRender;
    /// <summary>
    /// Fetched from harfBodyRender on first use. It fades the card out after a win and back in
    /// after the climb.
    /// </summary>
    private TweenAlpha harfBodyRenderAlpha;
    public UIButton fightButton;
    public UILabel cardName;
    public UISprite vipBuyIcon;
    public UILabel vipBuyLabel;
    public UIButton close;
    public UILabel resetButtonLabel;
    public UIAnimation towerTi;
    /// <summary>
    /// The three popup objects below are created on first click and kept while non-null. Only
    /// rewardPreviewGO is destroyed again, through OnDestroyRewardPreview.
    /// </summary>
    private GameObject curFloorSpecialRewardGO;
    private GameObject rewardPreviewGO;
    private GameObject rankListGO;
    /// <summary>
    /// Dirty flag set by GetTowerListResult and cleared by Update. Several results within one frame
    /// cause a single CommitData.
    /// </summary>
    private bool mInvaliMapDate = false;
    private LockDemonTowerData mData;
    private LockDemonTowerModel mModel;
    /// <summary>
    /// Config row for the current floor, or the one before it when the current floor has no row.
    /// CommitData and OnLookCurFloorSpecialReward set it. OnFight and the background tween read it.
    /// </summary>
    private XmlTower xmlData;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Counts towerTi plays within one climb. CardDisplayAnimation resets it to 0 after the second
    /// play.
    /// </summary>
    private int tiPlayCount=0;

    /// <summary>
    /// Observers are added here, before Start sends DoGetTowerList, so the list result has a
    /// receiver. OnDestroy removes the same six.
    /// </summary>
    void Awake()
    {
        mModel = ModelManager.GetModel<LockDemonTowerModel>();
        mModel.AddObserver("GetTowerList", GetTowerListResult);
        mModel.AddObserver("GetTowerPreBuy", GetTowerPreBuyResult);
        mModel.AddObserver("WipeOutTowerSuccess", WipeOutTowerResult);
        mModel.AddObserver("ResetTowerSuccess", ResetTowerResult);
        mModel.AddObserver("FightTowerSuccess", FightTowerSuccessResult);
        mModel.AddObserver("TowerRankListResult", OnRankListResult);
    }

    private void Start()
    {
        //玩家信息
        SubUserInfoController.Show(transform,22,-68);

        // Places the interaction panel near the bottom of the screen. For example, RealHeight 960
        // gives y = -750.
        interactionPanel.transform.localPosition = new Vector3(0, -(Config.RealHeight - 210), 0);

        EventDelegate.Add(fightButton.onClick, OnFight);
        EventDelegate.Add(resetButton.onClick, OnReset);
        EventDelegate.Add(specialReward.onClick, OnLookCurFloorSpecialReward);
        EventDelegate.Add(rewardPreview.onClick, OnRewardPreview);
        EventDelegate.Add(mopUpButton.onClick, OnMopUp);
        EventDelegate.Add(ranking.onClick, onRanking);
        EventDelegate.Add(close.onClick, onClose);
        InitializeData();

        // Its close callback routes through CloseLimitShopEventHandler to
        // OnTowerLimitShopGoodsCancelResult, which shows or hides the shop widget.
        LimitShopPopup.Show(1, CloseLimitShopEventHandler, LockDemonTowerModel.isShowingLimitShopGoods);
    }

    void Update()
    {
        // The redraw is deferred to the frame loop, so data set by callbacks is applied here on
        // the main update.
        if (mInvaliMapDate)
        {
            mInvaliMapDate = false;
            CommitData();
        }
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            // Removes the one-second mop-up handler from UpdateManager.
            StopMopUpTimer();
            mModel.RemoveObserver("GetTowerList", GetTowerListResult);
            mModel.RemoveObserver("GetTowerPreBuy", GetTowerPreBuyResult);
            mModel.RemoveObserver("WipeOutTowerSuccess", WipeOutTowerResult);
            mModel.RemoveObserver("ResetTowerSuccess", ResetTowerResult);
            mModel.RemoveObserver("FightTowerSuccess", FightTowerSuccessResult);
            mModel.RemoveObserver("TowerRankListResult", OnRankListResult);
            
        }
        if (fightButton != null)
        {
            EventDelegate.Remove(fightButton.onClick, OnFight);
        }
        if (resetButton != null)
        {
            EventDelegate.Remove(resetButton.onClick, OnReset);
        }
        if (specialReward != null)
        {
            EventDelegate.Remove(specialReward.onClick, OnLookCurFloorSpecialReward);
        }
        if (rewardPreview != null)
        {
            EventDelegate.Remove(rewardPreview.onClick, OnRewardPreview);
        }
        if (mopUpButton != null)
        {
            EventDelegate.Remove(mopUpButton.onClick, OnMopUp);
        }
        if (ranking != null)
        {
            EventDelegate.Remove(ranking.onClick, onRanking);
        }        

        if (harfBodyRenderAlpha!=null)
        {
            EventDelegate.Remove(harfBodyRenderAlpha.onFinished, OnFightSuccess);
        }
        // The background tween may still have OnBackgroundTweenComplete attached if the screen
        // closes mid-fade.
        TweenAlpha alpha = backgroundTween.gameObject.GetComponent<TweenAlpha>();
        if (alpha!=null)
        {            
            EventDelegate.Remove(alpha.onFinished, OnBackgroundTweenComplete);
        }
        curFloorSpecialRewardGO = null;
        rewardPreviewGO = null;
        rankListGO = null;
    }

    #region 界面数据初始化
    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitializeData()
    {
        mModel.DoGetTowerList();
    }

    /// <summary>
    /// 试炼状态改查
    /// </summary>
    public void CommitData()
    {
        // Does nothing until the first tower list has arrived.
        if (mData != null)
        {
            xmlData = XmlModel.Get<XmlTower>(mData.cur);
            if (xmlData == null)
            {
                // Falls back one floor. For example, cur 51 with rows only up to 50 displays floor
                // 50. If neither row exists, the previous display stays unchanged.
                xmlData = XmlModel.Get<XmlTower>(mData.cur-1);
                if (xmlData == null)
                {                  
                    return;
                }
            }          
            // A different background crossfades through backgroundTween. The same background is
            // simply reloaded into the base texture.
            if (xmlData.bg_show != background.mainTexture.name)
            {
                starBackgroundTween();                
            }
            else
            {                
                background.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTowerPath(xmlData.bg_show));                
            }       

            curFloor.text = "第" + xmlData.tower_floor + "層";
            // Values above 100000 are divided by 10000 and shown with the recommendWan sprite. For
            // example, 250000 shows 25 with the sprite at x=100, and 2500000 shows 250 with it at
            // x=117 to clear the wider number. Exactly 100000 is shown in full.
            if (xmlData.recommend > 100000)
            {
                if (xmlData.recommend >= 1000000)
                {
                    recommendWan.gameObject.transform.localPosition = new Vector3(117, 0, 0);
                }
                else
                {
                    recommendWan.gameObject.transform.localPosition = new Vector3(100, 0, 0);
                }
                recommendNumber.Number = (xmlData.recommend / 10000).ToString();
                recommendWan.gameObject.SetActive(true);
            }
            else
            {
                recommendNumber.Number = xmlData.recommend.ToString();
                recommendWan.gameObject.SetActive(false);
            }
                    
            // Entries are separated by '|'. The first fills the silver label and the second, if
            // present, the soul label. Otherwise the soul label keeps its old text.
            string[] str = xmlData.base_rewards.Split('|');
            floorSilverNum.text = setDifficultyReward(str[0]);
            if (str.Length > 1)
            {
                floorSoulNum.text = setDifficultyReward(str[1]);
            }            
            // Only special == 1 shows the special-reward button, labelled with this floor.
            if (xmlData.special == 1)
            {
                specialReward.gameObject.SetActive(true);
                specialRewardLabel.text = "第" + xmlData.tower_floor + "層";
            }
            else
            {
                specialReward.gameObject.SetActive(false);
            }

            //出卡
            if (xmlData.cover_npc > 0)
            {
                XmlHero mXmlHero = XmlModel.Get<XmlHero>(xmlData.cover_npc);
                harfBodyRender.Data = mXmlHero;
                cardName.text = xmlData.tower_name;
            }

            // status > 0 means a mop-up is running, the same test OnFight, OnReset and OnMopUp
            // use. The timer is removed before being added again, and the label is set at once so
            // it shows before the first tick.
            if (mData.status > 0)
            {
                StopMopUpTimer();
                mopUpTimeLabel.text = "本層倒計時：" + TimeHelper.GetString(mData.left_time);
                StarMopUpTimer();

                mopUpLabel.text = "取消掃蕩";
                mopUpTimeLabel.gameObject.SetActive(true);
            }
            else
            {
                mopUpLabel.text = "掃 蕩";
                mopUpTimeLabel.gameObject.SetActive(false);
            }
            challengeCount.text = "挑戰次數：[ff0000]"+mData.num;
            resetCount.text = "本日剩餘重置次數：" + mData.reset_num;

            // With free resets left, the gold cost is hidden. With none, GetTowerPreBuyResult
            // shows the gold price, or disables reset when that price is 0.
            if (mData.reset_num>0)
            {
                resetButtonLabel.transform.localPosition=new Vector3(0,0,0);            
                vipBuyIcon.gameObject.SetActive(false);
                vipBuyLabel.text = string.Empty;                
            }else{
                GetTowerPreBuyResult();
            }

        }

    }

    /// <summary>
    /// 试炼层背景板缓入
    /// </summary>
    private void starBackgroundTween()
    {
        backgroundTween.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTowerPath(xmlData.bg_show));
        TweenAlpha aplha = backgroundTween.gameObject.GetComponent<TweenAlpha>();
        aplha.from = 0;
        aplha.to = 1;
        aplha.ResetToBeginning();
        aplha.enabled = true;
        EventDelegate.Add(aplha.onFinished, OnBackgroundTweenComplete); 
       backgroundTween.gameObject.SetActive(true);
    }

    /// <summary>
    /// 背景板播放完成，回收缓入背景板
    /// </summary>
    private void OnBackgroundTweenComplete()
    {
        TweenAlpha aplha = backgroundTween.gameObject.GetComponent<TweenAlpha>();
        EventDelegate.Remove(aplha.onFinished, OnBackgroundTweenComplete);
        background.mainTexture = AssetManager.Load<Texture>(AssetURI.GetTowerPath(xmlData.bg_show)); 
        backgroundTween.gameObject.SetActive(false);

    }


    /// <summary>
    /// 获取试炼列表
    /// </summary>
    private void GetTowerListResult(object data = null)
    {
        mData = mModel.mLockDemonTowerData;
        mInvaliMapDate = true;
    }

    /// <summary>
    /// 圣光和魔血的难度奖励格式解析
    /// </summary>
    /// <param name="reward"></param>
    /// <returns></returns>
    private string setDifficultyReward(string reward)
    {
        if (string.IsNullOrEmpty(reward))
        {
            return string.Empty;
        }
        string[] str = reward.Split(',');
        return str[2];
    }
    #endregion 

    #region 挑战操作
    /// <summary>
    /// Checks run in order: a running mop-up blocks fighting, special_1 == 2 marks the floor as
    /// closed, then the remaining challenge count decides between fighting and buying.
    /// </summary>
    private void OnFight()
    {
        if (mData.status>0)
        {
            LabelAlert.Show("別太累，還在掃蕩試練塔呢……");
            return;
        }
        if (xmlData.special_1==2)
        {            
            Alert.Show("該層暫未開放！", string.Empty, 1u, null, null);
            return;
        }
        if (mData.num > 0)
        {
            // No config row for the current floor is taken as every configured floor being
            // cleared.
            XmlTower xml = XmlModel.Get<XmlTower>(mModel.mLockDemonTowerData.cur);
            if (xml == null)
            {
                LabelAlert.Show("恭喜你，已打通所有層數，新的層數即將開放，敬請期待！");
                return;
            }
            BattleTowerValue bvalue = new BattleTowerValue();
            bvalue.floor = mData.cur;                    
            var battleModel = ModelManager.GetModel<BattleModel>();
            // Subscribed per battle. OnBattleFinish unsubscribes, so each fight gets exactly one
            // result callback.
            battleModel.AddObserver("BattleFinish", OnBattleFinish);
            battleModel.StartBattle(bvalue);
            Logger.Log("挑戰試練塔：第" + mData.cur + "層");
            return;
        }
        else
        {            
            // With no challenges left, offers a purchase at the model's gold price. Confirmation
            // goes to isBuyChallengeHandler.
            Alert.Show("本輪的可挑戰次數已用完，是否花費" + mModel.mLockDemonTowerData.gold + "金判購買一次挑戰次數？", string.Empty, 3u, null, isBuyChallengeHandler);
        }
    }

    /// <summary>
    /// 是否购买挑战次数
    /// </summary>
    /// <param name="detail"></param>
    private void isBuyChallengeHandler(uint detail)
    {
        if (detail == 1u)
        {
            mModel.DoBuyChallengeTower(mData.cur);
            Logger.Log("確定購買試練塔挑戰次數！");
        }
    }

    /// <summary>
    /// 战斗记录-回调：确定当前塔状态
    /// </summary>
    /// <param name="data"></param>
    private void OnBattleFinish(object data)
    {
        BattleModel battleModel = ModelManager.GetModel<BattleModel>();
        battleModel.RemoveObserver("BattleFinish", OnBattleFinish);

        if (battleModel.Result == BattleResult.Victory)
        {
            mModel.ChallengeTowerSuccess(0);

            Logger.Log("試練塔戰鬥勝利");
        }
        else
        {
            mModel.ChallengeTowerFailed();
            Logger.Log("試練塔戰鬥失敗");
        }
    }

    /// <summary>
    /// 重置试炼塔，挑战层数从头开始
    /// </summary>
    private void OnReset()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        if (mData.status>0)
        {
            LabelAlert.Show("掃蕩中不能重置！");
            return;
        }          
        if (mData.reset_num <= 0)
        {
            GoldBuyWin.Show(mModel.mTowerPreBuyData, 3u, null, onCloseGoldBuyWinHandler);
            return;
        }
        else
        {
            Alert.Show("可將爬塔層數重置為1層，是否重置？", string.Empty, 3u, null, OnResetHandler);
            Logger.Log("重置試練塔");
        }
    }
    /// <summary>
    /// 重置试炼塔-回调：是否重置
    /// </summary>
    /// <param name="detail"></param>
    private void OnResetHandler(uint detail)
    {
        if (detail == 1u)
        {
            mModel.DoResetTower();
            Logger.Log("確定重置試練塔！");
        }
    }
    #endregion

    #region 扫荡操作
    /// <summary>
    /// 开始/停止扫荡
    /// </summary>
    private void OnMopUp()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        if (mData.status>0)
        {            
            mModel.DoStopWipeTower(mData.cur);
        }
        else
        {
            // At the maximum floor there is nothing left to wipe, so the player must reset first.
            if (mData.cur == mData.max)
            {
                Alert.Show("當前在可掃蕩的最高層，需重置到第一層後再進行掃蕩！", string.Empty, 1u, null, null);
                return;
            }
            Alert.Show("掃蕩至" + mData.max + "層時自動結束，是否開始掃蕩？", string.Empty, 3u, null, ComfirmMopUp);
        }
    }

    /// <summary>
    /// 开始或取消扫荡
    /// </summary>
    /// <param name="detail"></param>
    private void ComfirmMopUp(uint detail)
    {
        if (detail == 1u)
        {
            LabelAlert.Show("從第" + mData.cur + "層開始掃蕩！");
            // The starting floor is stored in the model before the request is sent.
            mModel.curMopUp = mData.cur;
            mModel.DoWipeOutTower(mData.cur);            
        }
    }
    #endregion

    /// <summary>
    /// Creates the ranking panel once, half a screen height down, then requests data.
    /// OnRankListResult fills the panel, so it relies on rankListGO existing by then.
    /// </summary>
    private void onRanking()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        if (rankListGO == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("RankController", "Dungeon");
            rankListGO = Instantiate(prefab) as GameObject;
            rankListGO.transform.parent = transform;
            rankListGO.transform.localScale = Vector3.one;
            rankListGO.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
        }
        mModel.DoRankList();
    }
    private void OnRankListResult(object data)
    {
        // The notification payload is an int, recorded as the type on the self-rank info before
        // the panel is given that info.
        mModel.mSelfRankInfo.type = (int)data;
        RankController controller = rankListGO.GetComponent<RankController>();
        controller.Data = mModel.mSelfRankInfo;
    }

    /// <summary>
    /// Leaves this screen by showing the Activity module.
    /// </summary>
    private void onClose()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        ModuleManager.Show("Activity");
    }

    #region 查看试炼层评级特殊奖励
    /// <summary>
    /// 查看当前塔层的奖励,单独塔层
    /// </summary>
    private void OnLookCurFloorSpecialReward()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        if (curFloorSpecialRewardGO == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("TowerSpecialReward", "LockDemonTower");
            curFloorSpecialRewardGO = Instantiate(prefab) as GameObject;
            curFloorSpecialRewardGO.transform.parent = transform;
            curFloorSpecialRewardGO.transform.localScale = Vector3.one;
        }
        else
        {
            curFloorSpecialRewardGO.SetActive(true);
        }

        xmlData = XmlModel.Get<XmlTower>(mData.cur);
        if (xmlData == null)
        {
            xmlData = XmlModel.Get<XmlTower>(mData.cur - 1);
            if (xmlData == null)
            {
                return;
            }
        }

        TowerSpecialReward component = curFloorSpecialRewardGO.GetComponent<TowerSpecialReward>();
        component.Data = mModel.GetCurFloorSpecialRewardByFloor(xmlData.tower_floor);        
        Logger.Log("檢視當前塔層的特殊獎勵");
    }
    #endregion

    #region 查看试炼塔奖励一览
    /// <summary>
    /// 查看试炼塔奖励一览
    /// </summary>
    private void OnRewardPreview()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        if (rewardPreviewGO == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("TowerAllSpecialReward", "LockDemonTower");
            rewardPreviewGO = Instantiate(prefab) as GameObject;
            rewardPreviewGO.transform.parent = transform;
            rewardPreviewGO.transform.localScale = Vector3.one;
        }

        TowerAllSpecialReward component = rewardPreviewGO.GetComponent<TowerAllSpecialReward>();
        component.Data = mModel.GetAllSpecialReward();
        component.eventHandler = OnDestroyRewardPreview;
        Logger.Log("檢視當前塔層的特殊獎勵");
    }
    #endregion

    #region 战斗成功处理动画
    /// <summary>
    /// 集中式战斗成功动画结果
    /// </summary>
    /// <param name="data"></param>
    private void FightTowerSuccessResult(object data)
    {
        FightSuccessAnimation();
    }

    /// <summary>
    /// 集中式战斗完成动画           
    ///1、关闭挑战按钮
    ///2、灭掉卡牌：卡牌死亡特效、卡牌缩放动画
    ///3、关闭卡牌，包括静态卡（vip显示）和动态卡（推荐战力旁边的卡）
    ///4、播放塔爬动画
    ///5、调整卡牌、卡信息，包括推荐战力  
    ///6、加载新卡牌
    ///7、显示新卡
    ///8、关闭解除回调
    /// </summary>
    private void FightSuccessAnimation()
    {        
        // The animation runs only when the model's current floor has a config row. Otherwise the
        // all-cleared message is shown and the fight button keeps its handler.
        XmlTower xml= XmlModel.Get<XmlTower>(mModel.mLockDemonTowerData.cur);
        if (xml == null)
        {
            LabelAlert.Show("恭喜你，已打通所有層數，新的層數即將開放，敬請期待！");
            return;
        }
        Logger.Log("當前層挑戰成功，進入下一層！開始播放特效：");
        if (fightButton!=null)
        {
            // Fighting is disabled for the whole animation chain. CardDisplayAnimation adds the
            // handler back.
            EventDelegate.Remove(fightButton.onClick, OnFight);
        }
        GameObject reqPrefab = AssetManager.LoadAtModule("TowerDeadEffect", "LockDemonTower");
        GameObject deadEffectGO = Instantiate(reqPrefab) as GameObject;
        deadEffectGO.transform.parent = towerTi.transform;
        deadEffectGO.transform.localScale = Vector3.one;
        // The effect sits at half the card's height plus 25. For example, a card at y=200 gives
        // y=125.
        deadEffectGO.transform.localPosition = new Vector3(0, (harfBodyRender.transform.localPosition.y / 2) + 25, 0);
        UIAnimation ani = deadEffectGO.GetComponent<UIAnimation>();
        ani.RebuildSpriteList();
        // Frame 3 of the effect triggers the card fade-out.
        ani.AddEvent(3, OnCardDeadCallback);
        ani.ResetToBeginning();
        ani.Play();

    }
    
    /// <summary>
    /// 完成卡牌死亡特效
    /// </summary>
    private void OnCardDeadCallback()
    {
        if (harfBodyRenderAlpha==null)
        {
            harfBodyRenderAlpha = harfBodyRender.gameObject.GetComponent<TweenAlpha>();
        }        
        harfBodyRenderAlpha.from = 1;
        harfBodyRenderAlpha.to = 0;
        harfBodyRenderAlpha.ResetToBeginning();
        harfBodyRenderAlpha.enabled = true;
        EventDelegate.Add(harfBodyRenderAlpha.onFinished, OnFightSuccess);
        
    }

    /// <summary>
    /// 卡牌消失动画完成回调
    /// </summary>
    private void OnFightSuccess()
    {
        GetTowerListResult();
        ClimbStairsAnimation();        
    }

    /// <summary>
    /// 播放爬塔动画
    /// </summary>
    private void ClimbStairsAnimation()
    {
        harfBodyRender.gameObject.SetActive(false);
        towerTi.onFinished  = CardDisplayAnimation;        
        towerTi.ResetToBeginning();
        tiPlayCount++;
    }

    /// <summary>
    /// 卡牌显示动画
    /// </summary>
    private void CardDisplayAnimation()
    {       
        // The first finish leaves the count at 1 and plays again. The second leaves it at 2 and
        // continues.
        if (tiPlayCount < 2)//动画播放两次
        {
            ClimbStairsAnimation();
            return;
        }

        tiPlayCount = 0;
        harfBodyRender.gameObject.SetActive(true);
        if (harfBodyRenderAlpha == null)
        {
            harfBodyRenderAlpha = harfBodyRender.gameObject.GetComponent<TweenAlpha>();
        }
        // Detached before the fade-in. Otherwise the fade-in finishing would call OnFightSuccess
        // again and restart the climb.
        EventDelegate.Remove(harfBodyRenderAlpha.onFinished, OnFightSuccess);
        harfBodyRenderAlpha.from = 0;
        harfBodyRenderAlpha.to = 1;
        harfBodyRenderAlpha.ResetToBeginning();
        harfBodyRenderAlpha.enabled = true;
        //when card display animation success, add event to fight button
        if (fightButton != null)
        {
            EventDelegate.Add(fightButton.onClick, OnFight);
        }        
    }
    #endregion

    #region 销毁试炼塔特殊评级奖励GameObject
    /// <summary>
    /// 销毁试炼塔特殊评级奖励GameObject
    /// </summary>
    private void OnDestroyRewardPreview()
    {
        if (rewardPreviewGO != null)
        {
            Destroy(rewardPreviewGO);
        }
        rewardPreviewGO = null;
    }
    #endregion

    #region 倒计时操作
    /// <summary>
    /// 开启扫荡定时
    /// </summary>
    public void StarMopUpTimer()
    {
        UpdateManager.GetInstance().AddTimerHandler(StarMopUpTimerHandler, 1f, -1);
    }
    /// <summary>
    /// Counts down the local copy of left_time. For example, 3 shows 2, 1 and 0 on successive
    /// ticks, and the tick after 0 stops the timer.
    /// </summary>
    private void StarMopUpTimerHandler()
    {   
        if (mData.left_time > 0)
        {            
            mData.left_time--;
            mopUpTimeLabel.text = "本層倒計時：" + TimeHelper.GetString(mData.left_time);
        }
        else
        {            
            StopMopUpTimer();            
        }
    }

    /// <summary>
    /// 开始扫荡
    /// </summary>
    /// <param name="data"></param>
    private void WipeOutTowerResult(object data)
    {
        Logger.Log("掃蕩第" + mData.cur + "層成功！");
        FightSuccessAnimation();
    }

    /// <summary>
    /// 扫荡完成，停止定时
    /// </summary>
    public void StopMopUpTimer()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(StarMopUpTimerHandler);
        if (mData == null)
        {
            return;
        }
        mopUpTimeLabel.text = "本層倒計時：" + TimeHelper.GetString(mData.left_time);
    }
    #endregion 

    #region 试炼塔物品购买

    /// <summary>
    /// 试炼塔物品购买信息
    /// </summary>
    /// <param name="data"></param>
    private void GetTowerPreBuyResult(object data = null)
    {
        if (mModel.mTowerPreBuyData != null)
        {
            if (mModel.mTowerPreBuyData.gold > 0)
            {
                vipBuyIcon.gameObject.SetActive(true);
                vipBuyIcon.transform.localPosition=new Vector3(9,0,0);
                vipBuyLabel.text = mModel.mTowerPreBuyData.gold.ToString();
                resetButtonLabel.transform.localPosition = new Vector3(-45, 0, 0);
                resetButton.isEnabled = true;
            }
            else
            {
                vipBuyIcon.gameObject.SetActive(false);
                resetButtonLabel.transform.localPosition = new Vector3(0, 0, 0);
                resetButton.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// 购买试炼塔物品
    /// </summary>
    /// <param name="detail"></param>
    private void onCloseGoldBuyWinHandler(uint detail)
    {
        if (detail == 1u)
        {
            mModel.DoBuyTowerReset();
            Logger.Log("確定重置試練塔！");        
        }
    }

    /// <summary>
    /// 重置试炼塔完成
    /// </summary>
    /// <param name="data"></param>
    private void ResetTowerResult(object data)
    {
        LimitShopPopup.Show(1, CloseLimitShopEventHandler, LockDemonTowerModel.isShowingLimitShopGoods);
        Logger.Log("重置試練塔完成！");
        harfBodyRender.gameObject.SetActive(false);
        GetTowerListResult();
        ClimbStairsAnimation();
        if (mData.reset_num <= 0)
        {
            mModel.DoPreBuyTower();
        }
    }

    /// <summary>
    /// 试炼塔限时商城物品退出
    /// </summary>
    /// <param name="data"></param>
    private void OnTowerLimitShopGoodsCancelResult(object data)
    {
        GameObject shopGoods = UnityHelper.GetObject(transform, "LimitShopGoods");
        LimitShopValue l = data as LimitShopValue;
        if (l.coldtime <= 0 || l.buyid <= 0)
        {
            if (shopGoods != null)
            {
                shopGoods.SetActive(false);
            }
            return;
        }

        if (shopGoods == null)
        {
            GameObject preGo = AssetManager.LoadAtControls("LimitShopGoods");
            GameObject go = Instantiate(preGo) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(220, -260, 0);
            // The name must match the lookup at the top of this method, so later calls find and
            // update this instance.
            go.name = "LimitShopGoods";
            UILimitShopGoods controller = go.GetComponent<UILimitShopGoods>();
            controller.Data = data as LimitShopValue;
            controller.eventHandler = LimitShopEventHandler;

            // Creating the widget records in the model's static flag that it is showing, and Start
            // and ResetTowerResult pass that flag to LimitShopPopup.Show.
            LockDemonTowerModel.isShowingLimitShopGoods = true;
        }
        else
        {
            UILimitShopGoods controller = shopGoods.GetComponent<UILimitShopGoods>();
            controller.Data = data as LimitShopValue;
        }
    }
    private void CloseLimitShopEventHandler(object data)
    {
        OnTowerLimitShopGoodsCancelResult(data);
    }
    /// <summary>
    /// The widget sends an id that is converted to int and reopens the popup with the flag set to
    /// false.
    /// </summary>
    private void LimitShopEventHandler(string type, object data)
    {
        LimitShopPopup.Show(System.Convert.ToInt32(data), CloseLimitShopEventHandler, false);
    }
    #endregion 
}
