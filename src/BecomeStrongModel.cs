/*
 * Handles daily tasks, daily activity chests, achievements and a list of entries for the strong
 * screen. Each public Do method pushes a request on message group 32 with a sub-id from 1 to 6,
 * and the constructor registers the matching private callback for each sub-id. The callbacks parse
 * the reply and raise a named observer notification. Task and chest replies are packed into one
 * EverydayTaskValue, and achievements are kept in a field read through GetAchievemenList. The
 * strong list merges entries judged locally by JudgeAddStrong, with help from JinJie and
 * XiLianMax, with ids sent by the server. Three nested comparers order these lists.
 */
using System;
using System.Collections.Generic;
using System.Collections;

public class BecomeStrongModel : Model
{
    /// <summary>
    /// Shared socket instance from SocketManager.GetInstance; every request and callback
    /// registration in this class goes through it.
    /// </summary>
    private SocketManager mSocketManager;

    /// <summary>
    /// Chest id of the most recent DoGetScoreAward call. GetScoreAwardCallback reports this value
    /// rather than anything read from the reply, so it is whatever id was sent last when the reply
    /// arrives.
    /// </summary>
    private int mScore_id;

    /// <summary>
    /// Achievement entries from the last successful GetAchievementInfoCallback, sorted by
    /// MyAchievementReverserClass; null until the first such reply.
    /// </summary>
    private ListCollection list_achievemen;

    /// <summary>
    /// Set true by UpdateFlag("achievement"); nothing in this class sets it back to false.
    /// </summary>
    public bool isHasCompletedAchievement;

    /// <summary>
    /// Recomputed by each successful task-info reply, true when any task or chest there has finish
    /// == 1, and also forced true by UpdateFlag("everyday").
    /// </summary>
    public bool isHasCompletedDayTask;

    public BecomeStrongModel()
        : base()
    {
        mSocketManager = SocketManager.GetInstance();

        // Sub-ids 1 to 6 pair each callback with the Do method that pushes the same group and
        // sub-id, so renumbering one side means renumbering the other.
        mSocketManager.RegisterCallback(32, 1, GetTaskInfoCallback, true);
        mSocketManager.RegisterCallback(32, 2, GetTaskAwardCallback, true);
        mSocketManager.RegisterCallback(32, 3, GetScoreAwardCallback, true);
        mSocketManager.RegisterCallback(32, 4, GetStrongCallback, true);
        mSocketManager.RegisterCallback(32, 5, GetAchievementInfoCallback, true);
        mSocketManager.RegisterCallback(32, 6, GetAchievementAwardCallback, true);
    }

    #region 每日任务

    /// <summary>
    /// Handles the reply to DoGetTaskInfo (32,1); when the check fails, nothing is notified and the
    /// flag is left as it was.
    /// </summary>
    private void GetTaskInfoCallback(ASObject response, ASObject request)
    {
        if (ActionResult.Check(response["actionResult"], false))
        {
            EverydayTaskValue everydayTaskValue = new EverydayTaskValue();

            object[] tempList = (object[])response["list_task"];
            everydayTaskValue.list_task = new ListCollection();
            // The flag is cleared before both loops so it reflects only this reply; a task or a
            // chest with finish 1 sets it.
            isHasCompletedDayTask = false;
            for (int i = 0; i < tempList.Length; i++)
            {
                List_taskValue o = ObjectHelper.Get<List_taskValue>(tempList[i]);
                everydayTaskValue.list_task.Add(o);
                if (o.finish == 1)
                {
                    isHasCompletedDayTask = true;
                }
            }
            // Tasks are ordered by MyReverserClass; the chest list below keeps the order the
            // server sent.
            everydayTaskValue.list_task.Sort(new MyReverserClass());

            tempList = (object[])response["list_score"];
            everydayTaskValue.list_score = new ListCollection();
            for (int i = 0; i < tempList.Length; i++)
            {
                List_scoreValue o = ObjectHelper.Get<List_scoreValue>(tempList[i]);
                everydayTaskValue.list_score.Add(o);
                if (o.finish == 1)
                {
                    isHasCompletedDayTask = true;
                }
            }

            // The direct cast requires the reply's score to be boxed as an int.
            everydayTaskValue.score = (int)response["score"];

            // Observers receive the task list, chest list and score together in one value.
            NotifyAnObserver("Get_everyday_task_succ", everydayTaskValue);
        }
    }

