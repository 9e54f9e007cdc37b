/*
 * Client side of the diamond battle messages. Each public Do method pushes a message under group
 * 39 with its own code, and the constructor maps each code's response to a callback that checks
 * the action result, converts the payload and notifies one observer key. Fight results arrive
 * under group 100, code 123. is_cross is cached from the info response for use when a fight
 * starts, and valList holds the last merged reward list.
 */
using System.Collections.Generic;

public class DiamondBattleModel : Model, IModel, IDiamondBattleModel
{
    SocketManager mSocket;
    BattleModel mBattleModel;

    /// <summary>
    /// Cached from the info response and used only to tag the battle start request.
    /// </summary>
    int is_cross;

    List<ResourceValue> valList;

    public DiamondBattleModel()
    {
        mSocket = SocketManager.GetInstance();
        mBattleModel = ModelManager.GetModel<BattleModel>();

        mSocket.RegisterCallback(39, 1, GetDiamondBattleInfoCallback);
        mSocket.RegisterCallback(39, 2, SendDiamondCallback);
        mSocket.RegisterCallback(39, 3, CurrentRewardCallback);
        mSocket.RegisterCallback(39, 4, DriverRewardCallback);
        mSocket.RegisterCallback(39, 30, OpenMiningInfoCallback);
        mSocket.RegisterCallback(39, 31, OpenRankCallback);
        mSocket.RegisterCallback(39, 32, MatchBattleCallback);
        mSocket.RegisterCallback(100, 123, FightCallback);
    }

    void FightCallback(ASObject response, ASObject request)
    {
        // Any fight result clears the user's mining ctime, so a later info result does not reopen
        // the battle canvas.
        GlobalModel.GetUser().diamond.ctime = 0;
        int win = (int)response["win"];
        List<ResourceValue> sGet = ObjectHelper.Get<List<ResourceValue>>(response["sget"]);
        List<ResourceValue> sother = ObjectHelper.Get<List<ResourceValue>>(response["sother"]);
        string battle_key = response["battle_key"].ToString();
        // Every win value other than 3 starts a battle. The gained rewards are added to the battle
        // model's reward value, the other rewards are stored beside them, and the battle starts
        // with the battle key and the cached cross flag.
        if (win != 3)
        {
            BattleModel battleModel = ModelManager.GetModel<BattleModel>();
            // RewardValue is created when none exists, so the rewards and the otherRewards
            // assignment below always have one to use.
            if (battleModel.RewardValue == null)
            {
                battleModel.RewardValue = new BattleRewardValue();
                battleModel.RewardValue.rewards = new List<ResourceValue>();
            }
            for (int i = 0; i < sGet.Count; i++)
            {
                 battleModel.RewardValue.AddReward(sGet[i]);
            }
            battleModel.RewardValue.otherRewards = sother;
            // These observers remove themselves on BattleStart or BattleError, so they stay live
            // for one battle start only.
            mBattleModel.AddObserver("BattleStart", OnAttackBoss);
            mBattleModel.AddObserver("BattleError", OnAttackError);
            ASObject battle_obj = new ASObject();
            battle_obj["battle_key"] = battle_key;
            battle_obj["is_cross"] = is_cross;
            mBattleModel.StartDiamondBattle(battle_obj);
        }
        // The fight result is always passed on, with win and the gained rewards, whether or not a
        // battle started.
        ASObject _obj = new ASObject();
        _obj["win"] = win;
        _obj["rewards"] = sGet;
        NotifyAnObserver("fight_reslut", _obj);
    }

    void OnAttackBoss(object data)
    {
        mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
        mBattleModel.RemoveObserver("BattleError", OnAttackError);
    }

    void OnAttackError(object data)
    {
        mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
        mBattleModel.RemoveObserver("BattleError", OnAttackError);
    }

