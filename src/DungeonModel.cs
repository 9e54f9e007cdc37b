/*
 * Client-side model for the dungeon system. The constructor registers one socket callback per
 * FUBEN_SYSTEM command number, and the public Do* methods push requests with those same numbers.
 * Each callback turns the server reply into fields: the general, elite and activity dungeon lists,
 * the sweep countdown, star-collection data and rank data. It then raises a named observer event.
 * Challenge replies start a battle through BattleModel and subscribe to "BattleFinish"; each
 * finish handler unsubscribes itself before updating local data. EnterDungeonMap must set
 * mCurDungeonVO before any request or update that reads its dungeon_id or npc_info.
 */
using System;
using System.Collections.Generic;
using ASArray = System.Collections.IList;
using UnityEngine;

/// <summary>
/// 副本系统接口封装类
/// </summary>
public class DungeonModel : Model
{
    #region MemberVariable
    /// <summary>
    /// Taken from SocketManager.GetInstance in the constructor; every request and callback
    /// registration in this class goes through it.
    /// </summary>
    private SocketManager mSocketManager;                           //Socket管理器
	public int mCurDungeonType;										//当前的副本类型
	/// <summary>
	/// Set from the echoed request in ChallengeNpcCallback; UpdateFightSuccess uses it to find the
	/// node that was just won.
	/// </summary>
	private int mCurFightNpcId;										//当期挑战的NpcId
	/// <summary>
	/// The type_army of the last normal challenge; UpdateFightSuccess compares it with the node's
	/// degree to decide whether a star is gained.
	/// </summary>
	private int mCurDegree;											//当期挑战的难度
    /// <summary>
    /// Replaced, not merged, on each list reply and stored reversed, so the last entry the server
    /// sent comes first.
    /// </summary>
    public ListCollection mGeneralDungeonList;						//完整副本列表
	/// <summary>
	/// Countdown that StarMopUpTimerHandler lowers by one per call; several paths set it to 0,
	/// which also makes the handler unregister itself.
	/// </summary>
	public int mDungeonSweepNPCTime;                                //扫荡时间
	/// <summary>
	/// Loaded from "clean_time" and raised by one locally after a successful cooldown clear.
	/// </summary>
	public int mDungeonSweepNPCCleanCount;                          //扫荡券数量
    /// <summary>
    /// Filled only by OpenDungeonBoxReward from a box reward string.
    /// </summary>
    public ItemValue[] mGeneralDungeonBoxReward;		            //副本宝箱奖励
    /// <summary>
    /// Set from the list length on load and raised by one when UpdateFightSuccess appends a newly
    /// revealed dungeon.
    /// </summary>
    public int mGeneralCount;                                       //关卡数量

    /// <summary>
    /// Assigned by EnterDungeonMap; the challenge, sweep and star-reward requests read its
    /// dungeon_id, and the update methods change its npc_info, cur_star and change arrays.
    /// </summary>
    public FubenDungeonListVO mCurDungeonVO;				        //当前的副本数据

    /// <summary>
    /// Rebuilt from scratch on every sweep reply, so it holds only the totals of the latest sweep.
    /// </summary>
    public FubenMopUpRewardData mMopUpReward;

    /// <summary>
    /// Stored reversed, like the general list.
    /// </summary>
    public ListCollection mEliteDungeonList;                        //完整精英副本列表
    /// <summary>
    /// Assigned by EnterDungeonEliteFight.
    /// </summary>
    public FubenEliteListVO mCurDungeonEliteVO;                     //当前的精英副本数据

    /// <summary>
    /// Copied from the reply's "proc" array. The code treats index 0 as a count that grows up to
    /// index 1, and a purchase raises index 1 only when the two are equal, so at least two entries
    /// are expected.
    /// </summary>
    public int[] mEliteCount;                                       //精英副本挑战次数
    public int mDungeonEliteCount;                                  //副本关卡数量

    /// <summary>
    /// Sum of cur_star over the general list; recomputed on load and raised by one for each star
    /// won locally.
    /// </summary>
    public int mCurDungeonAllStar;                                  //当前副本所获得星星的统计

    /// <summary>
    /// Null means the last fight or sweep gave no lucky drops; OnBattleFinish raises the
    /// extra-reward event only when it is non-null.
    /// </summary>
    public ItemValue[] mExtraReward;                                //额外掉落的物品

    /// <summary>
    /// Replaced on each activity list reply; the battle-finish and purchase handlers lower or raise
    /// each entry's proc in place.
    /// </summary>
    public ListCollection mActivityDungeonList;                     //当前活动副本的列表数据
    /// <summary>
    /// Set when an activity challenge is accepted and read by OnActivityBattleFinish to find which
    /// entry loses an attempt.
    /// </summary>
    public int mCurDungeonActivityId;                               //当前活动副本Id

	/// <summary>
	/// Filled once in the constructor from every XmlActivityCoins row.
	/// </summary>
	public ListCollection mDungeonCoinsList;						//幸运副本对应的奖励关系
	
    /// <summary>
    /// Created once and overwritten field by field by each pre-buy reply.
    /// </summary>
    public VipPreBuyData mFubenPreBuyData;                          //副本额外次数购买信息提前获取

    /// <summary>
    /// Read by BuyFubenCallback for any ftype other than 1; it must be above 0 when the reply
    /// arrives, and the callback resets it to 0 afterwards.
    /// </summary>
    public int mCurBuyActivityDungeonId;                            //当前购买活动副本Id

    //副本跳转参数
    public int OpenID;										                           
	public int NodeId;													
	public int EliteOpenID;
	public int TabType;
    public static bool isShowingLimitShopGoods = false;

    /// <summary>
    /// Overwritten by both star-collection replies; its starGetRewardStateAndId is the key used to
    /// look up XmlCollectStar rewards.
    /// </summary>
    public ChangeHeroStarVO mCollectStarData;					//获取集星奖励的消息对象
    /// <summary>
    /// The player's own row from the last rank reply; unlike the list rows, its type field is not
    /// set here.
    /// </summary>
    public FubenOrderListVO mSelfRankInfo;						//当前玩家的排行信息
    /// <summary>
    /// Replaced on each rank reply; every row gets type 1.
    /// </summary>
    public ListCollection mDungeonRankListInfo;					//副本的排行其他数据
    #endregion