    public void DoGetTaskInfo()
    {
        ASObject aso = new ASObject();

        mSocketManager.PushMessage(32, 1, aso);
    }

    private void GetTaskAwardCallback(ASObject response, ASObject request)
    {
        // The whole response is read as the ActionResult here, unlike the task-info and
        // achievement-info callbacks, which read the nested actionResult entry.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(result, false, true))
        {
            NotifyAnObserver("Active_general_award_succ", null);
        }
        else if (result.status == 0)
        {
            // When the check fails and status is 0, the server's message is shown; other failure
            // statuses show nothing from this method.
            LabelAlert.Show(result.msg, null);
        }
    }

    /// <summary>
    /// Asks the server (32,2) for the reward of one daily task; the id travels as task_id.
    /// </summary>
    public void DoGetTaskAward(int tid)
    {
        ASObject aso = new ASObject();

        aso["task_id"] = tid;

        mSocketManager.PushMessage(32, 2, aso);
    }
    #endregion

    #region 每日宝箱
    private void GetScoreAwardCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(result, false, true))
        {
            // A successful claim immediately re-requests task info, so GetTaskInfoCallback
            // refreshes the chest and task states.
            DoGetTaskInfo();
            // Passes the id stored by DoGetScoreAward, because this callback reads no id from the
            // reply.
            NotifyAnObserver("Active_receive_award_succ", mScore_id);
        }
        else if (result.status == 0)
        {
            LabelAlert.Show(result.msg, null);
        }
    }

    public void DoGetScoreAward(int sid)
    {
        ASObject aso = new ASObject();

        aso["score_id"] = sid;

        // Stored before sending so the callback can report which chest was claimed; a second call
        // before the reply replaces it.
        mScore_id = sid;

        mSocketManager.PushMessage(32, 3, aso);
    }
    #endregion

    #region 变强美人
    /// <summary>
    /// Builds the strong list from two sources: local checks for ids 1 to 24, and the id list in
    /// the server reply.
    /// </summary>
    private void GetStrongCallback(ASObject response, ASObject request)
    {
        ListCollection list_task = new ListCollection();
        // Each id from 1 to 24 goes through JudgeAddStrong, which returns null when that id's
        // condition is not met or the id has no local check.
        for (int i = 1; i <= 24; i++)
        {
            List_StrongValue value = JudgeAddStrong(i);
            if (value != null)
            {
                list_task.Add(value);
            }
        }
        // On a failed check the locally judged entries are still notified, unsorted. Server ids
        // are appended and the whole list is sorted only on success.
        if (ActionResult.Check(response["actionResult"], false))
        {
            object[] tempList = (object[])response["list"];
            for (int i = 0; i < tempList.Length; i++)
            {
                List_StrongValue value = new List_StrongValue();
                // Server entries carry only an id and get no reward list.
                value.id = (int)tempList[i];

                list_task.Add(value);
            }

            // MyStrongClass orders by the sort column of each id's XmlBestrong row, so every id in
            // the list needs such a row.
            list_task.Sort(new MyStrongClass());
        }

        NotifyAnObserver("Get_strong_succ", list_task);
    }

    public void DoGetStrong()
    {
        ASObject aso = new ASObject();

        mSocketManager.PushMessage(32, 4, aso);
    }
    #endregion

    #region 成就相关
    private void GetAchievementInfoCallback(ASObject response, ASObject request)
    {
        // Like the task-info callback, this one reads the nested actionResult entry of the reply
        // rather than the whole response.
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(result, false, true))
        {
            object[] tempList = (object[])response["list_task"];
            // The previous list is replaced only after a successful check; a failed reply keeps
            // the old list.
            list_achievemen = new ListCollection();
            for (int i = 0; i < tempList.Length; i++)
            {
                List_taskValue o = ObjectHelper.Get<List_taskValue>(tempList[i]);
                list_achievemen.Add(o);
            }

            list_achievemen.Sort(new MyAchievementReverserClass());
            // The notification carries null; observers read the sorted list through
            // GetAchievemenList.
            NotifyAnObserver("Get_achievement_succ", null);
        }
        else if (result.status == 0)
        {
            LabelAlert.Show(result.msg, null);
        }
    }

    /// <summary>
    /// Returns the stored reference, so sorting or editing the result changes the model's list;
    /// null before the first successful reply.
    /// </summary>
    public ListCollection GetAchievemenList()
    {
        return list_achievemen;
    }

    public void DoGetAchievementInfo()
    {
        ASObject aso = new ASObject();

        mSocketManager.PushMessage(32, 5, aso);
    }
 
    private void GetAchievementAwardCallback(ASObject response, ASObject request)
    {
        // Same result handling as GetTaskAwardCallback: success notifies with null, and status 0
        // shows the message.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(result, false, true))
        {
            NotifyAnObserver("Active_achievement_award_succ", null);
        }
        else if (result.status == 0)
        {
            LabelAlert.Show(result.msg, null);
        }
    }

    public void DoGetAchievementAward(int id)
    {
        ASObject aso = new ASObject();

        aso["id"] = id;

        mSocketManager.PushMessage(32, 6, aso);
    }
    #endregion

    #region 每日任务比较
    /// <summary>
    /// Orders daily tasks by finish state with 1 first, then 0, then 2, and ascending id inside
    /// each group. For finish values [2, 0, 1] the sorted order is 1, 0, 2.
    /// </summary>
    public class MyReverserClass : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            int sortReult = 0;
            // Every item must be a List_taskValue, since the as-casts give null for anything else.
            if ((y as List_taskValue).finish == 1 && (x as List_taskValue).finish != 1)
            {
                sortReult = 1;
            }
            else if ((y as List_taskValue).finish != 1 && (x as List_taskValue).finish == 1)
            {
                sortReult = -1;
            }
            else if ((y as List_taskValue).finish == 0 && (x as List_taskValue).finish == 2)
            {
                // Finish 0 before 2: when x is 2 and y is 0, x sorts after y.
                sortReult = 1;
            }
            else if ((y as List_taskValue).finish == 2 && (x as List_taskValue).finish == 0)
            {
                sortReult = -1;
            }

            // Ties on finish state fall back to ascending id.
            if (sortReult == 0)
            {
                // Example: equal finish with x id 7 and y id 3 gives 1, so id 3 comes first.
                if ((y as List_taskValue).id > (x as List_taskValue).id)
                    sortReult = -1;
                else if ((y as List_taskValue).id < (x as List_taskValue).id)
                    sortReult = 1;
            }

            return sortReult;
        }
    }
    #endregion

    #region 成就比较
    /// <summary>
    /// Same finish ordering as MyReverserClass. Within a finish group, achievements the user's
    /// level already reaches come before locked ones, then ids ascend.
    /// </summary>
    public class MyAchievementReverserClass : IComparer
    {
        int IComparer.Compare(object x, object y)
        {       
            int sortReult = 0;

            // Both XmlAchievement rows are looked up on every comparison, even when finish state
            // alone decides it, so each id needs a row.
            XmlAchievement xa1 = XmlModel.Get<XmlAchievement>((x as List_taskValue).id);
            XmlAchievement xa2 = XmlModel.Get<XmlAchievement>((y as List_taskValue).id);

            if ((y as List_taskValue).finish == 1 && (x as List_taskValue).finish != 1)
            {
                sortReult = 1;
            }
            else if ((y as List_taskValue).finish != 1 && (x as List_taskValue).finish == 1)
            {
                sortReult = -1;
            }
            else if ((y as List_taskValue).finish == 0 && (x as List_taskValue).finish == 2)
            {
                sortReult = 1;
            }
            else if ((y as List_taskValue).finish == 2 && (x as List_taskValue).finish == 0)
            {
                sortReult = -1;
            }
            else if (xa1.level_limit > GlobalModel.GetUser().level && xa2.level_limit <= GlobalModel.GetUser().level)
            {
                // x is locked (level_limit above the user's level) while y is open, so x sorts
                // after y. Example: at user level 30 with limits 40 and 20, the entry with limit
                // 20 comes first.
                sortReult = 1;
            }
            else if (xa1.level_limit <= GlobalModel.GetUser().level && xa2.level_limit > GlobalModel.GetUser().level)
            {
                sortReult = -1;
            }

            if (sortReult == 0)
            {
                if ((y as List_taskValue).id > (x as List_taskValue).id)
                    sortReult = -1;
                else if ((y as List_taskValue).id < (x as List_taskValue).id)
                    sortReult = 1;
            }

            return sortReult;
        }
    }
    #endregion

    #region 变强列表
    /// <summary>
    /// Orders strong entries by ascending XmlBestrong.sort, then by ascending id.
    /// </summary>
    public class MyStrongClass : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            int sortReult = 0;
            XmlBestrong y_Strong = XmlModel.Get<XmlBestrong>((y as List_StrongValue).id);
            XmlBestrong x_Strong = XmlModel.Get<XmlBestrong>((x as List_StrongValue).id);
            // Example: sort 5 for y and 2 for x gives -1, so x comes first.
            if (y_Strong.sort < x_Strong.sort)
            {
                sortReult = 1;
            }
            else if (y_Strong.sort > x_Strong.sort)
            {
                sortReult = -1;
            }
            if (sortReult == 0)
            {
                // Equal sort values fall back to id CompareTo, which gives ascending id.
                return (x as List_StrongValue).id.CompareTo((y as List_StrongValue).id);
            }
            return sortReult;
        }
    }
    #endregion

    /// <summary>
    /// Returns a List_StrongValue with id sid when that id's condition holds now, otherwise null.
    /// Per-item checks (ids 4 to 9, 19 and 22) create the entry and its reward list on the first
    /// match and add each matching hero, equipment piece or treasure to reward. An entry therefore
    /// exists only when at least one item matched. Ids 14, 16, 17, 20 and 24, and any id outside
    /// the switch, return null.
    /// </summary>
    private List_StrongValue JudgeAddStrong(int sid)
    {
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List_StrongValue data = null;
        switch (sid)
        {
            // Ids 1, 2 and 3 are always included, with no reward list.
            case 1:
                data = new List_StrongValue();
                data.id = sid;
                break;
            case 2:
                data = new List_StrongValue();
                data.id = sid;
                break;
            case 3:
                data = new List_StrongValue();
                data.id = sid;
                break;
            case 4:
                //判断阵上武将，只要有一个英雄等级低于玩家，弹出英雄升级
                List<HeroValue> lineupHeroesList = globalModel.GetLineupHeroes();
                for (int i = 0; i < lineupHeroesList.Count; i++)
                {
                    HeroValue hero = lineupHeroesList[i];
                    // Each lineup hero below the user's level is collected. Example: at user level
                    // 50, with heroes at 48 and 50, only the level 48 hero is added.
                    if (hero.hero_level < GlobalModel.GetUser().level)
                    {
                        if (data == null)
                        {
                            data = new List_StrongValue();
                            data.id = sid;
                            data.reward = new System.Collections.ArrayList();
                        }

                        if (data != null)
                        {
                            data.reward.Add(hero);
                        }
                    }
                }
                break;
            case 5:
                //阵上武将，只要有可以进阶的，则弹出英雄进阶
                lineupHeroesList = globalModel.GetLineupHeroes();
                for (int i = 0; i < lineupHeroesList.Count; i++)
                {
                    HeroValue hero = lineupHeroesList[i];
                    // JinJie makes the decision for each hero, including the material check.
                    if (JinJie(hero))
                    {
                        if (data == null)
                        {
                            data = new List_StrongValue();
                            data.id = sid;
                            data.reward = new System.Collections.ArrayList();
                        }

                        if (data != null)
                        {
                            data.reward.Add(hero);
                        }
                    }
                }
                break;
            case 6:
                //上阵英雄，宝物或装备未穿满时，弹出装备界面
                for (int i = 1; i <= 6; i++)
                {
                    // Positions 1 to 6 are scanned. An occupied position counts when it has fewer
                    // than 2 treasures or fewer than 4 equipment pieces.
                    if (globalModel.GetHeroByHPos(i) != null)
                    {
                        if (globalModel.GetTreasuresByHPos(i).Count < 2
                       || globalModel.GetEquipsByHPos(i).Count < 4
                       )
                        {
                            if (data == null)
                            {
                                data = new List_StrongValue();
                                data.id = sid;
                                data.reward = new System.Collections.ArrayList();
                            }

                            if (data != null && globalModel.GetHeroByHPos(i) != null)
                            {
                                data.reward.Add(globalModel.GetHeroByHPos(i));
                            }
                        }
                    }
                    
                }
                break;
            case 7:
                //阵上所有武将，只要有1件装备等级低于玩家角色等级，则弹出装备升级
                for (int i = 1; i <= 6; i++)
                {
                    List<EquipValue> equips = globalModel.GetEquipsByHPos(i);
                    for (int j = 0; j < equips.Count; j++)
                    {
                        EquipValue equip = equips[j];
                        // Each equipment piece on positions 1 to 6 whose level is below the user's
                        // level is added.
                        if (equip.level < GlobalModel.GetUser().level)
                        {
                            if (data == null)
                            {
                                data = new List_StrongValue();
                                data.id = sid;
                                data.reward = new System.Collections.ArrayList();
                            }

                            if (data != null)
                            {
                                data.reward.Add(equip);
                            }
                        }
                    }
                }
                break;
            case 8:
                //阵上所有武将，只要有1件宝物等级低于40级，弹出宝物升级（替）
                for (int i = 1; i <= 6; i++)
                {
                    List<TreasureValue> treasures = globalModel.GetTreasuresByHPos(i);
                    for (int j = 0; j < treasures.Count; j++)
                    {
                        TreasureValue treasure = treasures[j];
                        // The threshold is fixed at level 40; each treasure below it is added.
                        if (treasure.level < 40)
                        {
                            if (data == null)
                            {
                                data = new List_StrongValue();
                                data.id = sid;
                                data.reward = new System.Collections.ArrayList();
                            }

                            if (data != null)
                            {
                                data.reward.Add(treasure);
                            }
                        }
                    }
                }
                break;
            case 9:
                //阵上所有武将，只要有1件宝物精炼等级低于10级，弹出宝物精炼（替）
                for (int i = 1; i <= 6; i++)
                {
                    List<TreasureValue> treasures = globalModel.GetTreasuresByHPos(i);
                    for (int j = 0; j < treasures.Count; j++)
                    {
                        TreasureValue treasure = treasures[j];
                        // A treasure whose refine is below 10 is added.
                        if (treasure.refine < 10)
                        {
                            if (data == null)
                            {
                                data = new List_StrongValue();
                                data.id = sid;
                                data.reward = new System.Collections.ArrayList();
                            }

                            if (data != null)
                            {
                                data.reward.Add(treasure);
                            }
                        }
                    }
                }
                break;
            case 10:
                //军令是否不少于5
                if (GlobalModel.GetUser().orders >= 5)
                {
                    // Here and in the other single-condition cases, the entry has no reward list;
                    // this one needs orders of at least 5.
                    data = new List_StrongValue();
                    data.id = sid;
                }
                break;
            case 11:
                //精力不少于2
                if (GlobalModel.GetUser().endurace >= 2)
                {
                    data = new List_StrongValue();
                    data.id = sid;
                }
                break;
            case 12:
                //当天是否未签到
                if (ModelManager.GetModel<CityModel>().GetFlag("Sign"))
                {
                    // Included when CityModel's "Sign" flag is true.
                    data = new List_StrongValue();
                    data.id = sid;
                }
                break;
            case 13:
                //精力不少于2
                if (GlobalModel.GetUser().endurace >= 2)
                {
                    data = new List_StrongValue();
                    data.id = sid;
                }
                break;
            case 14:
                data = null;
                break;
            case 15:
                //秘宝活动是否开启
                if (ModelManager.GetModel<CityModel>().GetFlag("SecretStore"))
                {
                    data = new List_StrongValue();
                    data.id = sid;
                }
                break;
            case 16:
                data = null;
                break;
            case 17:
                data = null;
                break;
            case 18:
                //阵上是否有空位
                if (globalModel.GetPartnerHeroes().Count < GlobalModel.GetUser().GetLineupPartnerCount(-1))
                {
                    // Included when there are fewer partner heroes than GetLineupPartnerCount(-1).
                    data = new List_StrongValue();
                    data.id = sid;
                }
                break;
            case 19:
                //阵上是否有装备可以洗炼
                for (int i = 1; i <= 6; i++)
                {
                    List<EquipValue> equips = globalModel.GetEquipsByHPos(i);
                    for (int j = 0; j < equips.Count; j++)
                    {
                        EquipValue equip = equips[j];
                        if (XiLianMax(equip))
                        {
                            if (data == null)
                            {
                                data = new List_StrongValue();
                                data.id = sid;
                                data.reward = new System.Collections.ArrayList();
                            }

                            if (data != null)
                            {
                                data.reward.Add(equip);
                            }
                        }
                    }
                }
                break;
            case 20:
                data = null;
                break;
            case 21:
                //类型21功能是否上阵要职,填写对应是ext_icon（9）的值：0未上阵/1已上阵
                if (GlobalModel.GetUser().ext_icon[8] == 1)
                {
                    // Index 8 is the ninth ext_icon entry; the entry is included when that value
                    // equals 1.
                    data = new List_StrongValue();
                    data.id = sid;
                }
                break;
            case 22:
                //武将是否有真玲阵未解放
                for (int i = 1; i <= 6; i++)
                {
                    // A hero at an occupied position counts when its genuine count is below the
                    // user's OpenGenuineCount.
                    if (globalModel.GetHeroByHPos(i) != null && globalModel.GetGenuinesByHPos(i).Count < GlobalModel.GetUser().OpenGenuineCount)
                    {
                        if (data == null)
                        {
                            data = new List_StrongValue();
                            data.id = sid;
                            data.reward = new System.Collections.ArrayList();
                        }

                        if (data != null)
                        {
                            // Adds the hero at this occupied position.
                            data.reward.Add(globalModel.GetHeroByHPos(i));
                        }
                    }
                }
                break;
            case 23:
                //银币不少于5万
                if (GlobalModel.GetUser().silver >= 50000)
                {
                    // The silver threshold is 50000.
                    data = new List_StrongValue();
                    data.id = sid;
                }
                break;
            case 24:
                data = null;
                break;
            default:
                data = null;
                break;
        }

        return data;
    }

    /// <summary>
    /// Reads a comma rule of three numbers as second + third * (level / first), using integer
    /// division; an empty rule gives 0. Example: "10,100,20" at level 35 gives 35/10 = 3, so 100 +
    /// 60 = 160.
    /// </summary>
    private int ComputingSuccinctCeiling(string ceiling, int level)
    {
        if (ceiling == string.Empty) return 0;
        string[] tempAry = ceiling.Split(',');
        return int.Parse(tempAry[1]) + int.Parse(tempAry[2]) * (level / int.Parse(tempAry[0]));
    }

    /// <summary>
    /// Returns true as soon as one of the six property_add values is below the ceiling computed
    /// from the matching XmlItemArm rule at the equipment's level. The checks run in order and stop
    /// at the first hit.
    /// </summary>
    private bool XiLianMax(EquipValue equip)
    {
        XmlItemArm cItem = XmlModel.Get<XmlItemArm>(equip.item_id);
        //损失上限,外功.攻击范围
        if (equip.property_add.attack_add < ComputingSuccinctCeiling(cItem.forge_atklast_limit, equip.level))
        {
            return true;
        }
        //内功.攻击范围
        if (equip.property_add.attack_area < ComputingSuccinctCeiling(cItem.forge_atk_limit, equip.level))
        {
            return true;
        }
        //破甲几率
        if (equip.property_add.def_reduce < ComputingSuccinctCeiling(cItem.forge_deflast_limit, equip.level))
        {
            return true;
        }
        //兵力
        if (equip.property_add.hp_area < ComputingSuccinctCeiling(cItem.forge_hp_limit, equip.level))
        {
            return true;
        }
        //内防
        if (equip.property_add.mag_def < ComputingSuccinctCeiling(cItem.forge_magic_defend_limit, equip.level))
        {
            return true;
        }
        //外防
        if (equip.property_add.phy_def < ComputingSuccinctCeiling(cItem.forge_physical_defend_limit, equip.level))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true when the hero can take its next relive level with the type 6 materials on hand.
    /// Returns false when the hero row has awake_consume 0, when is_on is not 1 and quality is
    /// below 4, or when relive_level is already 7 or more.
    /// </summary>
    private bool JinJie(HeroValue hero)
    {
        //满足条件
        XmlHero xHero = XmlModel.Get<XmlHero>(hero.hero_id);

        if (xHero.awake_consume == 0||(hero.is_on!=1&&xHero.quality<4))
        {
            return false;
        }
        //是否达到最大进阶等级
        if (hero.relive_level >= 7)
        {
            return false;
        }
        XmlAwakeLevelUp list = XmlModel.Get<XmlAwakeLevelUp>(xHero.awake_consume);
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        // The next level, capped at 7, selects spend_resouce_lv[value_2 - 1]. Example:
        // relive_level 2 gives value_2 3, so index 2 is used.
        int value_2 = Math.Min((int)(hero.relive_level + 1), 7);
        string spend_lv = list.spend_resouce_lv[value_2 - 1];

        string[] needs = spend_lv.Split('|');

        for (int j = 0; j < needs.Length; j++)
        {
            // 进阶材料格式类似[物品,5,5|物品,6,2],只取数值
            if (needs[j] != string.Empty)
            {
                string[] needValues = needs[j].Split(',');
                // 进阶材料格式类似[物品,5,5|物品,6,2],只取数值
                if (needValues.Length < 3)
                {
                    // 防出界
                    continue;
                }

                // Each entry is read as type, id and count after the comma split.
                int sid = int.Parse(needValues[1]);
                int snum = int.Parse(needValues[2]);
                // 条件判断
                if (needValues[0] == "6")
                {// 检查需要的材料是否足够
                    // Only type "6" entries are checked, against GetDirectByID; other types never
                    // make the check fail. Example: "6,5,5" needs direct id 5 with num of at least
                    // 5.
                    DirectValue dr = model.GetDirectByID(sid);
                    if (dr == null || dr.num < snum)
                    {
                        return false;
                    }
                }
            }
        }
        // Reached when every type 6 entry is covered, including when the cost string has none.
        return true;
    }

    /// <summary>
    /// Sets one of the two flags to true for "achievement" or "everyday"; any other value changes
    /// nothing, and this method never sets a flag to false.
    /// </summary>
    public void UpdateFlag(string type)
    {
        if (type == "achievement")
        {
            isHasCompletedAchievement = true;
        }
        else if (type == "everyday")
        {
            isHasCompletedDayTask = true;
        }
    }
}