    void GetDiamondBattleInfoCallback(ASObject response, ASObject request)
    {
        // Responses whose request carries an activity key are ignored here.
        if (request.ContainsKey("activity")) return;
        ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(ar))
        {
            DiamondBattleInfoValue dbVal = ObjectHelper.Get<DiamondBattleInfoValue>(response);
            is_cross = dbVal.is_cross;
            // Ranks follow list order starting at 1; the drive canvas matches its slots on this
            // rank.
            for (int i = 0; i < dbVal.driver_list.Count; i++)
            {
                dbVal.driver_list[i].rank = i + 1;
            }
            NotifyAnObserver("get_diamondbattleinfo_result", dbVal);
        }
    }

    public void DoGetDiamondBattleInfoRequest()
    {
        mSocket.PushMessage(39, 1, null);
    }

    void SendDiamondCallback(ASObject response, ASObject request)
    {
        ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(ar))
        {
            DiamondBattleSendVO dbVal = ObjectHelper.Get<DiamondBattleSendVO>(response);
            NotifyAnObserver("send_diamond_result", dbVal);
        }
    }

    public void DoSendDiamondRequest(ASObject obj)
    {
        mSocket.PushMessage(39, 2, obj);
    }

    void CurrentRewardCallback(ASObject response, ASObject request)
    {
        ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(ar))
        {
            List<ResourceValue> rVal = ObjectHelper.Get<List<ResourceValue>>(response["listvo"]);
            // valList is rebuilt for each response, merging entries that share an id and skipping
            // those with num 0 or below. For [{id 5, num 2}, {id 5, num 3}, {id 7, num 0}] it ends
            // with one entry, id 5 with num 5. That entry is the first response object itself,
            // whose num was raised.
            valList = new List<ResourceValue>();
            for (int i = 0; i < rVal.Count; i++)
            {
                ResourceValue mVal = GetID(rVal[i].id);
                if (mVal == null && rVal[i].num > 0)
                {
                    AddRes(rVal[i]);
                }
                else if (rVal[i].num > 0)
                {
                    UpdateRes(rVal[i]);
                }
            }
            NotifyAnObserver("current_reward_result", valList);
        }
    }

    ResourceValue GetID(int id)
    {
        for (int i = 0; i < valList.Count; i++)
        {
            if (valList[i].id == id)
            {
                return valList[i];
            }
        }
        return null;
    }

    void AddRes(ResourceValue value)
    {
        // Adds the object itself, once; null and objects already in the list are skipped.
        if (value != null && valList.IndexOf(value) == -1) 
                valList.Add(value);
    }

    ResourceValue UpdateRes(ResourceValue value)
    {
        ResourceValue m_val = GetID(value.id);
        // Adds to the stored entry in place and returns null when no entry has the id.
        if (m_val != null) m_val.num += value.num;
        return m_val;
    }

    public void DoCurrentRewardRequest()
    {
        mSocket.PushMessage(39, 3, null);
    }

    void DriverRewardCallback(ASObject response, ASObject request)
    {
        ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(ar))
        {
            List<ResourceValue> rVal = ObjectHelper.Get<List<ResourceValue>>(response["listvo"]);
            // The reward popup is shown here, before the controller is told to close the drive
            // panel.
            RewardPopup.Show(rVal);
            NotifyAnObserver("driver_reward_result", null);
        }
    }

    public void DoDriverRewardRequest()
    {
        mSocket.PushMessage(39, 4, null);
    }

    void OpenMiningInfoCallback(ASObject response, ASObject request)
    {
        ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(ar))
        {
            DiamondBattleMsgVO mVal = ObjectHelper.Get<DiamondBattleMsgVO>(response);
            NotifyAnObserver("open_mining_info_result", mVal);
        }
    }

    public void DoOpenMiningInfoRequest(ASObject obj)
    {
        mSocket.PushMessage(39, 30, obj);
    }

    void OpenRankCallback(ASObject response, ASObject request)
    {
        ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(ar))
        {
            DiamondBattleRankInfoValue mVal = ObjectHelper.Get<DiamondBattleRankInfoValue>(response);
            // Rank numbers follow list order from 1; the rank panel shows the player's own place
            // from order_num, not from this list.
            for (int i = 0; i < mVal.rankList.Count; i++)
            {
                mVal.rankList[i].rank = i + 1;
            }
            NotifyAnObserver("open_rank_result", mVal);
        }
    }

    public void DoOpenRankRequest(ASObject obj)
    {
        mSocket.PushMessage(39, 31, obj);
    }

    void MatchBattleCallback(ASObject response, ASObject request)
    {
        // Unlike the other callbacks, the ActionResult is read from the whole response rather than
        // from its actionResult field.
        ActionResult ar = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(ar))
        {
            NotifyAnObserver("match_battle_result", null);
        }
    }

    public void DoMatchBattleRequest(ASObject obj)
    {
        mSocket.PushMessage(39, 32, obj);
    }
}