    #region Constructed
    /// <summary>
    /// 构造函数
    /// </summary>
    public DungeonModel()
    {
        // The socket manager must be obtained before the registrations below, since they are all
        // made through it.
        mSocketManager = SocketManager.GetInstance();
        // Each command number here matches the number pushed by a Do* method. For example,
        // DoChallengeNpc pushes 7 and its reply arrives in ChallengeNpcCallback. Commands 9 and 13
        // are not registered.
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 1, new SocketCallback(GeneralDungeonCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 2, new SocketCallback(DungeonFightNPCCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 3, new SocketCallback(SweepNPCCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 4, new SocketCallback(EliteCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 5, new SocketCallback(FightEliteNPCCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 6, new SocketCallback(RankListCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 7, new SocketCallback(ChallengeNpcCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 8, new SocketCallback(ChallengeEliteNpcCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 10, new SocketCallback(GetStarRewardCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 11, new SocketCallback(GetActivityDungeonCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 12, new SocketCallback(ChallengeActivityNpcCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 14, new SocketCallback(PreBuyFubenCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 15, new SocketCallback(BuyFubenCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 16, new SocketCallback(CleanQuickProcCallback), true);
		mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 17, new SocketCallback(GetDungeonSweepDataCallback), true);
		mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 18, new SocketCallback(AllStarChangeCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 19, new SocketCallback(AllRewardChangeCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 20, new SocketCallback(GetChallengeProcCallback), true);
        mSocketManager.RegisterCallback((int)ModuleName.FUBEN_SYSTEM, 21, new SocketCallback(ResetChallengeProcCallback), true);
         
        // The lists start empty rather than null, so loops such as GetCurStarCount and
        // UpdateDungeonRewardPoint run over nothing before the first reply.
        mGeneralDungeonList = new ListCollection();
        mEliteDungeonList = new ListCollection();
        mActivityDungeonList = new ListCollection();
        mFubenPreBuyData = new VipPreBuyData();
		mDungeonCoinsList = new ListCollection();

		// Copies all coin rows into the collection one by one; the collection is not rebuilt
		// later.
		List<XmlActivityCoins> xmlActivityCoins = XmlModel.GetAll<XmlActivityCoins>();
		for(int i = 0; i < xmlActivityCoins.Count; ++i)
		{
			mDungeonCoinsList.Add(xmlActivityCoins[i]);
		}
        // Created empty so the rank view can read it before the first rank reply.
        mDungeonRankListInfo = new ListCollection();
		//集星获取数据类
        mCollectStarData = new ChangeHeroStarVO();

    }
    #endregion

    #region Callback
    /// <summary>
    /// 初始化普通副本反馈
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void GeneralDungeonCallback(ASObject response, ASObject request)
    {
        // Only result 1 counts as success here; any other value is just logged, with no alert and
        // no event.
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            // Each element is converted to a FubenDungeonListVO, and its red-point flag is derived
            // before it is added.
            object[] listvo = (object[])response["listvo"];
            ListCollection Datalist = new ListCollection();
            foreach (ASObject data in listvo)
            {
                FubenDungeonListVO item = ObjectHelper.Get<FubenDungeonListVO>(data);

                // isRedPoint becomes 1 as soon as any change entry equals 1, and 0 otherwise. For
                // example, {2,0,1} sets 0, then 0, then 1 and stops. An empty change array leaves
                // the deserialised value untouched.
                foreach (int change in item.change)
                {
                    if (change == 1)
                    {
                        item.isRedPoint = 1;
                        break;
                    }
                    else
                    {
                        item.isRedPoint = 0;
                    }
                }

                Datalist.Add(item);
            }
            // Replaces the whole list, so references to old entries no longer match list items;
            // Reverse puts the last server entry first.
            mGeneralDungeonList = Datalist;
            mGeneralDungeonList.Reverse();
            mGeneralCount = mGeneralDungeonList.Count;
            // The countdown value is stored before StarMopUpTimer starts, so the handler's first
            // call sees the new time.
            mDungeonSweepNPCTime = (int)response["ctime"];              //扫荡时间
            StarMopUpTimer();
            mDungeonSweepNPCCleanCount = (int)response["clean_time"];   //扫荡券数量
            // Counts stars over the new list. At 6 or more, star-collection data is requested
            // (command 18), and AllStarChangeCallback handles the reply.
            mCurDungeonAllStar = GetCurStarCount();                     //计算总星星数量
            if (mCurDungeonAllStar >= 6)
            {
                DoDungeonCollectStar();
            }

            // Observers get true with this event; UpdateFightSuccess raises the same event with
            // the same argument after revealing a dungeon.
            NotifyAnObserver("GeneralDungeonResult",true);
            Logger.Log("普通副本資料轉換完畢！");
        }
        else
        {
            Logger.Log("普通副本資料返回異常！");
        }
    }

    /// <summary>
    /// 普通副本普通战斗反馈
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void DungeonFightNPCCallback(ASObject response,ASObject request)
    {
        // The payload is read with an `as` cast, and luckyinfo is then read from it without a null
        // check.
        BattleFightValue fightvo = response["data"] as BattleFightValue;

        // mExtraReward is cleared when luckyinfo is absent, so OnBattleFinish reports only this
        // fight's lucky drops.
        if (fightvo.luckyinfo == null)
        {
            mExtraReward = null;
        }
        else
        {
            // Each lucky resource is mapped bid to type, id to id and num to count, in the
            // original order.
            ResourceValue[] luckList = fightvo.luckyinfo;
            int len = luckList.Length;

            ItemValue[] luckInfo = new ItemValue[len];
            for (int i = 0; i < len; i++)
            {
                ItemValue item = new ItemValue();
                item.type = luckList[i].bid;
                item.id = luckList[i].id;
                item.count = luckList[i].num;

                luckInfo[i] = item;
            }
            mExtraReward = luckInfo;
        }
    }

    /// <summary>
    /// 快速战斗反馈
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void SweepNPCCallback(ASObject response, ASObject request)
    {
        // The reply's actionResult must pass Check before any reward is read; on failure nothing
        // changes and no event is raised.
        if (ActionResult.Check(response["actionResult"], true))
        {
            // One entry per sweep round; the loop below adds all rounds into one set of totals.
            object[] rewardinfo = (object[])response["rewardinfo"];
            int len = rewardinfo.Length;

            // Fresh totals for this sweep only; the silver, soul and exp counters start from their
            // defaults.
            mMopUpReward = new FubenMopUpRewardData();
            //奖励物品类型集合
            ListCollection itemList = new ListCollection();
            List<ItemValue> luclyList = new List<ItemValue>();

            for (int i = 0; i < len; i++)
            {
                RewardInfoVO mopup = ObjectHelper.Get<RewardInfoVO>(rewardinfo[i]);

                // Only entries with bid 9 are looked at, and only three specific ids are added to
                // the three totals; every other entry in rewardinfo is ignored.
                int j = 0;
                for (; j < mopup.rewardinfo.Length; j++)
                {
                    if (mopup.rewardinfo[j].bid == 9)
                    {
                        if (mopup.rewardinfo[j].id == 99901)
                        {
                            //累加经验银币
                            mMopUpReward.silverNum += mopup.rewardinfo[j].num;
                        }
                        else if (mopup.rewardinfo[j].id == 99903)
                        {
                            //累加精魄魂石
                            mMopUpReward.soulNum += mopup.rewardinfo[j].num;
                        }
                        else if (mopup.rewardinfo[j].id == 99911)
                        {
                            //累加将魂经验
                            mMopUpReward.expNum += mopup.rewardinfo[j].num;
                        }

                    }
                }

                //固定奖励
                j = 0;
                // Merges the fixed spoils into itemList. Each spoil is matched against existing
                // entries by type and id; a match adds to the count if the type is stackable and
                // appends a separate entry if not. If no entry matches by the last element, the
                // spoil is appended. Every add is followed by a break, so the inner loop never
                // sees its own new entry. Example: list [(1,100,2)], spoil (1,100,3) stackable
                // gives (1,100,5); spoil (1,200,1) is appended.
                for (; j < mopup.spoils.Length; j++)
                {
                    if (itemList.Count > 0)
                    {
                        for (int n = 0; n < itemList.Count; n++)
                        {
                            //遍历一遍奖励数据，查看查看是否有相同奖励，如果有累计之后continue跳出循环
                            ItemValue itemValue = (ItemValue)itemList[n];
                            if (mopup.spoils[j].bid == 1)
                            {
                                // A bid 1 spoil with id 0 or less is never added; the message is
                                // logged once for each existing entry compared.
                                if (mopup.spoils[j].id <= 0)
                                {
                                    Logger.Log("第" + j + "次戰鬥沒有獲得任何獎勵！");
                                }
                                else
                                {
                                    if (itemValue.type == mopup.spoils[j].bid && itemValue.id == mopup.spoils[j].id)
                                    {
                                        //相同物品累加
                                        if (isStacking(itemValue.type))
                                        {
                                            itemValue.count += mopup.spoils[j].num;
                                            // The changed count is passed back to the collection
                                            // through UpdateItem after the in-place increase.
                                            itemList.UpdateItem(itemValue);
                                        }
                                        else
                                        {
                                            itemList.Add(GetRewardObject(mopup.spoils[j]));
                                        }
                                        break;
                                    }
                                    else
                                    {
                                        //如果本次循环已到list的最后一个item时
                                        if ((n + 1) == itemList.Count)
                                        {
                                            //等类型的奖励不存在,创建新数据
                                            itemList.Add(GetRewardObject(mopup.spoils[j]));
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (itemValue.type == mopup.spoils[j].bid && itemValue.id == mopup.spoils[j].id)
                                {
                                    //相同物品累加
                                    if (isStacking(itemValue.type))
                                    {
                                        itemValue.count += mopup.spoils[j].num;
                                        itemList.UpdateItem(itemValue);
                                    }
                                    else
                                    {
                                        itemList.Add(GetRewardObject(mopup.spoils[j]));
                                    }
                                    break;
                                }
                                else
                                {
                                    //如果本次循环已到list的最后一个item时
                                    if ((n + 1) == itemList.Count)
                                    {
                                        //等类型的奖励不存在,创建新数据
                                        itemList.Add(GetRewardObject(mopup.spoils[j]));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // With an empty list there is nothing to compare, so the first spoil is
                        // added directly.
                        itemList.Add(GetRewardObject(mopup.spoils[j]));
                    }
                }

                //随机奖励
                j = 0;
                // Lucky drops are merged into luclyList by the same type-and-id rule, without the
                // bid 1 special case.
                for (; j < mopup.luckyinfo.Length; j++)
                {
                    if (luclyList.Count > 0)
                    {
                        for (int n = 0; n < luclyList.Count; n++)
                        {
                            ItemValue itemValue = luclyList[n];
                            if (itemValue.type == mopup.luckyinfo[j].bid && itemValue.id == mopup.luckyinfo[j].id)
                            {
                                //相同物品累加
                                if (isStacking(itemValue.type))
                                {
                                    itemValue.count += mopup.luckyinfo[j].num;
                                    // The changed value is stored back at the same index, so the
                                    // list holds the new count.
                                    luclyList[n] = itemValue;
                                }
                                else
                                {
                                    luclyList.Add(GetRewardObject(mopup.luckyinfo[j]));
                                }
                                break;
                            }
                            else
                            {
                                //如果本次循环已到list的最后一个item时
                                if ((n + 1) == luclyList.Count)
                                {
                                    //等类型的奖励不存在,创建新数据
                                    luclyList.Add(GetRewardObject(mopup.luckyinfo[j]));
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        luclyList.Add(GetRewardObject(mopup.luckyinfo[j]));
                    }
                }
            }

            // Only the fixed spoils go into itemList; the lucky drops are exposed separately
            // through mExtraReward.
            mMopUpReward.itemList = itemList;


            //扫荡幸运掉落
            ItemValue[] luckInfo = new ItemValue[luclyList.Count];

            for (int i = 0; i < luclyList.Count; i++)
            {
                ItemValue item = new ItemValue();
                item.type = luclyList[i].type;
                item.id = luclyList[i].id;
                item.count = luclyList[i].count;

                luckInfo[i] = item;
            }
            mExtraReward = luckInfo;

            //更新本地数据
            int npcId = (int)request["npc_id"];
            mMopUpReward.difficulty = (int)request["type_army"];
            // Local fight counts are updated before observers are told, so the reward view sees
            // the new numbers; the event argument is 3.
            UpdateMopUpSuccess(npcId, mMopUpReward.difficulty);
            NotifyAnObserver("QuickBattleRewardResult", 3);
        }
    }

    /// <summary>
    /// 转换类型
    /// </summary>
    /// <param name="spoil">转换前类型</param>
    /// <returns></returns>
    private ItemValue GetRewardObject(FubenRewardVO spoil)
    {
        // Plain field copy: bid becomes type, num becomes count.
        return new ItemValue
        {
            type = spoil.bid,
            id = spoil.id,
            count = spoil.num
        };
    }

    /// <summary>
    /// 判断能否累加
    /// </summary>
    /// <param name="type">类别</param>
    /// <returns></returns>
    private bool isStacking(int type)
    {
        // Looks up the XmlBagBaseCell row keyed by the reward type; only stacking == 1 counts as
        // stackable.
        return XmlModel.Get<XmlBagBaseCell>(type).stacking == 1 ? true : false;
    }


    /// <summary>
    /// 精英副本列表反馈
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void EliteCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            // Copies the count array element by element into a new int array sized to the reply.
            object[] proc = (object[])response["proc"];
            mEliteCount = new int[proc.Length];
            for (int i = 0; i < proc.Length; i++)
            {
                mEliteCount[i] = (int)proc[i];
            }

            // The elite list is rebuilt and reversed the same way as the general list.
            object[] listvo = (object[])response["listvo"];
            ListCollection Datalist = new ListCollection();
            foreach (ASObject data in listvo)
            {
                FubenEliteListVO item = ObjectHelper.Get<FubenEliteListVO>(data);
                Datalist.Add(item);
            }
            mEliteDungeonList = Datalist;
            mEliteDungeonList.Reverse();
            mDungeonEliteCount = mEliteDungeonList.Count;

            NotifyAnObserver("EliteDungeonResult", null);
            Logger.Log("精英副本資料轉換完畢！");
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    /// <summary>
    /// 精英副本普通战斗反馈
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void FightEliteNPCCallback(ASObject response, ASObject request)
    {
    }

    /// <summary>
    /// 请求排行榜列表反馈
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void RankListCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            // The player's own rank row is parsed before the list, and the list rows are each
            // tagged with type 1.
            mSelfRankInfo = ObjectHelper.Get<FubenOrderListVO>(response["selfinfo"]);
            object[] listvo = (object[])response["listvo"];
			ListCollection Datalist = new ListCollection();
            foreach (ASObject data in listvo)
            {
                FubenOrderListVO item = ObjectHelper.Get<FubenOrderListVO>(data);
                item.type = 1;

                Datalist.Add(item);
            }
            mDungeonRankListInfo = Datalist;
            NotifyAnObserver("DungeonRankListResult",1);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    /// <summary>
    /// 挑战一个Npc节点的战斗
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void ChallengeNpcCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            //获取当期战斗的NpcId
            mCurFightNpcId = (int)request["npc_id"];
            // Kept for UpdateFightSuccess, which compares it with the node's current degree.
            mCurDegree = (int)request["type_army"];

            BattleModel battleModel = ModelManager.GetModel<BattleModel>();
            BattleDungeonValue param = new BattleDungeonValue();
            param.dungeonID = (int)request["dungeon_id"];
            param.npcID = (int)request["npc_id"];
            param.armyType = (int)request["type_army"];
            // The battle runs with the hero list the server returned, and dungeon, node and army
            // type all come from the echoed request.
            param.heroes = ObjectHelper.Get<List<BattleArmyValue>>(response["herolist"]);

            // The finish handler is subscribed before StartBattle, and OnBattleFinish removes it
            // again, so each accepted challenge has one subscription.
            battleModel.AddObserver("BattleFinish", OnBattleFinish);
            battleModel.StartBattle(param);
        }
    }

    /// <summary>
    /// 普通副本战斗完毕
    /// </summary>
    /// <param name="data">反馈数据</param>
    private void OnBattleFinish(object data)
    {
        BattleModel battleModel = ModelManager.GetModel<BattleModel>();
        // Unsubscribes first so later elite or activity battles, which raise the same event, do
        // not run this handler.
        battleModel.RemoveObserver("BattleFinish", OnBattleFinish);
        if (battleModel.Result == BattleResult.Victory)
        {
            UpdateFightSuccess();
            // mExtraReward was set or cleared by the command 2 reply for this fight, so the event
            // fires only when that fight had lucky drops.
            if (mExtraReward != null)
            {
                NotifyAnObserver("DungeonFightExtraResult",null);
            }
            Logger.Log("副本戰鬥勝利！");
        }
        else
        {
            UpdateFightFailed();
            Logger.Log("副本戰鬥失敗！");
        }
        // Extra reporting only for one platform target. For example, dungeon 101, node 5, army
        // type 2 and a victory build "3001|101_5,<dungeon name>_<node name>,Main_normal,1,2".
        if (Config.Target == PlatformTarget.IDSSNJXOLAppStore)
        {
            BattleDungeonValue param = battleModel.Parameter as BattleDungeonValue;
            XmlDungeon xml1 = XmlModel.Get<XmlDungeon>(param.dungeonID);
            XmlStronghold xml2 = XmlModel.Get<XmlStronghold>(param.npcID);

            string level = string.Format("{0}_{1}", param.dungeonID, param.npcID);
            string track = string.Format("{0}_{1}", xml1.name, xml2.name);
            string content = string.Format("{0}_{1}", "Main", ArmyTypeToString(param.armyType));
            // Victory reports status "1" with the army type as value; a loss reports "2" with
            // value "0".
            string status = battleModel.Result == BattleResult.Victory ? "1" : "2";
            string value = battleModel.Result == BattleResult.Victory ? param.armyType.ToString() : "0";
            string message = string.Format("{0}|{1},{2},{3},{4},{5}", "3001",
                level, track, content, status, value);
            PlatformManager.GetInstance().ExtraFunction(message);
        }
    }

    /// <summary>
    /// Maps army types 1, 2 and 3 to "easy", "normal" and "hard"; any other value gives an empty
    /// string.
    /// </summary>
    private string ArmyTypeToString(int armyType)
    {
        string str = string.Empty;
        switch (armyType)
        {
            case 1:
                str = "easy";
                break;
            case 2:
                str = "normal";
                break;
            case 3:
                str = "hard";
                break;
        }
        return str;
    }

    /// <summary>
    /// 挑战精英副本一个Npc节点的战斗
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void ChallengeEliteNpcCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            BattleModel battleModel = ModelManager.GetModel<BattleModel>();
            BattleEliteValue param = new BattleEliteValue();
            // Elite battles carry only the elite id and heroes; no node or degree is kept locally.
            param.eliteID = (int)request["elite_id"];
            param.heroes = ObjectHelper.Get<List<BattleArmyValue>>(response["herolist"]);

            battleModel.AddObserver("BattleFinish", OnEliteBattleFinish);
            battleModel.StartBattle(param);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    /// <summary>
    /// 精英副本战斗完毕
    /// </summary>
    /// <param name="data">反馈数据</param>
    private void OnEliteBattleFinish(object data)
    {
        BattleModel battleModel = ModelManager.GetModel<BattleModel>();
        battleModel.RemoveObserver("BattleFinish", OnEliteBattleFinish);
        if (battleModel.Result == BattleResult.Victory)
        {
            // On victory the elite list is requested again from the server (command 4) instead of
            // being changed locally. This event therefore reaches observers before the refreshed
            // list arrives.
            DoInitializeEliteDungeon();
            NotifyAnObserver("EliteDungeonFightSuccess", null);
            Logger.Log("精英副本戰鬥勝利！");
        }
        else
        {
            UpdateEliteFightFailed();
            Logger.Log("精英副本戰鬥失敗！");
        }
    }

    /// <summary>
    /// 获取副本星星奖励反馈
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void GetStarRewardCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
			// The reward list is shown straight from the reply; no local inventory is changed
			// here.
			List<ResourceValue> rList = ObjectHelper.Get<List<ResourceValue>>(response["rewardvo"]);
            //显示获得的物品
            RewardPopup.Show(rList);

            NotifyAnObserver("GetDungeonStarReward", null);
            // Only the red-point flag of the dungeon named in the echoed request is recomputed,
            // from its current change values.
            int dungeonId = (int)request["dungeon_id"];
            UpdateDungeonRewardPoint(dungeonId);
        }
    }

    /// <summary>
    /// 获取活动副本列表反馈
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void GetActivityDungeonCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            object[] listvo = (object[])response["listvo"];
            ListCollection Datalist = new ListCollection();
            foreach (ASObject data in listvo)
            {
                FubenActivityListVO item = ObjectHelper.Get<FubenActivityListVO>(data);

                Datalist.Add(item);
            }

			// Replaces the list. Entries updated in place by the battle-finish or purchase
			// handlers are lost on the next reply.
			mActivityDungeonList = Datalist;

            NotifyAnObserver("ActivityDungeonResult", false);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    /// <summary>
    /// 挑战几个Npc节点的战斗
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void ChallengeActivityNpcCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            //获取当期战斗的副本Id
            mCurDungeonActivityId = (int)request["dungeon_id"];

            BattleModel battleModel = ModelManager.GetModel<BattleModel>();
            BattleActivityDungeonValue param = new BattleActivityDungeonValue();
            param.dungeonID = (int)request["dungeon_id"];
            param.heroes = ObjectHelper.Get<List<BattleArmyValue>>(response["herolist"]);

            // Subscribed before the battle starts; OnActivityBattleFinish unsubscribes it.
            battleModel.AddObserver("BattleFinish", OnActivityBattleFinish);
            battleModel.StartBattle(param);
            Logger.Log("請求活動副本戰鬥返回資料！");
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    /// <summary>
    /// 活动副本战斗完毕
    /// </summary>
    /// <param name="data">反馈数据</param>
    private void OnActivityBattleFinish(object data)
    {
        BattleModel battleModel = ModelManager.GetModel<BattleModel>();
        battleModel.RemoveObserver("BattleFinish", OnActivityBattleFinish);
        if (battleModel.Result == BattleResult.Victory)
        {
            // A won activity battle lowers proc by one for the matching entry. Proc never goes
            // below 0; at 0 the case is only logged.
            foreach (FubenActivityListVO item in mActivityDungeonList)
            {
                if (item.dungeon_id == mCurDungeonActivityId)
                {
                    if (item.proc > 0)
                    {
                        item.proc--;
                    }
                    else
                    {
                        Logger.Log("活動副本戰鬥勝利剩餘次數異常！");
                    }
                }
            }

            NotifyAnObserver("ActivityDungeonResult", false);
            Logger.Log("活動副本戰鬥勝利！");
        }
        else
        {
            //这个判断是专门为开启排行榜准备的
            if(mCurDungeonActivityId == 250003)
            {
                // For this one dungeon id a loss also uses up an attempt, with the same floor of 0
                // as on victory.
                foreach (FubenActivityListVO item in mActivityDungeonList)
                {
                    if (item.dungeon_id == mCurDungeonActivityId)
                    {
                        if (item.proc > 0)
                        {
                            item.proc--;
                        }
                        else
                        {
                            Logger.Log("活動副本戰鬥勝利剩餘次數異常！");
                        }
                    }
                }

                NotifyAnObserver("ActivityDungeonResult", false);
            }

            Logger.Log("活動副本戰鬥失敗！");
        }
    }
    
    /// <summary>
    /// 查询购买副本剩余次数反馈
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void PreBuyFubenCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            // ftype comes from the echoed request, so the stored data says whether it concerns
            // elite (1) or activity (2) purchases.
            mFubenPreBuyData.type = (int)request["ftype"];
            mFubenPreBuyData.gold = (int)response["gold"];
            mFubenPreBuyData.has_buy = (int)response["has_buy"];
            mFubenPreBuyData.vip_lv = (int)response["vip_lv"];
            mFubenPreBuyData.max_buy = (int)response["max_buy"];

            NotifyAnObserver("GetFubenPreBuy", null);
        }
        else
        {
            Alert.Show(result.msg);
        }
    }

    /// <summary>
    /// 购买副本次数反馈
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void BuyFubenCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            // ftype 1 raises the elite cap; any other value is treated as an activity purchase.
            int ftype = (int)request["ftype"];

            if(ftype == 1)
            {
                if (mEliteCount != null)
                {
                    // A purchase is only accepted when the used count equals the cap. For example,
                    // [3,3] becomes [3,4]; [2,3] gives an error alert. If mEliteCount is null,
                    // nothing happens.
                    if (mEliteCount[0] == mEliteCount[1])
                    {
                        mEliteCount[1]++;
                        NotifyAnObserver("EliteDungeonFightSuccess", null);
                        LabelAlert.Show("購買成功！");
                    }
                    else
                    {
                        Alert.Show("DungeonModel code:390 出錯了！");
                    }
                }
            }
            else
            {
                // The target activity id must be set before the reply comes back. Its proc goes up
                // by one only from 0 or below; otherwise the case is logged.
                if (mCurBuyActivityDungeonId > 0)
                {
                    foreach (FubenActivityListVO item in mActivityDungeonList)
                    {
                        if (item.dungeon_id == mCurBuyActivityDungeonId)
                        {
                            if (item.proc <= 0)
                            {
                                item.proc++;
                            }
                            else
                            {
                                Logger.Log("活動副本購買次數異常！");
                            }
                        }
                    }

                    NotifyAnObserver("ActivityDungeonResult", false);
                    // Reset so that a later purchase without a newly chosen dungeon reaches the
                    // error branch.
                    mCurBuyActivityDungeonId = 0;
                }
                else
                {
                    Alert.Show("DungeonModel code:411 出錯了！");
                }
            }
        }
    }

    /// <summary>
    /// 扫荡券清除CD反馈
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void CleanQuickProcCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            // Zeroing the countdown makes a running timer handler unregister itself on its next
            // call.
            mDungeonSweepNPCTime = 0;   
            mDungeonSweepNPCCleanCount += 1;

            NotifyAnObserver("DungeonTopupCleanResult",null);
        }
    }

	/// <summary>
	/// 取得副本扫荡数据反馈
	/// </summary>
	private void GetDungeonSweepDataCallback(ASObject response, ASObject request)
	{
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            // Only stores the values; unlike the list reply, this path does not start the
            // countdown timer.
            mDungeonSweepNPCTime = (int)response["ctime"];
            mDungeonSweepNPCCleanCount = (int)response["clean_time"];
            return;
        }
        Alert.Show(result.msg);       
	}
    
	/// <summary>
	/// 获取五星数据反馈
	/// </summary>
	private void AllStarChangeCallback(ASObject response, ASObject request)
	{
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (result.result == 1)
        {
            // All three star-collection fields are replaced from the reply before observers are
            // told.
            mCollectStarData.starGetRewardStateAndId = (int)response["has"];
            mCollectStarData.hasNum = (int)response["pnum"];
            mCollectStarData.starId = (int)response["star_id"];
            NotifyAnObserver("GetCollectStarSuccess", null);

            return;
        }
        Alert.Show(result.msg);
	}

	/// <summary>
	/// 领取五星奖励反馈
	/// </summary>
    private void AllRewardChangeCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            //显示奖励
            int isGold = (int)request["is_gold"];
            // The XmlCollectStar lookup uses the key from before this reply. It must come before
            // the fields are overwritten below, or the next tier's reward would be shown.
            XmlCollectStar xmc = XmlModel.Get<XmlCollectStar>(mCollectStarData.starGetRewardStateAndId);
            ResourceValue item;
            //额外奖励
            if (isGold > 0)
            {
                item = GetResourceValue(xmc.reward2);
            }
            else
            {
                item = GetResourceValue(xmc.reward1);
            }

            // A single-item list, because RewardPopup.Show takes a list.
            List<ResourceValue> rList = new List<ResourceValue>(); 
            rList.Add(item); 
            //转换重新初始化
			RewardPopup.Show(rList);

            mCollectStarData.starGetRewardStateAndId = (int)response["has"];
            mCollectStarData.hasNum = (int)response["pnum"];
            mCollectStarData.starId = (int)response["star_id"];

            NotifyAnObserver("DungeonCollectStarResult", null);
            NotifyAnObserver("GetCollectStarSuccess", null);
            return;
        }
        // The result event is raised on failure too, so observers waiting on it are always
        // notified; the data event is not.
        NotifyAnObserver("DungeonCollectStarResult", null);
    }
    
    /// <summary>
    /// 获取当前购买次数反馈
    /// </summary>
	/// <param name="response">反馈数据</param>
	private void GetChallengeProcCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
			// The purchase data is not stored on the model; it goes only to observers as the event
			// argument.
			DungeonGoldBuyFightData param = new DungeonGoldBuyFightData();
			param.num = (int)response["num"];
			param.gold = (int)response["gold"];
			param.proc_count = (int)response["proc_count"];
			NotifyAnObserver("DungeonGoldBuyFightResult",param);
            return;
        }
    }
    
    /// <summary>
    /// 页面花钱重置目标节点次数反馈
    /// </summary>
    /// <param name="response">反馈数据</param>
    private void ResetChallengeProcCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            // Dungeon and node ids come from the echoed request, since the reply only signals
            // success.
            int dungeon_id = (int)request["dungeon_id"];
            int npc_id = (int)request["npc_id"];

            foreach (FubenDungeonListVO item in mGeneralDungeonList)
            {
                if (item.dungeon_id == dungeon_id)
                {

                    foreach (DungeonNpcArmyInfoVO cur in item.npc_info)
                    {
                        if (cur.npc_id == npc_id)
                        {
                            // Resets the node's fight count, then sends the node itself as the
                            // event argument and returns; if no node matches, no event is raised.
                            cur.fight = 0;

                            NotifyAnObserver("DungeonGoldBuyFightSuuccess", cur);
                            return;
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region Method |Void| Public - 数据请求
    /// <summary>
    /// 初始化副本列表
    /// </summary>
    public void DoInitializeGeneralDungeon()
    {
        // The reply is handled by GeneralDungeonCallback, which replaces the whole general list.
        mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 1);
        Logger.Log("請求初始化普通副本資料！");
    }

    /// <summary>
    /// 扫荡一个Npc节点的战斗
    /// </summary>
    /// <param name="type_army">副本标签类型</param>
    /// <param name="npc_id">Npc节点id</param>
    public void DoQuickBattle(int type_army, int npc_id)
    {
        // A type_army of 0 or below is only logged. The request uses mCurDungeonVO.dungeon_id, so
        // EnterDungeonMap must have been called; SweepNPCCallback later reads npc_id and type_army
        // back from this request.
        if (type_army > 0)
        {
            ASObject request = new ASObject();
            request["dungeon_id"] = mCurDungeonVO.dungeon_id;
            request["npc_id"] = npc_id;
            request["type_army"] = type_army;

            mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 3, request);
        }
        else
        {
            Logger.Log("請求快速戰鬥資料異常！");
        }
    }

    /// <summary>
    /// 请求副本排行榜数据
    /// </summary>
    public void DoRankList()
    {
        // Rows and the player's own row arrive in RankListCallback.
        mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 6);
    }

    /// <summary>
    /// 挑战一个Npc节点的战斗
    /// </summary>
    /// <param name="type_army">副本标签类型</param>
    /// <param name="npc_id">Npc节点id</param>
    public void DoChallengeNpc(int type_army, int npc_id)
    {
        // Same guard and fields as the sweep request; ChallengeNpcCallback reads all three back
        // from the request to build the battle.
        if (type_army > 0)
        {
            ASObject request = new ASObject();
            request["dungeon_id"] = mCurDungeonVO.dungeon_id;
            request["npc_id"] = npc_id;
            request["type_army"] = type_army;

            mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 7, request);
        }
        else
        {
            Logger.Log("請求戰鬥資料異常！");
        }
    }

    /// <summary>
    /// 初始化精英副本列表
    /// </summary>
    public void DoInitializeEliteDungeon()
    {
        // Also called after an elite victory and after a normal victory that unlocks an elite
        // dungeon, to refresh the elite data.
        mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 4);
    }

    /// <summary>
    /// 挑战一个Npc节点的战斗
    /// </summary>
    /// <param name="elite_id">Npc节点id</param>
    public void DoChallengeEliteNpc(int elite_id)
    {
        // The id is echoed back to ChallengeEliteNpcCallback, which passes it to the battle.
        if (elite_id > 0)
        {
            ASObject request = new ASObject();
            request["elite_id"] = elite_id;

            mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 8, request);
        }
        else
        {
            Logger.Log("請求精英副本戰鬥資料異常！");
        }
    }

    /// <summary>
    /// 获取副本站的奖励内容
    /// </summary>
    /// <param name="cstar">副本Id</param>
    public void DoGetStarReward(int cstar)
    {
        // cstar must be above 0; the reply handler reads dungeon_id back to refresh that dungeon's
        // red point.
        if (cstar > 0)
        {
            ASObject request = new ASObject();
            request["dungeon_id"] = mCurDungeonVO.dungeon_id;
            request["cstar"] = cstar;

            mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 10, request);
        }
        else
        {
            Logger.Log("請求獲取星星獎勵資料異常！");
        }
    }

    /// <summary>
    /// 初始化活动副本列表
    /// </summary>
    public void DoGetActivityFuben()
    {
        // The reply replaces mActivityDungeonList in GetActivityDungeonCallback.
        mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 11);
    }

    /// <summary>
    /// 挑战一个活动副本Npc节点的战斗
    /// </summary>
    /// <param name="dungeon_id">活动副本Id</param>
    public void DoChallengeActivityNpc(int dungeon_id)
    {
        // The dungeon id is echoed back and stored as mCurDungeonActivityId when the challenge is
        // accepted.
        if (dungeon_id > 0)
        {
            ASObject request = new ASObject();
            request["dungeon_id"] = dungeon_id;

            mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 12, request);
        }
        else
        {
            // The same log text is used as in the elite challenge guard.
            Logger.Log("請求精英副本戰鬥資料異常！");
        }
    }

    /// <summary>
    /// 查询剩余次数
    /// </summary>
    /// <param name="ftype">副本类型1=精英；2=活动</param>
    public void DoPreBuyFuben(int ftype)
    {
        // Only ftype values above 0 are sent; the reply stores ftype in mFubenPreBuyData.type.
        if (ftype > 0)
        {
            ASObject request = new ASObject();
            request["ftype"] = ftype;

            mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 14, request);
        }
        else
        {
            Logger.Log("請求購買副本的額外次數提前量資料異常！");
        }
    }

