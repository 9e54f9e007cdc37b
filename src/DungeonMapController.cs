/*
 * Drives the dungeon chapter map screen. Assigning Data stores a dungeon list record and calls
 * InvalidNow, and CommitData then rebuilds the background, star totals, up to three treasure
 * boxes, ten stronghold nodes and the leader marker from that record and its XmlDungeon config.
 * Start wires the button clicks and registers observers on the shared DungeonModel and
 * GlobalModel, and OnDestroy removes them. Model notifications open, refresh or destroy child
 * popups, each instantiated from a "Dungeon" module prefab, parented under this object and cached
 * in a field. Chapter navigation and leaving the map are reported outward through two EventHandler
 * fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DungeonMapController : UIAutoCommitBehaviour
{

    public UIPanel map;
    public UI2DSprite backGround;

    public UILabel dungeonName;

    public UIButton goBack;                 //返回
    public UIButton rankList;               //排行按鈕

    public UIButton copperBox;              //銅宝箱
    public UILabel copperStarLabel;

    public UISprite copperLight;  //銅宝箱光效  根據后端數據顯示
    public UIButton silverBox;              //银宝箱
    public UILabel silverStarLabel;
    public UISprite silverLight;

    public UIButton goldBox;                //金宝箱
    public UILabel goldStarLabel;
    public UISprite goldLight;

    /// <summary>
    /// Star total bar; Start pins it 10 units above the bottom edge and sets its tween to slide in
    /// from x 170 to 0.
    /// </summary>
    public GameObject star;
    /// <summary>
    /// Reward bar; Start pins it to the bottom edge and sets its tween to slide in from x -436 to
    /// 0.
    /// </summary>
    public GameObject reward;

    public UILabel hasStars;                //已获得星星数
    public UILabel allStars;                //最大星星数

    public UISprite expGrogress;            //经验进度条
    public UILabel expLabel;

    public UISprite strengthProgress;       //体力进度条
    public UILabel strengthLabel;

    public UILabel levelLabel;              //经验等级
    public UIProgressBar mExpProgress;      //经验进度条  
    public UIProgressBar mVitProgress;      //活力进度条
    public UIProgressBar mRewardProgress;   //奖杯宝箱进度

    public UISprite mLeader;                //主角位置   
    public UISprite mLeaderBg;              //主角特效位置

    public UIButton mDesign;                //陣型按鈕

    public UITexture collectStarHero;       //集星领奖

    public UIButton collectStarButton;      //开启集星按钮

    public UIButton nextMap;                //下一个Map
    public UIButton previousMap;            //上一个Map

    /// <summary>
    /// Cached popups, created on first use and reused while the field is non-null; fightSelectGO is
    /// instead instantiated anew on each node open and cleared by OnDestroyFightSelect.
    /// </summary>
    private GameObject fightSelectGO;
    private GameObject boxRewardGO;
    private GameObject fightEndRewardGO;
    /// <summary>
    /// Ten node objects that are kept across CommitData calls; slot i shows the stronghold whose id
    /// is xmlData.cpoint[i].
    /// </summary>
    private GameObject[] cpoint;
    private GameObject nextAlertGO;
    private GameObject collectStarGO;
    private GameObject rankListGO;
    private GameObject extraRewardGO;

    /// <summary>
    /// Fetched in Start; handlers read mCurDungeonVO, mCollectStarData, mExtraReward, mSelfRankInfo
    /// and NodeId from it rather than from mData.
    /// </summary>
    private DungeonModel mModel;
    private FubenDungeonListVO mData;
    /// <summary>
    /// Static config for mData.dungeon_id, reloaded on every CommitData and loaded lazily in
    /// OnGetBoxReward if no commit has run yet.
    /// </summary>
    private XmlDungeon xmlData;

    private GlobalModel mGlobalModel;

    /// <summary>
    /// Invoked with a dungeon id by the previous/next buttons and by the next-chapter alert,
    /// without a null check, so the owner must set it before those can fire.
    /// </summary>
    public EventHandler nextDungeonEventHandler;
    /// <summary>
    /// Invoked with the current dungeon_id when the back button is pressed; also called without a
    /// null check.
    /// </summary>
    public EventHandler exitDungeonMapEventHandler;

    /// <summary>
    /// Makes the map scroll to the leader's node on the first qualifying commit only; later commits
    /// scroll only when a node plays its appear animation.
    /// </summary>
    private bool mIsFirstEntry = true;

    public FubenDungeonListVO Data
    {
        get
        {
            return mData;
        }
        set
        {
            mData = value;
            // Marks the view dirty so the new record is applied through CommitData.
            InvalidNow();
        }
    }

    protected override void Start()
    {
        //动态设置底部裁切区域
        Vector4 v4 = new Vector4();
        // Keeps the editor's x and z of the clip region but sets its height to the real screen
        // height and its centre to half that height downward, so with RealHeight 960 the region
        // spans y 0 to -960.
        Vector4 baseV4 = map.baseClipRegion;
        v4.x = baseV4.x;
        v4.z = baseV4.z;
        v4.w = Config.RealHeight;
        v4.y = -Config.RealHeight / 2f;
        map.baseClipRegion = v4;

        star.transform.localPosition = new Vector3(0f, -Config.RealHeight + 10f, 0f);
        TweenPosition dtween = star.gameObject.GetComponent<TweenPosition>();
        dtween.method = UITweener.Method.EaseOut;
        dtween.from = new Vector3(170f, -Config.RealHeight + 10f, 0f);
        dtween.to = new Vector3(0f, -Config.RealHeight + 10f, 0f);

        reward.transform.localPosition = new Vector3(0f, -Config.RealHeight, 0f);
        TweenPosition dtween2 = reward.gameObject.GetComponent<TweenPosition>();
        dtween2.method = UITweener.Method.EaseOut;
        dtween2.from = new Vector3(-436f, reward.transform.localPosition.y, 0f);
        dtween2.to = new Vector3(0f, reward.transform.localPosition.y, 0f);

        //开放排行按钮  vip
        rankList.gameObject.SetActive(Config.IsShowVip);

        //注册事件
        EventDelegate.Add(goBack.onClick, OnGoBack);
        // The three box buttons share one handler, which tells them apart by UIButton.current.
        EventDelegate.Add(rankList.onClick, OnOpenRankingList);
        EventDelegate.Add(copperBox.onClick, OnGetBoxReward);
        EventDelegate.Add(silverBox.onClick, OnGetBoxReward);
        EventDelegate.Add(goldBox.onClick, OnGetBoxReward);
        EventDelegate.Add(mDesign.onClick, OnClickDesign);
        EventDelegate.Add(collectStarButton.onClick, OnClickCollectStar);
        EventDelegate.Add(nextMap.onClick, OnClickNextMap);
        EventDelegate.Add(previousMap.onClick, OnClickPreviousMap);

        //添加ModelObserver
        mModel = ModelManager.GetModel<DungeonModel>();
        // Observers are keyed by notification name and receive the model's object payload.
        mModel.AddObserver("QuickBattleRewardResult", OnQuickBattleRewardResult);
        mModel.AddObserver("GetDungeonStarReward", OnGetStarRewardResult);
        mModel.AddObserver("DungeonOpenNextAlert", OnDungeonOpenNextAlertResult);
        mModel.AddObserver("DungeonTopupCleanResult", OnDungeonTopupCleanResult);
        mModel.AddObserver("GetCollectStarSuccess", OnUpdateCollectStar);
        mModel.AddObserver("DungeonCollectStarResult", OnDungeonCollectStarResult);
        mModel.AddObserver("DungeonRankListResult", OnRankListResult);
        mModel.AddObserver("DungeonFightExtraResult", OnFightExtraRewardResult);
        mModel.AddObserver("DungeonGoldBuyFightSuuccess", OnDungeonGoldBuyFightSuccessResult);


        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        // Keeps the level, experience and stamina bars current whenever the user record changes.
        mGlobalModel.AddObserver("UpdateUserAfter", OnUpdateUser);

        base.Start();
    }

    void OnDestroy()
    {
        if (goBack != null)
        {
            EventDelegate.Remove(goBack.onClick, OnGoBack);
        }

        if (rankList != null)
        {
            EventDelegate.Remove(rankList.onClick, OnOpenRankingList);
        }

        if (copperBox != null)
        {
            EventDelegate.Remove(copperBox.onClick, OnGetBoxReward);
        }

        if (silverBox != null)
        {
            EventDelegate.Remove(silverBox.onClick, OnGetBoxReward);
        }

        if (goldBox != null)
        {
            EventDelegate.Remove(goldBox.onClick, OnGetBoxReward);
        }

        // Clearing NodeId here keeps a later map controller's CommitData from auto-opening a node
        // left pending on this one.
        if (mModel != null)
        {
            mModel.RemoveObserver("QuickBattleRewardResult", OnQuickBattleRewardResult);
            mModel.RemoveObserver("GetDungeonStarReward", OnGetStarRewardResult);
            mModel.RemoveObserver("DungeonOpenNextAlert", OnDungeonOpenNextAlertResult);
            mModel.RemoveObserver("DungeonTopupCleanResult", OnDungeonTopupCleanResult);
            mModel.RemoveObserver("GetCollectStarSuccess", OnUpdateCollectStar);
            mModel.RemoveObserver("DungeonRankListResult", OnRankListResult);
            mModel.RemoveObserver("DungeonFightExtraResult", OnFightExtraRewardResult);
            mModel.NodeId = 0;
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateUserAfter", OnUpdateUser);
        }


        if (nextDungeonEventHandler != null)
        {
            nextDungeonEventHandler = null;
        }


        // Drops references to popups that are children of this object and are destroyed with it.
        fightSelectGO = null;
        boxRewardGO = null;
        fightEndRewardGO = null;
        cpoint = null;
        nextAlertGO = null;
        collectStarGO = null;
        rankListGO = null;
        extraRewardGO = null;
    }
    #region 重写方法
    protected override void CommitData()
    {
        // Nothing is rebuilt while no record has been assigned.
        if (mData != null)
        {

            // An open fight-select popup belongs to the previous data, so it is closed before the
            // rebuild.
            OnDestroyFightSelect();

            OnUpdateUser();

            xmlData = XmlModel.Get<XmlDungeon>(mData.dungeon_id);

            // Nodes are parented to this sprite, so MakePixelPerfect sizing it to the image's
            // native size keeps node coordinates in image space.
            backGround.sprite2D = Resources.Load(AssetURI.GetDungeonMapPath(xmlData.map_image), typeof(Sprite)) as Sprite;
            backGround.MakePixelPerfect();

            dungeonName.text = xmlData.name;

            hasStars.text = mData.cur_star.ToString();
            allStars.text = "/" + mData.all_stars.ToString();

            // The float casts avoid integer division: 12 of 30 stars gives 0.4 instead of 0.
            mRewardProgress.value = (float)mData.cur_star / (float)mData.all_stars;

            // Comma-separated star thresholds, one per box; "10,20,30" shows all three boxes
            // labelled 10, 20 and 30, while "10" shows only copper. Split always yields at least
            // one element, so copper is always configured.
            string[] star_levels = xmlData.star_level.Split(new char[] { ',' });

            // The sprite name is the prefix plus the box's change value, e.g. change[0] of 1 gives
            // "copper_normal1"; all four button states use it so the box looks the same in every
            // state.
            copperBox.normalSprite = "copper_normal" + mData.change[0];
            copperBox.hoverSprite = "copper_normal" + mData.change[0];
            copperBox.pressedSprite = "copper_normal" + mData.change[0];
            copperBox.disabledSprite = "copper_normal" + mData.change[0];
            copperStarLabel.text = star_levels[0];
            TweenScale copperTween = copperBox.GetComponent<TweenScale>();
            // A change value of 1 turns on the glow and restarts the scale tween from its start;
            // any other value hides the glow and stops the tween.
            if (mData.change[0] == 1)
            {
                copperLight.gameObject.SetActive(true);
                copperTween.ResetToBeginning();
                copperTween.enabled = true;
            }
            else
            {
                copperLight.gameObject.SetActive(false);
                copperTween.enabled = false;
            }

            // Silver appears only when a second threshold exists, and then mData.change needs a
            // second entry.
            if (star_levels.Length >= 2)
            {

                silverBox.gameObject.SetActive(true);
                silverBox.normalSprite = "silver_normal" + mData.change[1];
                silverBox.hoverSprite = "silver_normal" + mData.change[1];
                silverBox.pressedSprite = "silver_normal" + mData.change[1];
                silverBox.disabledSprite = "silver_normal" + mData.change[1];
                silverStarLabel.text = star_levels[1];
                TweenScale silverTween = silverBox.GetComponent<TweenScale>();
                if (mData.change[1] == 1)
                {
                    silverLight.gameObject.SetActive(true);
                    silverTween.ResetToBeginning();
                    silverTween.enabled = true;
                }
                else
                {
                    silverLight.gameObject.SetActive(false);
                    silverTween.enabled = false;
                }
            }
            else
            {
                silverBox.gameObject.SetActive(false);
            }

            // Gold likewise needs a third threshold and a third change entry.
            if (star_levels.Length >= 3)
            {
                goldBox.gameObject.SetActive(true);
                goldBox.normalSprite = "gold_normal" + mData.change[2];
                goldBox.hoverSprite = "gold_normal" + mData.change[2];
                goldBox.pressedSprite = "gold_normal" + mData.change[2];
                goldBox.disabledSprite = "gold_normal" + mData.change[2];
                goldStarLabel.text = star_levels[2];
                TweenScale goldTween = goldBox.GetComponent<TweenScale>();
                if (mData.change[2] == 1)
                {
                    goldLight.gameObject.SetActive(true); ;
                    goldTween.ResetToBeginning();
                    goldTween.enabled = true;
                }
                else
                {
                    goldLight.gameObject.SetActive(false);
                    goldTween.enabled = false;
                }
            }
            else
            {
                goldBox.gameObject.SetActive(false);
            }

            OnUpdateCollectStar();
            // The prefab is loaded on every commit but only instantiated for empty slots.
            GameObject prefab = AssetManager.LoadAtModule("CpointSprite", "Dungeon");
            // Allocated on the first commit and kept, so later commits reposition and rebind the
            // same ten objects.
            if (cpoint == null)
            {
                cpoint = new GameObject[10];
            }


            // Exactly ten slots are read, so xmlData.cpoint must hold at least ten ids; an id of
            // zero or less hides its slot.
            for (int i = 0; i < 10; i++)
            {

                XmlStronghold xmlStronghold = XmlModel.Get<XmlStronghold>(xmlData.cpoint[i]);

                if (cpoint[i] == null)
                {
                    // Parenting under the background puts the node in map-image coordinates; scale
                    // is reset to one after reparenting.
                    cpoint[i] = (GameObject)GameObject.Instantiate(prefab);
                    cpoint[i].transform.parent = backGround.transform;
                    cpoint[i].transform.localScale = Vector3.one;
                }
                if (xmlData.cpoint[i] > 0)
                {
                    cpoint[i].transform.localPosition = GetNodePosition(xmlStronghold.coordinate);

                    // Linear search for the server entry matching this slot; the first match is
                    // used and break ends the search. With no match the slot keeps its previous
                    // visibility and binding.
                    for (int n = 0; n < mData.npc_info.Length; n++)
                    {

                        if (mData.npc_info[n].npc_id == xmlData.cpoint[i])
                        {

                            // A show value of 1 makes the node visible; any other value hides it,
                            // but its data and click handler are still bound below.
                            if (mData.npc_info[n].show == 1)
                            {
                                cpoint[i].gameObject.SetActive(true);
                                // A node with degree 0 receives the leader marker. Slots are
                                // processed in order, so a later slot's branch overrides the
                                // leader visibility set by an earlier one.
                                if (mData.npc_info[n].degree == 0)
                                {   //是否打过此关卡

                                    // The node animates in, so the leader stays hidden until
                                    // CpointSprite calls CpointIsPlayComplete; the map still
                                    // scrolls to the node now.
                                    if (mData.npc_info[n].isPlay)
                                    {
                                        //添加播放完成之后的回调
                                        cpoint[i].GetComponent<CpointSprite>().isPlayCompleteHandler = CpointIsPlayComplete;
                                        mLeader.gameObject.SetActive(false);
                                        mLeaderBg.gameObject.SetActive(false);
                                        SetLeaderPosition(xmlStronghold.coordinate);

                                    }
                                    else
                                    {
                                        mLeader.gameObject.SetActive(true);
                                        mLeaderBg.gameObject.SetActive(false);
                                        Vector3 nodePos = GetNodePosition(xmlStronghold.coordinate);
                                        TweenPosition leaderTween = mLeader.gameObject.GetComponent<TweenPosition>();
                                        // The leader bobs from 110 to 140 units above the node and
                                        // its glow sits 90 below: a node at (200,-600) gives a
                                        // tween from (200,-490) to (200,-460) and the glow at
                                        // (200,-690).
                                        leaderTween.from = new Vector3(nodePos.x, nodePos.y + 110, 0f);
                                        leaderTween.to = new Vector3(nodePos.x, nodePos.y + 30 + 110, 0f);
                                        mLeaderBg.transform.localPosition = new Vector3(nodePos.x, nodePos.y - 80 - 10, 0f);
                                    }


                                    // On the first entry the map also scrolls to this node;
                                    // SetLeaderPosition applies the same offsets again.
                                    if (mIsFirstEntry)//如果是第一次进入这个副本
                                    {
                                        SetLeaderPosition(xmlStronghold.coordinate);
                                        mIsFirstEntry = false;
                                    }


                                }
                                else
                                {
                                    mLeader.gameObject.SetActive(false);
                                    mLeaderBg.gameObject.SetActive(false);
                                }
                            }
                            else
                            {
                                cpoint[i].gameObject.SetActive(false);
                            }

                            // Every matched slot gets the record and the click handler, which
                            // opens the fight-select popup for its node id.
                            CpointSprite cs = cpoint[i].GetComponent<CpointSprite>();
                            cs.Data = mData.npc_info[n];
                            cs.eventHandler = OnOpenNodeSelectFight;
                            break;
                        }

                    }
                }
                else
                {
                    cpoint[i].gameObject.SetActive(false);
                }

            }


            // A non-zero NodeId reopens that node's fight-select popup and is then reset so the
            // next commit does not reopen it.
            if (mModel.NodeId != 0)
            {

                OnOpenNodeSelectFight(mModel.NodeId);
                mModel.NodeId = 0;
            }
            AudioManager.GetInstance().PlayMusic(xmlData.bgm_music, true);
        }
    }
    #endregion

    /// <summary>
    /// Parses an "x,y" string into a point with z 0, e.g. "150,-700" gives (150,-700,0); it throws
    /// if there are fewer than two fields or a field is not a number.
    /// </summary>
    private Vector3 GetNodePosition(string coordinate)
    {
        string[] nodeVec = coordinate.Split(new char[] { ',' });

        return new Vector3(float.Parse(nodeVec[0]), float.Parse(nodeVec[1]), 0f);
    }

    //设置人物位置，设置背景滑动位置
    private void SetLeaderPosition(string coordinate)
    {
        // Applies the same leader and glow offsets as CommitData's non-animated branch, then
        // scrolls the map by the node's y.
        string[] nodeVec = coordinate.Split(new char[] { ',' });
        TweenPosition fromTo = mLeader.gameObject.GetComponent<TweenPosition>();
        fromTo.from = new UnityEngine.Vector3(float.Parse(nodeVec[0]), float.Parse(nodeVec[1]) + 110, 0f);
        fromTo.to = new UnityEngine.Vector3(float.Parse(nodeVec[0]), float.Parse(nodeVec[1]) + 30 + 110, 0f);

        mLeaderBg.transform.localPosition = new Vector3(float.Parse(nodeVec[0]), float.Parse(nodeVec[1]) - 80 - 10, 0f);
        SetMapPosition(float.Parse(nodeVec[1]));

    }

    private void SetMapPosition(float y)
    {


        // Node y is mapped into three bands. For y in (-1440,-920] the map is pinned at its lowest
        // scroll: with RealHeight 960 the panel sits at y 480 and the clip offset at -480. Moving
        // the panel and the clip offset by opposite amounts keeps the clip window fixed on screen
        // while the content scrolls, as NGUI scroll panels do.
        if (y <= -920 && y > -(360 * 4))
        {//玩家位置在下面。
            map.transform.localPosition = new UnityEngine.Vector3(0, (360 * 4) - Config.RealHeight, 0);
            map.clipOffset = new UnityEngine.Vector2(0, -((360 * 4) - Config.RealHeight));
        }
        else if (y >= -480 && y < 0)
        {//玩家位置在上面
            map.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);
            map.clipOffset = new UnityEngine.Vector2(0, 0);
        }
        else if (y < -480 && y > -920)
        {//玩家在中间
            // For y in (-920,-480) the node is centred vertically: y -700 with RealHeight 960
            // gives offset -220, so the panel moves up 220. Mathf.Min stops it scrolling past the
            // top. A y of 0 or more, or of -1440 or less, leaves the map where it is.
            float offsetY = Mathf.Min(0f, y + Config.RealHeight / 2);
            map.transform.localPosition = new UnityEngine.Vector3(0, -offsetY, 0);
            map.clipOffset = new UnityEngine.Vector2(0, offsetY);
        }
    }

    //节点出现之后播放
    private void CpointIsPlayComplete()
    {
        // Waits 0.2 seconds after the node animation before showing the leader.
        UIDelayCall.Begin(gameObject, .2f, LeaderDisplay);
    }


    private void LeaderDisplay()
    {
        // The leader fades in from alpha 0 to 1 over 0.2 seconds; the glow stays hidden.
        mLeader.gameObject.SetActive(true);
        mLeader.alpha = 0f;
        TweenAlpha.Begin(mLeader.gameObject, 0.2f, 1);

        mLeaderBg.gameObject.SetActive(false);
    }

    /// <summary>
    /// 返回
    /// </summary>
    private void OnGoBack()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        if (gameObject != null)
        {
            // Unity defers Destroy to the end of the frame, so mData is still readable for the
            // exit callback that follows.
            Destroy(gameObject);
        }
        exitDungeonMapEventHandler(mData.dungeon_id);

        AudioManager.GetInstance().PlayMusic("main_bg", true);
    }

    private void OnOpenRankingList()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        // The ranking popup is created once and kept; DoRankList requests the data, and
        // OnRankListResult fills the popup in.
        if (rankListGO == null)
        {
            GameObject rankDB = AssetManager.LoadAtModule("RankController", "Dungeon");
            rankListGO = (GameObject)GameObject.Instantiate(rankDB);
            rankListGO.transform.parent = transform;
            rankListGO.transform.localScale = Vector3.one;
            rankListGO.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2, 0f);
        }
        mModel.DoRankList();
    }

    private void OnRankListResult(System.Object data)
    {
        // The payload is an int rank type stored on the model's own-rank info; this relies on
        // rankListGO having been created by OnOpenRankingList.
        mModel.mSelfRankInfo.type = (int)data;
        RankController mRankController = rankListGO.GetComponent<RankController>();
        mRankController.Data = mModel.mSelfRankInfo;
    }


    private void OnGetBoxReward()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        // Loads the config if a box is clicked before any commit has run.
        if (xmlData == null)
        {
            xmlData = XmlModel.Get<XmlDungeon>(mData.dungeon_id);
        }
        string ids;
        int id;
        // Any button other than copper or silver is treated as gold; the id 0, 1 or 2 matches the
        // index used for mData.change.
        if (UIButton.current == copperBox)
        {
            id = 0;
            ids = xmlData.copper_box;
        }
        else if (UIButton.current == silverBox)
        {
            id = 1;
            ids = xmlData.silver_box;
        }
        else
        {
            id = 2;
            ids = xmlData.gold_box;
        }
        // The request goes out before the popup is shown; the popup shows the model's current
        // dungeon record.
        mModel.OpenDungeonBoxReward(ids, id);

        // The popup is created once; OnGetStarRewardResult hides it, so later clicks reactivate
        // it.
        if (boxRewardGO == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("DungeonBoxReward", "Dungeon");
            boxRewardGO = (GameObject)GameObject.Instantiate(prefab);
            boxRewardGO.transform.parent = transform;
            boxRewardGO.transform.localScale = Vector3.one;
        }
        else
        {
            boxRewardGO.SetActive(true);
        }

        DungeonBoxRewardController boxRewardController = boxRewardGO.GetComponent<DungeonBoxRewardController>();
        // boxId is read back by OnGetStarRewardResult to know which box was claimed.
        boxRewardController.boxId = id;
        boxRewardController.Data = mModel.mCurDungeonVO;

    }


    #region 打开小兵节点
    private void OnOpenNodeSelectFight(System.Object data)
    {
        // The payload is a node id from a node click or from the model's NodeId; ids of zero or
        // less are only logged.
        int nodeId = (int)data;
        if (nodeId > 0)
        {
            AudioManager.GetInstance().PlaySound("normal_button");
            // Searches the model's current dungeon record rather than mData.
            int n = mModel.mCurDungeonVO.npc_info.Length;
            for (int i = 0; i < n; i++)
            {
                if (mModel.mCurDungeonVO.npc_info[i].npc_id == nodeId)
                {
                    // A fresh popup is instantiated on each open and stored in fightSelectGO.
                    GameObject prefab = AssetManager.LoadAtModule("DungeonFightSelect", "Dungeon");
                    fightSelectGO = (GameObject)GameObject.Instantiate(prefab);
                    fightSelectGO.transform.parent = gameObject.transform;
                    fightSelectGO.transform.localScale = Vector3.one;
                    DungeonFightController fightController = fightSelectGO.GetComponent<DungeonFightController>();
                    fightController.Data = mModel.mCurDungeonVO.npc_info[i];
                    // CommitData is called directly so the popup shows the node at once; its
                    // eventHandler closes it through OnDestroyFightSelect.
                    fightController.CommitData();
                    fightController.eventHandler = OnDestroyFightSelect;
                    break;
                }
            }
        }
        else
        {
            Logger.Log("不存在的副本節點ID：" + nodeId);
        }
    }

    /// <summary>
    /// 显示奖励界面
    /// </summary>
    /// <param name="data"></param>
    private void OnQuickBattleRewardResult(System.Object data)
    {
        // The fight-select popup is closed before the end-of-fight reward is shown.
        OnDestroyFightSelect();

        if (fightEndRewardGO == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FightEndReward", "Dungeon");
            fightEndRewardGO = (GameObject)GameObject.Instantiate(prefab);
            fightEndRewardGO.transform.parent = gameObject.transform;
            fightEndRewardGO.transform.localScale = Vector3.one;
            fightEndRewardGO.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2, 0f);
        }

        // The popup is created once and reused; the int payload is passed as its data, and closing
        // it runs OnQuickBattleClose.
        DungeonFightEndRewardController rewardContoller = fightEndRewardGO.GetComponent<DungeonFightEndRewardController>();
        rewardContoller.Data = (int)data;
        rewardContoller.eventHandler = OnQuickBattleClose;

    }

    /// <summary>
    /// 關閉節點選擇界面
    /// </summary>
    private void OnDestroyFightSelect()
    {
        // With nothing open this only clears the field.
        if (fightSelectGO != null)
        {
            Destroy(fightSelectGO);

        }
        fightSelectGO = null;
    }

    /// <summary>
    /// 關閉通關界面
    /// </summary>
    private void OnQuickBattleClose()
    {
        if (fightEndRewardGO != null)
        {
            Destroy(fightEndRewardGO);
            fightEndRewardGO = null;
        }

        // If the model holds an extra reward, it is shown after the normal reward popup closes.
        if (mModel.mExtraReward != null)
        {
            OnFightExtraRewardResult();
        }
    }
    #endregion

    /// <summary>
    /// 领取宝箱成功后返回结果
    /// </summary>
    /// <param name="data"></param>
    private void OnGetStarRewardResult(System.Object data)
    {
        // Uses the boxId set by OnGetBoxReward to update the model's box state, then hides the
        // popup for reuse; it relies on boxRewardGO existing.
        DungeonBoxRewardController br = boxRewardGO.GetComponent<DungeonBoxRewardController>();
        mModel.UpdateBoxRewardData(br.boxId, "GetBoxReward");
        boxRewardGO.SetActive(false);
    }

    /// <summary>
    /// 过关后开启下一关
    /// </summary>
    /// <param name="data"></param>
    private void OnDungeonOpenNextAlertResult(System.Object data)
    {
        Logger.Log("彈出開放下一關卡Alert！");
        // The alert is shown only when the user's is_newer is non-zero; the prompt is created once
        // and then reactivated.
        if (GlobalModel.GetUser().is_newer != 0)
        {
            if (nextAlertGO == null)
            {
                GameObject prefab = AssetManager.LoadAtModule("DungeonNextAlert", "Dungeon");
                nextAlertGO = (GameObject)GameObject.Instantiate(prefab);
                nextAlertGO.transform.parent = gameObject.transform;
                nextAlertGO.transform.localScale = Vector3.one;
                nextAlertGO.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2, 0f);
            }
            else
            {
                nextAlertGO.SetActive(true);
            }

            DungeonNextAlert dna = nextAlertGO.GetComponent<DungeonNextAlert>();
            dna.Data = mModel.mCurDungeonVO;
            // Choosing the next chapter in the alert reaches nextDungeonEventHandler through
            // OnGoNextDungeon.
            dna.eventHandler = OnGoNextDungeon;
        }
    }

    private void OnGoNextDungeon(object data)
    {
        nextDungeonEventHandler(data);
    }

    /// <summary>
    /// 刷新挑战次数成功后回调
    /// </summary>
    /// <param name="data"></param>
    private void OnDungeonTopupCleanResult(System.Object data)
    {

        // Re-commits an open fight-select popup so it shows the refreshed challenge count.
        if (fightSelectGO != null)
        {
            DungeonFightController fc = fightSelectGO.GetComponent<DungeonFightController>();
            fc.CommitData();
        }
    }

    private void OnClickDesign()
    {
        FormationDesignPopup.Show(null);
    }

    private void OnClickCollectStar()
    {
        CollectStarHandler();
    }

    private void OnClickPreviousMap()
    {
        AudioManager.PlayButtonSound();

        // The previous chapter is taken to be dungeon_id minus one, e.g. id 5 looks up 4; a
        // missing entry or non-positive id shows a message instead.
        XmlDungeon nextXmlV = XmlModel.Get<XmlDungeon>(mData.dungeon_id - 1);
        if (nextXmlV != null && nextXmlV.id > 0)
        {
            nextDungeonEventHandler(nextXmlV.id);
        }
        else
        {
            LabelAlert.Show("沒有上一章了！", null);
        }
    }

    private void OnClickNextMap()
    {
        AudioManager.PlayButtonSound();

        // Unlike the previous button, the next chapter comes from the config's next_dungeon field
        // rather than id plus one.
        XmlDungeon nextXmlV = XmlModel.Get<XmlDungeon>(mData.dungeon_id);
        if (nextXmlV.next_dungeon > 0)
        {

            // If the model has no record for the next chapter, the click does nothing.
            FubenDungeonListVO dungeonListVO = mModel.GetDungeonData(nextXmlV.next_dungeon);
            if (dungeonListVO != null)
            {
                FubenDungeonListVO data = dungeonListVO as FubenDungeonListVO;
                XmlDungeon nextXmlV2 = XmlModel.Get<XmlDungeon>(data.dungeon_id);
                // A closed chapter shows its mission_show_name as a message instead of navigating.
                if (data.is_open != 1)
                {
                    LabelAlert.Show(nextXmlV2.mission_show_name, null);
                }
                else
                {
                    nextDungeonEventHandler(nextXmlV.next_dungeon);
                }
            }
        }
        else
        {
            LabelAlert.Show("新的章節即將開放，敬請期待", null);
        }
    }

    #region 集星奖励

    /// <summary>
    /// The unused GameObject parameter lets this serve as a UIEventListener onClick delegate; the
    /// popup is created once and its data is refreshed on each call.
    /// </summary>
    private void CollectStarHandler(GameObject go = null)
    {
        Logger.Log("進入集星獎勵介面！");
        if (collectStarGO == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("DungeonCollectStar", "Dungeon");
            collectStarGO = (GameObject)GameObject.Instantiate(prefab);
            collectStarGO.transform.parent = gameObject.transform;
            collectStarGO.transform.localScale = Vector3.one;
            collectStarGO.transform.localPosition = new Vector3(0f, -Config.RealHeight / 2, 0f);
        }

        DungeonCollectStar dc = collectStarGO.GetComponent<DungeonCollectStar>();
        dc.Data = mModel.mCollectStarData;
    }

    /// <summary>
    /// 更新集星按鈕狀態
    /// </summary>
    private void OnUpdateCollectStar(System.Object data = null)
    {
        // The collect-star controls need a positive state and a dungeon_id above 66001. State 1
        // shows the clickable hero and hides the button, any other positive state shows the
        // button, and otherwise both are hidden and an open popup is destroyed.
        if (mModel.mCollectStarData.starGetRewardStateAndId > 0 && this.mData.dungeon_id > 66001)
        {
            if (mModel.mCollectStarData.starGetRewardStateAndId == 1)
            {//状态有奖励但没领
                collectStarHero.gameObject.SetActive(true);
                UIEventListener.Get(collectStarHero.gameObject).onClick = CollectStarHandler;
                collectStarButton.gameObject.SetActive(false);
            }
            else
            {
                collectStarHero.gameObject.SetActive(false);
                collectStarButton.gameObject.SetActive(true);
            }
        }
        else
        {
            collectStarHero.gameObject.SetActive(false);
            if (collectStarGO != null)
            {
                Destroy(collectStarGO);
                collectStarGO = null;
            }
            collectStarButton.gameObject.SetActive(false);

        }
    }
    /// <summary>
    /// 领取集星奖励回调
    /// </summary>
    /// <param name="data"></param>
    private void OnDungeonCollectStarResult(System.Object data)
    {
        // A successful claim destroys the collect-star popup.
        if (collectStarGO != null)
        {
            Destroy(collectStarGO);
            collectStarGO = null;
        }
    }
    #endregion

    #region 升级组件

    private void OnUpdateUser(System.Object data = null)
    {
        // At or above max level the bar is full and reads "Max"; otherwise 300 of 1200 exp gives
        // 0.25.
        UserValue mUserV = mGlobalModel.User as UserValue;
        levelLabel.text = mUserV.level.ToString();
        if (mUserV.level >= mUserV.max_level)
        {
            mExpProgress.value = 1f;
            expLabel.text = "Max";
        }
        else
        {
            mExpProgress.value = (float)mUserV.exp / (float)mUserV.max_exp;
            expLabel.text = mUserV.exp + "/" + mUserV.max_exp;
        }

        // Stamina uses orders over orders_max, e.g. 40 of 120 gives about 0.33.
        mVitProgress.value = (float)mUserV.orders / (float)mUserV.orders_max;
        strengthLabel.text = mUserV.orders + "/" + mUserV.orders_max;

        Logger.Log("OnUpdateUser!");

    }



    #endregion
    #region 额外奖励


    private void OnFightExtraRewardResult(System.Object data = null)
    {
        // Created once and not hidden here; the data comes from the model's mExtraReward rather
        // than the payload.
        if (extraRewardGO == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("DungeonExtraReward", "Dungeon");
            extraRewardGO = (GameObject)GameObject.Instantiate(prefab);
            extraRewardGO.transform.parent = gameObject.transform;
            extraRewardGO.transform.localScale = Vector3.one;
        }
        DungeonExtraRewardController extraCtrl = extraRewardGO.GetComponent<DungeonExtraRewardController>();
        extraCtrl.Data = mModel.mExtraReward;
    }
    #endregion

    ///元宝刷新战斗成功返回
    private void OnDungeonGoldBuyFightSuccessResult(System.Object data = null)
    {
        // The payload replaces the open popup's node data; a null payload or no open popup is
        // ignored.
        if (fightSelectGO != null && data != null)
        {
            DungeonFightController fc = fightSelectGO.GetComponent<DungeonFightController>();
            fc.Data = (DungeonNpcArmyInfoVO)data;
            fc.CommitData();
        }
    }
}
