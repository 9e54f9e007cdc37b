/*
 * Wraps the dragon boss socket commands. Each Do...Request pushes a message, and the matching
 * callback registered in the constructor parses the reply and posts a notification keyed by
 * NewDragonBossBattlEventType. State carries across calls: mnum and bnum from the last dragon
 * data, mBossData as the boss list, and dragon_id as the boss being viewed, where 0 means none.
 * Loading dragon data chains straight into a boss info request when any boss is alive, so
 * observers then see only the boss info result.
 */
using System.Collections.Generic;

public class NewDragonBossBattleModel : Model, IModel, INewDragonBossBattleModel
{
    private SocketManager mSocketManager;
    private BattleModel mBattleModel;
    /// <summary>
    /// Set by every boss info and fight request and reset when dragon data loads; after a purchase
    /// it decides between reloading everything (0) and refreshing one boss.
    /// </summary>
    private int dragon_id;
    private int mnum;
    /// <summary>
    /// Copied from the last dragon data and stamped onto every boss info VO; bnum is also raised
    /// locally after each successful purchase.
    /// </summary>
    private int bnum;
    /// <summary>
    /// Assigned only when a dragon data reply contains an alive boss, and handed by reference to
    /// each later boss info VO.
    /// </summary>
    private List<NewDragonBossData> mBossData;

    public NewDragonBossBattleModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mBattleModel = ModelManager.GetModel<BattleModel>();