    /// <summary>
    /// 购买副本次数
    /// </summary>
    /// <param name="ftype">副本类型1=精英；2=活动</param>
    public void DoBuyFuben(int ftype)
    {
        // For an activity purchase, mCurBuyActivityDungeonId must be set before this call, or
        // BuyFubenCallback shows an error.
        if (ftype > 0)
        {
            ASObject request = new ASObject();
            request["ftype"] = ftype;

            mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 15, request);
        }
        else
        {
            Logger.Log("請求購買副本的額外次數提前量資料異常！");
        }
    }

    /// <summary>
    /// 请求清除扫荡券CD
    /// </summary>
    public void DoCleanQuickProc()
    {
        // On success CleanQuickProcCallback clears the countdown locally.
        mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 16);
    }

    /// <summary>
    /// 请求副本扫荡数据CD	17
    /// </summary>
	public void DoDungeonSweepData()
	{
		// GetDungeonSweepDataCallback stores the countdown and clean count without starting the
		// timer.
		mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 17);
	}

	/// <summary>
	/// 请求五星数据	18
	/// </summary>
	public void DoDungeonCollectStar()
	{
		// Sent automatically when the total star count reaches 6, both on list load and after a
		// star is won.
		mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 18);
	}

	/// <summary>
	/// 请求获取集星数据 	19
	/// </summary>
	/// <param name="stars">当前星数据</param>
    /// <param name="isGold">是否为金币领取 0 银币 大于0金币</param>
    public void DoDungeonCollectStarReward(int stars,int isGold)
    {
        // is_gold is echoed back so AllRewardChangeCallback can choose which configured reward to
        // show.
        if (stars > 0)
        {
            ASObject request = new ASObject();
            request["star"] = stars;
            request["is_gold"] = isGold;
            mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 19, request);
        }
        else
        {
            Logger.Log("請求領取集星獎勵資料異常！");
        }
    }
    
    /// <summary>
    /// 请求获取当前购买次数	20
    /// </summary>
    public void DoDungeonGetChallengeProc()
    {
        // The reply is passed to observers as DungeonGoldBuyFightData, not stored.
        mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 20);
    }

    /// <summary>
    /// 页面花钱重置目标节点次数	21
    /// </summary>
    /// <param name="dungeonId">玩家挑战的副本Id</param>
    /// <param name="npcId">玩家挑战的节点Id</param>
    public void DoDungeonBuyChallengeProc(int dungeonId, int npcId)
    {
        // Both ids must be above 0; ResetChallengeProcCallback finds the node again from these
        // echoed ids.
        if (dungeonId > 0 && npcId > 0)
        {
            ASObject request = new ASObject();
            request["dungeon_id"] = dungeonId;
            request["npc_id"] = npcId;
            mSocketManager.PushMessage((int)ModuleName.FUBEN_SYSTEM, 21, request);
        }
        else
        {
            Logger.Log("請求購買當前副本節點次數資料異常！");
        }
    }
    
    #endregion


    /// <summary>
    /// 给副本首页副本地图传递数据
    /// </summary>
    /// <param name="voData">父界面传送过来的当前副本信息</param>
    public void EnterDungeonMap(FubenDungeonListVO voData)
    {
        // Must run before any method that reads mCurDungeonVO, such as DoChallengeNpc,
        // DoQuickBattle, DoGetStarReward or UpdateFightSuccess.
        mCurDungeonVO = voData;
    }

    /// <summary>
    /// 打开宝箱获取奖励
    /// </summary>
    /// <param name="boxReward">副本获取的宝箱数据</param>
    /// <param name="boxId">宝箱id</param>
    public void OpenDungeonBoxReward(string boxReward, int boxId)
    {
        // Expects "type,id,count" groups joined by '|'. For example, "1,100,2|3,5,1" gives two
        // items: (1,100,2) and (3,5,1). A group with fewer than three fields or non-numeric text
        // throws, and mGeneralDungeonBoxReward then stays as it was.
        string[] rewardStr = boxReward.Split('|');
        int len = rewardStr.Length;

        ItemValue[] itemsValue = new ItemValue[len];
        for (int i = 0; i < len; i++)
        {
            string[] rewardStrChild = rewardStr[i].Split(',');
            ItemValue item = new ItemValue();
            item.type = int.Parse(rewardStrChild[0]);
            item.id = int.Parse(rewardStrChild[1]);
            item.count = int.Parse(rewardStrChild[2]);
            itemsValue[i] = item;
        }
        mGeneralDungeonBoxReward = itemsValue;
    }

    /// <summary>
    /// 给副本首页副本地图传递数据
    /// </summary>
    /// <param name="voData">父界面传送过来的当前副本信息</param>
    public void EnterDungeonEliteFight(FubenEliteListVO voData)
    {
        // Stored for the elite views; the elite challenge request itself takes the id as a
        // parameter.
        mCurDungeonEliteVO = voData;
    }

    /// <summary>
    /// 修改本地数据表中的数据!战斗胜利
    /// </summary>
    public void UpdateFightSuccess()
    {
        //初始化副本基础表
        XmlStronghold xmlStronghold = XmlModel.Get<XmlStronghold>(mCurFightNpcId);

		// Only the node matching mCurFightNpcId is updated; the loop breaks after it.
		foreach (DungeonNpcArmyInfoVO curDungeonNPC in mCurDungeonVO.npc_info)
        {
            if (curDungeonNPC.npc_id == mCurFightNpcId)
            {
                //首先判断是否通关
                if (curDungeonNPC.is_beat <= 0)
                {
                    // The first win on a node marks it beaten and, if configured, opens the next
                    // dungeon.
                    curDungeonNPC.is_beat = 1;

                    //开放下一关
                    if (xmlStronghold.next_mission_id > 0)
                    {
						// The dungeon named by next_mission_id is marked open and its first node
						// shown; this needs at least one entry in its npc_info.
						foreach (FubenDungeonListVO curVO in mGeneralDungeonList)
						{
                            if (curVO.dungeon_id == xmlStronghold.next_mission_id)
                            {
                                curVO.is_open = 1;
                                curVO.npc_info[0].show = 1;
                                break;
                            }
						}

                        //新增一个副本数据刷新列表
                        int i = 0;
                        // The dungeon after the newly opened one is added locally as a closed
                        // entry, with zeroed stars and one change slot per star_level value.
                        XmlDungeon xmlDungeonNow = XmlModel.Get<XmlDungeon>(xmlStronghold.next_mission_id);
                        if (xmlDungeonNow.next_dungeon > 0)
                        {
                            XmlDungeon xmlDungeon = XmlModel.Get<XmlDungeon>(xmlDungeonNow.next_dungeon);

                            FubenDungeonListVO curFubenDungeonList = new FubenDungeonListVO();

                            curFubenDungeonList.dungeon_id = xmlDungeon.id;
                            curFubenDungeonList.is_open = 0;
                            curFubenDungeonList.cur_star = 0;
                            curFubenDungeonList.all_stars = xmlDungeon.all_stars;
                            int starlen = xmlDungeon.star_level.Split(',').Length;
                            curFubenDungeonList.change = new int[starlen];
                            for (i = 0; i < curFubenDungeonList.change.Length; i++)
                            {
                                curFubenDungeonList.change[i] = 0;
                            }

                            int npclen = xmlDungeon.cpoint.Length;
                            curFubenDungeonList.npc_info = new DungeonNpcArmyInfoVO[npclen];
                            for (i = 0; i < npclen; i++)
                            {
                                curFubenDungeonList.npc_info[i] = new DungeonNpcArmyInfoVO();
                                curFubenDungeonList.npc_info[i].npc_id = xmlDungeon.cpoint[i];
                            }
							
							//暂时加这个来记录关卡位置
							ListCollection tempList = new ListCollection();
							// Copies the list in reverse, appends the new entry, then reverses
							// again, so the new dungeon ends up first. For example, [C,B,A]
							// becomes [A,B,C,N] and then [N,C,B,A].
							for(i = mGeneralDungeonList.Count; i > 0; i--)
							{
								tempList.Add(mGeneralDungeonList[i - 1]);
							}
							tempList.Add(curFubenDungeonList);
							mGeneralDungeonList = tempList;
                            mGeneralDungeonList.Reverse();
                            //刷新关卡数量防止跳跃
                            mGeneralCount += 1;
                        }
                        NotifyAnObserver("DungeonOpenNextAlert", null);
                        NotifyAnObserver("GeneralDungeonResult", true);
                    }

                    // An elite unlock refreshes the elite list at once if it was loaded before;
                    // otherwise only at user level 15 or above.
                    if (xmlStronghold.next_elite_dungeon_id > 0)
                    {
                        if (mEliteDungeonList.Count > 0)
                        {
                            DoInitializeEliteDungeon();
                        }
                        else
                        {
                            //等級限制，15級開放
                            UserValue user = GlobalModel.GetUser();
                            if (user.level >= 15)
                            {
                                DoInitializeEliteDungeon();
                            }
                        }
                    }
                }

                //更新本地关卡星数
                if (mCurDegree > curDungeonNPC.degree)
                {
                    if (curDungeonNPC.degree < 3)
                    {
                        curDungeonNPC.degree += 1;
                    }

                    //更新本地副本数据
                    mCurDungeonVO.cur_star += 1;
                    mCurDungeonAllStar += 1;
                    XmlDungeon items = XmlModel.Get<XmlDungeon>(mCurDungeonVO.dungeon_id);
                    string[] dungeonStarInfo = items.star_level.Split(',');
                    // Each star threshold in star_level that cur_star has reached marks its box as
                    // claimable (1), unless it is already claimed (2). For example, with "3,6,9"
                    // and cur_star 6, change[0] and change[1] become 1.
                    for (int i = 0; i < dungeonStarInfo.Length; i++)
                    {
                        //如果当前总星数等于某个星级任务所需的星数，则开启奖励提示
                        if (mCurDungeonVO.cur_star >= int.Parse(dungeonStarInfo[i])
                            && mCurDungeonVO.change[i] < 2)
                        {
                            mCurDungeonVO.change[i] = 1;
                        }
                    }

                    //刷新副本首页红点
                    UpdateDungeonRewardPoint(mCurDungeonVO.dungeon_id);
                }

                //战斗胜利后战斗次数没有到上限时累加一次
                if (curDungeonNPC.fight < xmlStronghold.fight_times)
                {
                    curDungeonNPC.fight += 1;
                }

                // Tested with == here, so the collect request is sent only on the win that brings
                // the total to exactly 6; on list load the test is >= 6.
                if (mCurDungeonAllStar == 6)
                {
                    DoDungeonCollectStar();
                }

                break;
            }
        }

        //开启当前难度之后的所有节点
        if (xmlStronghold.next_stronghold > 0)
        {
			foreach (DungeonNpcArmyInfoVO canOpenDungeon in mCurDungeonVO.npc_info)
			{
                if (canOpenDungeon.npc_id == xmlStronghold.next_stronghold && canOpenDungeon.show == 0)
                {
                    canOpenDungeon.show = 1;
                    canOpenDungeon.isPlay = true;
                    Logger.Log("開放下一節點！");
                    break;
                }
			}
        }

        // Two events: the general success event, then a map refresh that carries the dungeon id.
        NotifyAnObserver("GeneralDungeonFightSuccess", null);

        //刷新当前本地副本地图界面
        NotifyAnObserver("GeneralDungeonUpdate", mCurDungeonVO.dungeon_id);
    }

    /// <summary>
    /// 修改本地数据表中的数据!战斗失败
    /// </summary>
    public void UpdateFightFailed()
    {
    }

    /// <summary>
    /// 获取当前所有副本获取的星星数
    /// </summary>
    /// <returns>反馈数据</returns>
    public int GetCurStarCount()
    {
        // Only positive cur_star values are summed, so a negative value cannot lower the total.
        int count = 0;
        foreach (FubenDungeonListVO item in mGeneralDungeonList)
        {
            if (item.cur_star > 0)
            {
                count += item.cur_star;
            }
        }

        return count;
    }

    /// <summary>
    /// 精英副本战斗胜利
    /// </summary>
    public void UpdateEliteFightSuccess()
    {
        // The used count rises only while below the cap; the event is raised whenever the count
        // array exists.
        if (mEliteCount != null)
        {
            if (mEliteCount[0] < mEliteCount[1])
            {
                mEliteCount[0]++;
            }
            NotifyAnObserver("EliteDungeonFightSuccess", null);
        }
    }

    /// <summary>
    /// 精英副本战斗失败
    /// </summary>
    public void UpdateEliteFightFailed()
    {
    }

    /// <summary>
    /// 更新宝箱领取后的相关数据
    /// </summary>
    /// <param name="boxId">宝箱id</param>
    /// <param name="type">更新类型</param>
    public void UpdateBoxRewardData(int boxId, string type)
    {
        //确定宝箱状态
        if (type == "GetBoxReward")
        {
            // "GetBoxReward" marks the box claimed (2) and "CanGetBoxReward" marks it claimable
            // (1). Any other string leaves the value unchanged, but it is still copied below.
            // boxId indexes change directly.
            mCurDungeonVO.change[boxId] = 2;
        }
        else if (type == "CanGetBoxReward")
        {
            mCurDungeonVO.change[boxId] = 1;
        }
        //更新本地数据
        for (int i = 0; i < mGeneralDungeonList.Count; i++)
        {
            //遍历副本数据
            if (((FubenDungeonListVO)mGeneralDungeonList[i]).dungeon_id == mCurDungeonVO.dungeon_id)
            {
                ((FubenDungeonListVO)mGeneralDungeonList[i]).change[boxId] = mCurDungeonVO.change[boxId];
                break;
            }
        }

        NotifyAnObserver("GeneralDungeonGetBoxRewardSuccess", null);
    }

    /// <summary>
    /// 扫荡成功，更新本地数据
    /// </summary>
    /// <param name="npcId">副本节点id</param>
    /// <param name="degree">难度</param>
    public void UpdateMopUpSuccess(int npcId, int degree)
    {
        //初始化副本基础表
        XmlStronghold xmlStronghold = XmlModel.Get<XmlStronghold>(npcId);

        // A sweep adds up to 10 fights to the node, capped at fight_times. For example, with
        // fight_times 30: fight 25 goes to 30 and fight 5 goes to 15. A node already at the cap is
        // left unchanged.
        foreach (DungeonNpcArmyInfoVO curDungeonNPC in mCurDungeonVO.npc_info)
        {
            //扫荡成功
            if (curDungeonNPC.npc_id == npcId)
            {
                //扫荡没有达到上限
                if (curDungeonNPC.fight < xmlStronghold.fight_times)
                {
                    //达到上限，还要继续加
                    if (xmlStronghold.fight_times - curDungeonNPC.fight < 10)
                    {
                        mDungeonSweepNPCTime = 0;
                        curDungeonNPC.fight += xmlStronghold.fight_times - curDungeonNPC.fight;
                    }
                    else//没达到上限，直接加
                    {
						mDungeonSweepNPCTime = 0;
                        curDungeonNPC.fight += 10;
                    }
					// The countdown was just set to 0, so the handler registered here unregisters
					// itself on its first call.
					StarMopUpTimer();
                }
                break;
            }
        }

        //遍历副本数据
        for (int i = 0; i < mGeneralDungeonList.Count; i++)       
        {
            // The list entry's npc_info is pointed at the current dungeon's array, so later
            // changes through either reference affect both.
            if (((FubenDungeonListVO)mGeneralDungeonList[i]).dungeon_id == mCurDungeonVO.dungeon_id )
            {
                ((FubenDungeonListVO)mGeneralDungeonList[i]).npc_info = mCurDungeonVO.npc_info;       
                break;
            }
        }
    }

    /// <summary>
    /// 获取副本数据
    /// </summary>
    /// <param name="id">副本id</param>
    public FubenDungeonListVO GetDungeonData(int id)
    {
        // Linear search by dungeon id; returns null when no entry matches.
        for (int i = 0; i < mGeneralDungeonList.Count; i++)
        {
            FubenDungeonListVO item = mGeneralDungeonList[i] as FubenDungeonListVO;
            if (item.dungeon_id == id)
            {
                return item;
            }
        }
        return null;
    }


    /// <summary>
    /// 判断这个Node是否第一次挑战
    /// </summary>
    /// <param name="nodeId">副本节点id</param>
    /// <param name="degree">节点参数</param>
    public bool IsFirstFightTheNode(int nodeId, int degree)
    {
        // Returns true when the node is unbeaten or its degree is below the requested one. For
        // example, degree 1 and request 2 gives true. It returns false when no dungeon is entered
        // or the node is not in it.
        if (mCurDungeonVO != null)
        {
            //遍历副本数据
            foreach (DungeonNpcArmyInfoVO item in mCurDungeonVO.npc_info)
            {
                if (item.npc_id == nodeId)
                {
                    return item.is_beat == 0 || item.degree < degree;
                }
            }
        }
        return false;
    }

	/// <summary>
	/// 副本扫荡时设置定时器
	/// </summary>
	public void StarMopUpTimer()
	{
		// Registers StarMopUpTimerHandler with UpdateManager using the arguments 1.0f and -1; each
		// call lowers the countdown by one.
		UpdateManager.GetInstance().AddTimerHandler(StarMopUpTimerHandler, 1.0f, -1);
	}
	/// <summary>
	/// Stops and unregisters itself once the countdown is 0 or less, so a zeroed countdown ends the
	/// timer on the next call.
	/// </summary>
	private void StarMopUpTimerHandler()
	{
		if(mDungeonSweepNPCTime > 0)
		{
			mDungeonSweepNPCTime -- ;
		}
		else
		{
			StopMopUpTimer();
		}
	}

	/// <summary>
	/// Removes the handler and zeroes the countdown.
	/// </summary>
	public void StopMopUpTimer()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(StarMopUpTimerHandler);
		mDungeonSweepNPCTime = 0;
	}
    /// <summary>
    /// 将奖励字符串转换为资源数据
    /// </summary>
    /// <param name="strReward">数据源</param>
    /// <returns>转换结果</returns>
    public ResourceValue GetResourceValue(string strReward)
    {
        // Expects "bid,id,num" and sets ctype from the bid. For example, "7,1001,1" gives ctype
        // "hero". Bids not listed, such as 9, 10 or 11, keep the default ctype. Fewer than three
        // fields or non-numeric text throws.
        string[] reward = strReward.Split(',');
        ResourceValue item = new ResourceValue();
        item.bid = Int32.Parse(reward[0]);
        item.id = Int32.Parse(reward[1]);
        item.num = Int32.Parse(reward[2]);

		switch (item.bid)
		{
		case 1:
			item.ctype = "item";
			break;
		case 2:
			item.ctype = "item_freagment";
			break;
		case 3:
			item.ctype = "treasure";
			break;
		case 4:
			item.ctype = "treasure_freagment";
			break;
		case 5:
			item.ctype = "dress";
			break;
		case 6:
			item.ctype = "item_consume";
			break;
		case 7:
			item.ctype = "hero";
			break;
		case 8:
			item.ctype = "hero_fragment";
			break;
		case 12:
			item.ctype = "genuine_energy";
			break;
		}
        return item;
    }

    /// <summary>
    /// 当前副本是否已经完成
    /// </summary>
    /// <param name="normalDungeonNpcData">当前副本的数据</param>
    public bool isNormalDungeonPass(DungeonNpcArmyInfoVO[] normalDungeonNpcData)
    {
        // True only when every node has is_beat exactly 1; any other value counts as not passed.
        // An empty array returns true, since 0 equals 0.
        bool result = true;
        int allNpcNum = normalDungeonNpcData.Length;
        int passNum = 0;

        foreach(DungeonNpcArmyInfoVO item in normalDungeonNpcData)
        {
            if(item.is_beat == 1)
            {
                passNum ++;
            }
        }

        if (allNpcNum == passNum)
        {
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

	//刷新副本首页红点
	public void UpdateDungeonRewardPoint(int dungeonId)
	{
		//更新小红点
		foreach(FubenDungeonListVO item in mGeneralDungeonList)
		{
			// Same rule as on list load: the flag is 1 if any change entry is 1, and 0 otherwise;
			// an empty change array leaves it as it was.
			if(item.dungeon_id == dungeonId)
			{
				foreach(int change in item.change)
				{
					if(change == 1)
					{
						item.isRedPoint = 1;
						break;
					}
					else
					{
						item.isRedPoint = 0;
					}
				}

				// The changed entry is passed to UpdateItem, and the loop stops at the first
				// matching dungeon.
				mGeneralDungeonList.UpdateItem(item);
				break;
			}
		}


	}
}
