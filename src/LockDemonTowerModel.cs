/*
 * Holds the client-side state of the trial tower, which is current floor, best floor, reset and
 * challenge counts, sweep status and rank list, and keeps it in step with the server. The
 * constructor registers socket callbacks for every tower reply and for push 103, and builds a
 * floor-to-reward table from the XmlTower configuration. The Do methods only send requests. The
 * matching callbacks write the replies into mLockDemonTowerData, mTowerPreBuyData or the rank
 * fields and notify observers with string keys such as GetTowerList. Some replies start follow-up
 * requests: a tower list with no resets left asks for the purchase data, and a bought reset
 * immediately requests the reset itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LockDemonTowerModel : Model
{
    public static bool isShowingLimitShopGoods = false;
    private SocketManager mSocketManager;
    public LockDemonTowerData mLockDemonTowerData;
    private Dictionary<int, TowerSpecialRewardData> mSpecialRewards;
    public VipPreBuyData mTowerPreBuyData;
    /// <summary>
    /// Compared against the floor sent with a stop-sweep request, and set back to 0 when that floor
    /// is higher.
    /// </summary>
    public int curMopUp = 0;
    public TowerOrderVO mSelfRankInfo;
    public ListCollection mTowerRankListInfo;
    /// <summary>
    /// Copied into left_time when a sweep starts, before any server push reports the real remaining
    /// time.
    /// </summary>
    private const int wipeTime = 30;

    public LockDemonTowerModel()
    {
        mSocketManager = SocketManager.GetInstance();

        //挑戰試練塔介面資料返回
        mSocketManager.RegisterCallback((int)SocketDataDefine.HandlerType.TOWER, (int)SocketDataDefine.TowerCallType.GETTOWERLIST,
            GetTowerListCallback, true);

        //玩家重置當前層數返回
        mSocketManager.RegisterCallback((int)SocketDataDefine.HandlerType.TOWER, (int)SocketDataDefine.TowerCallType.RESETTOWER,
            ResetTowerCallback, true);

        //掃蕩試練塔的回調
        mSocketManager.RegisterCallback((int)SocketDataDefine.HandlerType.TOWER, (int)SocketDataDefine.TowerCallType.WIPEOUTTOWER,
            WipeOutTowerCallback, true);

        //試練塔的排行榜
        mSocketManager.RegisterCallback((int)SocketDataDefine.HandlerType.TOWER, (int)SocketDataDefine.TowerCallType.TOWERRANKLIST,
            RankListCallback, true);

        //購買挑戰次數回調
        mSocketManager.RegisterCallback((int)SocketDataDefine.HandlerType.TOWER, (int)SocketDataDefine.TowerCallType.BUYCHALLENGETOWER,
            BuyChallengeCallback, true);

        //停止掃蕩
        mSocketManager.RegisterCallback((int)SocketDataDefine.HandlerType.TOWER, (int)SocketDataDefine.TowerCallType.STOPWIPETOWER, StopWipeCallback, true);

        //購買挑戰次數界面
        mSocketManager.RegisterCallback((int)SocketDataDefine.HandlerType.TOWER, (int)SocketDataDefine.TowerCallType.PREBUYTOWER,
            PreBuyTowerCallback, true);

        //金錢購買玩家重置當前層數返回
        mSocketManager.RegisterCallback((int)SocketDataDefine.HandlerType.TOWER, (int)SocketDataDefine.TowerCallType.BUYTOWERRESET, BuyTowerResetCallback, true);

        //掃蕩試練塔推送的回調
        mSocketManager.RegisterCallback((int)SocketDataDefine.HandlerType.PUSH, 103, WipeOutTowerPushCallback, true);

        mLockDemonTowerData = new LockDemonTowerData();

        // Only floors whose special field is positive get an entry. A repeated tower_floor makes
        // Dictionary.Add throw.
        mSpecialRewards = new Dictionary<int, TowerSpecialRewardData>();
        List<XmlTower> list = XmlModel.GetAll<XmlTower>();
        foreach (XmlTower model in list)
        {
            if (model.special > 0)
            {
                TowerSpecialRewardData data = new TowerSpecialRewardData();
                data.floor = model.tower_floor;
                data.itemValues = GetSpecialRewardItemValue(model.special_rewards);
                mSpecialRewards.Add(model.tower_floor, data);
            }
        }

        mTowerPreBuyData = new VipPreBuyData();
        mTowerRankListInfo = new ListCollection();
    }

    /// <summary>
    /// 回調函數--試練塔介面資料轉換
    /// </summary>
    /// <param name="response">ASObject</param>
    private void GetTowerListCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (result.result == 1)
        {
            Logger.Log("當前試練塔的介面資料轉換完畢！");

            // Each unboxing cast throws InvalidCastException unless the reply holds a boxed int
            // under that key.
            mLockDemonTowerData.cur = (int)response["cur"];
            mLockDemonTowerData.max = (int)response["max"];
            mLockDemonTowerData.reset_num = (int)response["reset_num"];
            mLockDemonTowerData.num = (int)response["num"];
            mLockDemonTowerData.gold = (int)response["gold"];
            mLockDemonTowerData.status = (int)response["status"];
            mLockDemonTowerData.left_time = (int)response["left_time"];


            NotifyAnObserver("GetTowerList", null);

            // When no free resets remain, the purchase data is fetched right away. Its reply fires
            // GetTowerPreBuy, so the buy dialog can open already filled.
            if (mLockDemonTowerData.reset_num <= 0)
            {
                DoPreBuyTower();
            }
        }
        else
        {
            Logger.Log("當前試練塔的介面資料返回異常！");
        }
    }

    /// <summary>
    /// 回調函數--重置當前層數
    /// </summary>
    /// <param name="response">ASObject</param>
    private void ResetTowerCallback(ASObject response, ASObject request)
    {
        // The reply itself is read as the ActionResult here, not its actionResult entry.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);

        if (result.result == 1)
        {
            Logger.Log("重置玩家的試練塔層數資料轉換完畢！");
            // A successful reset puts the player back on floor 1 and sets the challenge count to
            // 2. reset_num is decremented but never below zero.
            mLockDemonTowerData.cur = 1;
            if (mLockDemonTowerData.reset_num > 0)
            {
                mLockDemonTowerData.reset_num--;
            }
            mLockDemonTowerData.num = 2;
            NotifyAnObserver("ResetTowerSuccess", null);
        }
        else
        {
            Alert.Show(result.msg, string.Empty, 1u);
        }
    }

    /// <summary>
    /// 回調函數--挑戰試練塔
    /// </summary>
    /// <param name="response">ASObject</param>
    private void ChallengeTowerCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (result.result == 1)
        {
            Logger.Log("挑戰試練塔資料轉換完畢！");
        }
        else
        {
            Logger.Log("挑戰試練塔資料返回異常！");
        }
    }

    /// <summary>
    /// 回調函數--掃蕩試練塔
    /// </summary>
    /// <param name="response">ASObject</param>
    private void WipeOutTowerCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (result.result == 1)
        { 
            // Status 1 and the default countdown are set locally and announced at once. Later push
            // 103 messages overwrite them with server values.
            mLockDemonTowerData.status = 1;
            mLockDemonTowerData.left_time = wipeTime;
            NotifyAnObserver("GetTowerList", null);
            Logger.Log("掃蕩試練塔資料轉換完畢！");
        }
		else
        {
            Alert.Show(result.msg, string.Empty, 1u);
        }
    }

    /// <summary>
    /// 回調函數--試練塔排行榜結果
    /// </summary>
    /// <param name="response">ASObject</param>
    private void RankListCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (result.result == 1)
        {
            mSelfRankInfo = ObjectHelper.Get<TowerOrderVO>(response["selfinfo"]);
            object[] orderlist = (object[])response["orderlist"];
            // A fresh collection replaces mTowerRankListInfo rather than being filled in place.
            // Every entry is tagged with type 2, the same value passed with the notification.
            ListCollection listCollection = new ListCollection();
            foreach (ASObject rankInfo in orderlist)
            {
                TowerOrderVO orderVo = ObjectHelper.Get<TowerOrderVO>(rankInfo);
                orderVo.type = 2;
                listCollection.Add(orderVo);
            }

            mTowerRankListInfo = listCollection;
            NotifyAnObserver("TowerRankListResult", 2);
        }
		else
        {
            Alert.Show(result.msg, string.Empty, 1u);
        }
    }

    /// <summary>
    /// 回調函數--玩家花費金幣購買挑戰次數
    /// </summary>
    /// <param name="response">ASObject</param>
    private void BuyChallengeCallback(ASObject response, ASObject request)
    {
        // Nothing is done when the check fails. A count already above zero is left unchanged and
        // an alert is shown instead. For example, num 0 becomes 1. Observers are notified in
        // either case.
        if (ActionResult.Check(response, true))
        {
            if (mLockDemonTowerData.num <= 0)
            {
                mLockDemonTowerData.num = mLockDemonTowerData.num + 1;
            }
            else
            {
                Alert.Show("購買挑戰次數異常！", string.Empty, 1u);
            }
            NotifyAnObserver("GetTowerList", null); 
            Logger.Log("購買挑戰次數資料轉換完畢！");
        }
    }

    /// <summary>
    /// 回調函數--停止掃蕩
    /// </summary>
    /// <param name="response">ASObject</param>
    private void StopWipeCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (result.result == 1)
        {
            // The floor comes from the request this reply answers, the cur parameter
            // DoStopWipeTower sent. For example, with curMopUp 0 and a request for floor 5,
            // curMopUp becomes 0 and the reward-centre message appears.
            int reqCur = (int)request["cur"];
            mLockDemonTowerData.status = 0;
            mLockDemonTowerData.left_time = 0;
            NotifyAnObserver("GetTowerList", null);
            if(reqCur > curMopUp)
            {
                curMopUp = 0;
                LabelAlert.Show("獎勵將發放至獎勵中心，請前往領取！");
            }
            Logger.Log("停止掃蕩資料轉換完畢！");
        }
        else
        {
            Logger.Log("停止掃蕩資料返回異常！");
        }
    }

    /// <summary>
    /// 回調函數--取得試練塔視窗VIP水平
    /// </summary>
    /// <param name="response">ASObject</param>
    private void PreBuyTowerCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (result.result == 1)
        {
            // Both branches fill the record in the same way and notify GetTowerPreBuy. A failed
            // result only changes what is logged. The reply must still carry all four fields, or
            // the casts throw. Type 5 selects the reset wording in GoldBuyWin.
            mTowerPreBuyData.type = 5;
            mTowerPreBuyData.gold = (int)response["gold"];
            mTowerPreBuyData.has_buy = (int)response["has_buy"];
            mTowerPreBuyData.vip_lv = (int)response["vip_lv"];
            mTowerPreBuyData.max_buy = (int)response["max_buy"];

            NotifyAnObserver("GetTowerPreBuy", null);
            Logger.Log("試練塔VIP資料轉換完畢！");
        }
        else
        {
            mTowerPreBuyData.type = 5;
            mTowerPreBuyData.gold = (int)response["gold"];
            mTowerPreBuyData.has_buy = (int)response["has_buy"];
            mTowerPreBuyData.vip_lv = (int)response["vip_lv"];
            mTowerPreBuyData.max_buy = (int)response["max_buy"];

            NotifyAnObserver("GetTowerPreBuy", null);
            Logger.Log(result.msg);
        }
    }

    /// <summary>
    /// 回調函數--金錢重置試練塔當前層數
    /// </summary>
    /// <param name="response">ASObject</param>
    private void BuyTowerResetCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response, true))
        {
            // With no resets left, the bought reset is credited and then spent at once through
            // DoResetTower. For example, reset_num goes from 0 to 1, and back to 0 with cur 1 when
            // ResetTowerCallback runs. GetTowerList is notified before that reply arrives.
            if (mLockDemonTowerData.reset_num <= 0)
            {
                mLockDemonTowerData.reset_num++;
                DoResetTower();
            }
            else
            {
                Alert.Show("LockDemonTowerModel code:199 出錯啦！", string.Empty, 1u);
            }

            NotifyAnObserver("GetTowerList", null);  
            LabelAlert.Show("購買成功！");
            Logger.Log("金判重置試練塔資料轉換完畢！");
        }
    }

    /// <summary>
    /// 回調函數--掃蕩試練塔推送（103）
    /// </summary>
    /// <param name="response">ASObject</param>
    private void WipeOutTowerPushCallback(ASObject response, ASObject request)
    {
        // Server push for a running sweep. When status drops to 0 or below, cur is moved one floor
        // past the reported value. The completion toast is skipped while BattleModel reports a
        // battle in progress.
        mLockDemonTowerData.cur = (int)response["cur"];
        mLockDemonTowerData.left_time = (int)response["etime"];
        mLockDemonTowerData.status = (int)response["status"];
        if (mLockDemonTowerData.status <= 0)
        {
            mLockDemonTowerData.cur++;
			
            BattleModel battleModel = ModelManager.GetModel<BattleModel>();
            if(!battleModel.IsBattle)
            {
                LabelAlert.Show("試練塔掃蕩完成");
            }
        }
		
        NotifyAnObserver("WipeOutTowerSuccess", null);
    }

    /// <summary>
    /// 請求試練塔界面資料（1）
    /// </summary>
    public void DoGetTowerList()
    {
        mSocketManager.PushMessage((int)SocketDataDefine.HandlerType.TOWER,
            (int)SocketDataDefine.TowerCallType.GETTOWERLIST, null);
    }

    /// <summary>
    /// 請求重置試練塔到第一層（2）
    /// </summary>
    public void DoResetTower()
    {
        mSocketManager.PushMessage((int)SocketDataDefine.HandlerType.TOWER,
            (int)SocketDataDefine.TowerCallType.RESETTOWER, null);
    }

    /// <summary>
    /// 請求掃蕩試練塔（4）
    /// </summary>
    /// <param name="curFloor">掃蕩至的層數</param>
    public void DoWipeOutTower(int curFloor)
    {
        // A floor of 0 or below sends nothing and gives no feedback. The same guard applies to the
        // buy-challenge and stop-sweep requests.
        if (curFloor > 0)
        {
            ASObject param = new ASObject();
            param["cur"] = curFloor; //int

            mSocketManager.PushMessage((int)SocketDataDefine.HandlerType.TOWER,
                (int)SocketDataDefine.TowerCallType.WIPEOUTTOWER, param);
        }
    }

    /// <summary>
    /// 請求試練塔排行榜（5）
    /// </summary>
    public void DoRankList()
    {
        mSocketManager.PushMessage((int)SocketDataDefine.HandlerType.TOWER,
            (int)SocketDataDefine.TowerCallType.TOWERRANKLIST, null);
    }

    /// <summary>
    /// 請求花費金幣購買挑戰次數（6）
    /// </summary>
    /// <param name="curFloor">當前層數</param>
    public void DoBuyChallengeTower(int curFloor)
    {
        if (curFloor > 0)
        {
            ASObject param = new ASObject();
            param["cur"] = curFloor; //int

            mSocketManager.PushMessage((int)SocketDataDefine.HandlerType.TOWER,
                (int)SocketDataDefine.TowerCallType.BUYCHALLENGETOWER, param);
        }
    }

    /// <summary>
    /// 請求停止掃蕩（7）
    /// </summary>
    /// <param name="curFloor">當前層數</param>
    public void DoStopWipeTower(int curFloor)
    {
        if (curFloor > 0)
        {
            ASObject param = new ASObject();
            param["cur"] = curFloor; //int

            mSocketManager.PushMessage((int)SocketDataDefine.HandlerType.TOWER,
                (int)SocketDataDefine.TowerCallType.STOPWIPETOWER, param);
        }
    }

    /// <summary>
    /// 請求取得試練塔視窗VIP水平（8）
    /// </summary>
    public void DoPreBuyTower()
    {
        mSocketManager.PushMessage((int)SocketDataDefine.HandlerType.TOWER,
            (int)SocketDataDefine.TowerCallType.PREBUYTOWER, null);
    }

    /// <summary>
    /// 請求金錢重置試練塔當前層數（9）
    /// </summary>
    public void DoBuyTowerReset()
    {
        mSocketManager.PushMessage((int)SocketDataDefine.HandlerType.TOWER,
            (int)SocketDataDefine.TowerCallType.BUYTOWERRESET, null);
    }

    /// <summary>
    /// 我方挑戰試練塔結果
    /// </summary>
    /// <param name="type">1 成功，-1：再次挑戰</param>
    public void ChallengeTowerSuccess(int type)
    {
        // Both branches advance cur by one. Only a non-positive type also raises max to the floor
        // just cleared. For example, with cur 5 and max 3, cur becomes 6 and max becomes 5.
        if (type > 0)
        {
            //挑戰試練成功後的處理機制
            mLockDemonTowerData.cur++;
        }
        else
        {
            mLockDemonTowerData.cur++;
            if (mLockDemonTowerData.cur > mLockDemonTowerData.max)
            {
                mLockDemonTowerData.max = mLockDemonTowerData.cur - 1;
            }
        }
        NotifyAnObserver("FightTowerSuccess", null);
    }

    /// <summary>
    /// 我方挑戰試練塔結果
    /// </summary>
    public void ChallengeTowerFailed()
    {
        // The challenge count never goes below zero. Observers are refreshed even when it was
        // already zero.
        if (mLockDemonTowerData.num > 0)
        {
            mLockDemonTowerData.num--;
        }
        NotifyAnObserver("GetTowerList", null);
    }

    /// <summary>
    /// 試練塔特獎
    /// </summary>
    public ItemValue[] GetSpecialRewardItemValue(string rewardStr)
    {
        // Expects entries separated by '|', each holding type, id and count separated by commas.
        // For example, "1,100,5|2,7,1" gives two items. An empty string, an entry with fewer than
        // three fields, or a non-numeric field throws from the indexer or int.Parse.
        string[] itemValueStr = rewardStr.Split(new char[] { '|' });
        int len = itemValueStr.Length;
        ItemValue[] result = new ItemValue[len];
        for (int i = 0; i < len; i++)
        {
            string[] value = itemValueStr[i].Split(new char[] { ',' });
            ItemValue itemValue = new ItemValue();
            itemValue.type = int.Parse(value[0]);
            itemValue.id = int.Parse(value[1]);
            itemValue.count = int.Parse(value[2]);
            result[i] = itemValue;
        }
        
        return result;
    }

    /// <summary>
    /// 通過層數獲得當前層數的獎勵
    /// </summary>
    /// <param name="floor">層數</param>
    public ItemValue[] GetCurFloorSpecialRewardByFloor(int floor)
    {
        // Floors above zero that have no special reward throw KeyNotFoundException from the
        // dictionary indexer.
        if (floor <= 0)
        {
            Alert.Show("資料出錯", string.Empty, 1u);
            return null;
        }
        return mSpecialRewards[floor].itemValues;
    }

    /// <summary>
    /// 試練塔特獎
    /// </summary>
    public ListCollection GetAllSpecialReward()
    {
        // Builds a new collection on each call, in the dictionary's enumeration order.
        ListCollection specialRewar = new ListCollection();
        foreach (KeyValuePair<int, TowerSpecialRewardData> kv in mSpecialRewards)
        {
            specialRewar.Add(kv.Value);
        }

        return specialRewar;
    }

    /// <summary>
    /// 判斷玩家是否第一次挑戰本層
    /// </summary>
    /// <param name="floor">第幾層</param>
    public bool IsFirstFightTheFloor(int floor)
    {
        // A floor above the best recorded floor counts as new. For example, with max 10, floor 11
        // returns true and floor 10 returns false.
        if (null != mLockDemonTowerData)
            return floor > mLockDemonTowerData.max;
        else
            return false;
    }
}