        mSocketManager.RegisterCallback((byte)InstanceModuleID.MODULE_NAME, (byte)MServerCommandType.GET_FAMILY_BOSSINFO, GetFamilyBossInfoCallback);
        mSocketManager.RegisterCallback((byte)InstanceModuleID.MODULE_NAME, (byte)MServerCommandType.BEGIN_FAMILY_DRAGONFIGHT, BeginFamilyDragonFightCallback);
        mSocketManager.RegisterCallback((byte)InstanceModuleID.MODULE_NAME, (byte)MServerCommandType.GET_DRAGON_TOPTEN, GetDragonTopTenCallback);
        mSocketManager.RegisterCallback((byte)InstanceModuleID.MODULE_NAME, (byte)MServerCommandType.GET_DRAGONDATA, GetDragonDataCallback);
        mSocketManager.RegisterCallback((byte)InstanceModuleID.MODULE_NAME, (byte)MServerCommandType.BUY_DRAGONPROC, BuyDragonProcCallback);
        dragon_id = 0;
    }

    private void GetFamilyBossInfoCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(action, true))
        {
            DragonBossBattleVO vo = ObjectHelper.Get<DragonBossBattleVO>(response["bossInfo"]);
            // cnum comes from the reply's bproc, while mnum, bnum and the boss list come from the
            // model's stored state rather than this reply.
            vo.cnum = vo.bproc;
            vo.mnum = mnum;
            vo.bnum = bnum;
            vo.listBoss = mBossData;
            NotifyAnObserver(NewDragonBossBattlEventType.GET_FAMILY_BOSSINFO_RESULT, vo);
        }
    }

    public void DoGetFamilyBossInfoRequest(ASObject obj)
    {
        // The id is kept so that later fight and purchase results can reload the same boss; obj
        // must hold an int under "dragon_id".
        dragon_id = (int)obj["dragon_id"];
        mSocketManager.PushMessage((byte)InstanceModuleID.MODULE_NAME, (byte)MServerCommandType.GET_FAMILY_BOSSINFO, obj);
    }

    private void BeginFamilyDragonFightCallback(ASObject response, ASObject request)
    {
        // This reply carries its result inside the battle value, and only a result of 1 produces a
        // notification.
        BattleFightValue mBattle = response["data"] as BattleFightValue;
        if (mBattle.actionResult.result == 1)
        {
            ASObject obj = new ASObject();
            obj["dragon_id"] = dragon_id;
            NotifyAnObserver(NewDragonBossBattlEventType.BEGIN_FAMILY_DRAGONFIGHT_RESULT, obj);
        }
    }

    public void DoBeginFamilyDragonFightRequest(ASObject obj)
    {
        // These are one-shot subscriptions: whichever of OnAttackBoss or OnAttackError fires first
        // removes both, so repeated attacks do not stack handlers.
        mBattleModel.AddObserver("BattleStart", new NotificationObserver(OnAttackBoss));
        mBattleModel.AddObserver("BattleError", new NotificationObserver(OnAttackError));
        dragon_id = (int)obj["dragon_id"];
        mBattleModel.StartDragonBattle(obj);
    }

    private void OnAttackBoss(object data)
    {
        mBattleModel.RemoveObserver("BattleStart", new NotificationObserver(OnAttackBoss));
        mBattleModel.RemoveObserver("BattleError", new NotificationObserver(OnAttackError));
    }

    private void OnAttackError(object data)
    {
        mBattleModel.RemoveObserver("BattleStart", new NotificationObserver(OnAttackBoss));
        mBattleModel.RemoveObserver("BattleError", new NotificationObserver(OnAttackError));
    }

    private void GetDragonTopTenCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], true))
        {
            List<BossBattleTopListVO> vo = ObjectHelper.Get<List<BossBattleTopListVO>>(response["listvo"]);
            for (int i = 0; i < vo.Count; i++)
            {
                // Ranks follow reply order, so the first entry gets rank 1 and the fifth gets rank
                // 5.
                vo[i].rank = i + 1;
            }
            NotifyAnObserver(NewDragonBossBattlEventType.GET_DRAGON_TOPTEN_RESULE, vo);
        }
    }

    public void DoGetDragonTopTenRequest(ASObject obj)
    {
        mSocketManager.PushMessage((byte)InstanceModuleID.MODULE_NAME, (byte)MServerCommandType.GET_DRAGON_TOPTEN, obj);
    }

    private void GetDragonDataCallback(ASObject response, ASObject request)
    {
        ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(action, true))
        {
            // The whole reply is parsed as NewDragonBossInfoData, not just one field.
            NewDragonBossInfoData vo = ObjectHelper.Get<NewDragonBossInfoData>(response);
            mnum = vo.mnum;
            bnum = vo.bnum;
            // The scan picks the first alive boss. For example, with alive flags 0, 1, 1 the
            // second entry is marked selected, its boss info is requested, and the method returns
            // without posting GET_DRAGONDATA_RESULT.
            dragon_id = 0;
            for (int i = 0; i < vo.listvo.Count; i++)
            {
                if (vo.listvo[i].alive == 1)
                {
                    vo.listvo[i].select = 1;
                    mBossData = vo.listvo;
                    ASObject obj = new ASObject();
                    obj["dragon_id"] = vo.listvo[i].draid;
                    dragon_id = vo.listvo[i].draid;
                    DoGetFamilyBossInfoRequest(obj);
                    return;
                }
            }
            // Reached only when no boss is alive; dragon_id stays 0 and mBossData keeps whatever
            // it held before.
            NotifyAnObserver(NewDragonBossBattlEventType.GET_DRAGONDATA_RESULT, vo);
        }
    }
    public void DoGetDragonDataRequest()
    {
        mSocketManager.PushMessage((byte)InstanceModuleID.MODULE_NAME, (byte)MServerCommandType.GET_DRAGONDATA);
    }

    private void BuyDragonProcCallback(ASObject response, ASObject request)
    {
        // Unlike the other callbacks, the whole reply is read as the ActionResult.
        ActionResult action = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(action, true))
        {
            LabelAlert.Show("購買成功");
            bnum++;
            // With no boss being viewed, everything is reloaded from dragon data; otherwise the
            // controller is told which boss to refresh.
            if (dragon_id == 0)
            {
                DoGetDragonDataRequest();
            }
            else 
            {
                ASObject obj = new ASObject();
                obj["dragon_id"] = dragon_id;
                NotifyAnObserver(NewDragonBossBattlEventType.BUY_DRAGONPROC_RESULT, obj);
            }
        }
    }

    public void DoBuyDragonProcRequest()
    {
        mSocketManager.PushMessage((byte)InstanceModuleID.MODULE_NAME, (byte)MServerCommandType.BUY_DRAGONPROC);
    }
}
