/*
 * Holds the state of one battle at a time. A StartBattle variant sets Type, mParameter, IsBattle
 * and SceneValue. It then either builds enemy waves from XML config and shows the "Battle" module
 * at once, or pushes a socket request whose reply reaches a registered callback. Callbacks pass
 * the reply to ParseBattleData, which works out which side is the current user, fills cards,
 * courses and RewardValue, and then announces the start. During play, GetNextEnemyArmy, DoBattle,
 * GetNextCourse and RemoveCourse consume that state. FinishBattle notifies observers and clears
 * the fields so the next battle starts from an empty state.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleModel : Model
{
    /// <summary>
    /// Stage name copied into RewardValue.node by ParseBattleData. The config-driven StartBattle
    /// variants set it from the XML name, and FinishBattle resets it to empty.
    /// </summary>
    public string NodeName = string.Empty;
    /// <summary>
    /// Derived from TimeScale in the constructor by rounding, so a stored TimeScale of 1.4 gives
    /// TimeStep 1.
    /// </summary>
    public int TimeStep = 2;
    public float TimeScale = 2f;
    public bool AutoStart = true;

    /// <summary>
    /// Player lineup for the current battle. Its source depends on the path: heroes supplied by the
    /// caller, the current formation (Tower), or cards rebuilt from the server reply
    /// (PlaceBattleCallback).
    /// </summary>
    private List<BattleArmyValue> mOwnerArmys;
    /// <summary>
    /// Queue of enemy waves, each wave a list of units. GetNextEnemyArmy takes from the front, and
    /// HasNextArmy is false once it is null or drained.
    /// </summary>
    private List<List<BattleArmyValue>> mEnemyArmys;
    /// <summary>
    /// Both card arrays are assigned by ParseBattleData according to which side the current user is
    /// on. BuildOnwerArmy and BuildEnemyArmy read them.
    /// </summary>
    private BattleCardValue[] mOwnerCards;
    private BattleCardValue[] mEnemyCards;
    /// <summary>
    /// Server-supplied action sequence, read in order by GetNextCourse through ActionIndex.
    /// RemoveCourse may leave null entries in it.
    /// </summary>
    private BattleCourseValue[] mCourses;

    public BattleUserValue OwnerUser;
    public BattleUserValue EnemyUser;
    /// <summary>
    /// Counts every comma-separated entry in army_ids_simple, including empty ones, so it can
    /// exceed the number of waves actually queued.
    /// </summary>
    public int WaveMax;
    /// <summary>
    /// Starts at 0 and is raised by GetNextEnemyArmy. DoBattle sends it as "wave", and the GuideTwo
    /// branch treats the value 1 as the first wave.
    /// </summary>
    public int WaveIndex;
    /// <summary>
    /// Position of the next entry in mCourses. ParseBattleData resets it to 0 for each new reply.
    /// </summary>
    public int ActionIndex;
    public int RoundCount;
    public string Key;
    /// <summary>
    /// Written by ParseBattleData. FinishBattle reports it in "BattleFinish" and only then resets
    /// it to Error.
    /// </summary>
    public BattleResult Result;
    /// <summary>
    /// True unless the defender's userid in the reply equals the current user's id.
    /// </summary>
    public bool IsAttacker;
    public BattleSceneValue SceneValue;
    public BattleRewardValue RewardValue;
    public BattleType Type;
    public bool IsGuide;
    /// <summary>
    /// Set only by OnLevelup while IsBattle is true; cleared by FinishBattle.
    /// </summary>
    public bool IsLevelup;
    public bool IsBattle;
    /// <summary>
    /// Request object passed to StartBattle. SkipTips and DoBattle cast it with 'as' according to
    /// Type, so its runtime type has to match the Type that was set beside it.
    /// </summary>
    private object mParameter;
    /// <summary>
    /// Copied into RewardValue.difficulty. The dungeon path uses armyType, Activity uses 0, Elite
    /// and Tower use 3, and GuideTwo uses 1. The other start methods and FinishBattle leave it
    /// untouched.
    /// </summary>
    private int mDifficulty;

    private SocketManager mSocketManager;
    private GlobalModel mGlobalModel;

    public BattleModel()
    {
        mSocketManager = SocketManager.GetInstance();
        // Each (module, command) pair is mapped to BattleFightValue so that replies arrive already
        // decoded as response["data"]. This class registers nothing for the (4,7) message that
        // DoBattle sends.
        mSocketManager.RegisterProtocol(4, 2, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(4, 5, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(4, 13, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(4, 23, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(8, 3, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(9, 42, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(13, 10, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(14, 6, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(16, 3, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(17, 4, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(18, 4, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(20, 1, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(20, 4, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(30, 2, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(33, 6, typeof(BattleFightValue));
        mSocketManager.RegisterProtocol(1, 5, typeof(BattleFightValue));
        // These four pairs are the per-wave requests that DoBattle sends for Dungeon/GuideTwo,
        // Elite, Activity/Money and Tower. Their waves were already built locally, so the reply
        // only supplies the fight result.
        mSocketManager.RegisterCallback(4, 2, MoveBattleCallback, true);
        mSocketManager.RegisterCallback(4, 5, MoveBattleCallback, true);
        mSocketManager.RegisterCallback(4, 13, MoveBattleCallback, true);
        mSocketManager.RegisterCallback(8, 3, MoveBattleCallback, true);
        // One-shot requests pushed by the server-driven start methods, in order: Dragon, Friend,
        // Arena, Snatch, BOSS, Diaoda, Diamond/Report, group report, Peento, Hell, Expedition.
        // Their armies come from the reply itself.
        mSocketManager.RegisterCallback(9, 42, PlaceBattleCallback, true);
        mSocketManager.RegisterCallback(13, 10, PlaceBattleCallback, true);
        mSocketManager.RegisterCallback(14, 6, PlaceBattleCallback, true);
        mSocketManager.RegisterCallback(16, 3, PlaceBattleCallback, true);
        mSocketManager.RegisterCallback(17, 4, PlaceBattleCallback, true);
        mSocketManager.RegisterCallback(18, 4, PlaceBattleCallback, true);
        mSocketManager.RegisterCallback(20, 1, PlaceBattleCallback, true);
        mSocketManager.RegisterCallback(20, 4, PlaceBattleCallback, true);
        mSocketManager.RegisterCallback(30, 2, PlaceBattleCallback, true);
        mSocketManager.RegisterCallback(33, 6, PlaceBattleCallback, true);
        mSocketManager.RegisterCallback(4, 23, PlaceBattleCallback, true);
        mSocketManager.RegisterCallback(1, 5, GuideBattleCallback, true);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        // OnLevelup only sets IsLevelup while IsBattle is true, so level-ups outside a battle
        // leave no mark.
        mGlobalModel.AddObserver("UserLevelup", OnLevelup);

        LoginModel loginModel = ModelManager.GetModel<LoginModel>();
        // The speed preference is stored per server and per user. For example, server 3 and user
        // 1001 read the key "3_1001". LoginModel.Parameter and GlobalModel.User must already be
        // loaded when this model is constructed.
        string key = loginModel.Parameter.server_id + "_" + mGlobalModel.User.id;
        // When no float is stored under the key, the field initializer value 2 is kept.
        TimeScale = PlayerPrefs.GetFloat(key, TimeScale);
        TimeStep = Mathf.RoundToInt(TimeScale);
    }

    public BattleCardValue[] OwnerCards
    {
        get { return mOwnerCards; }
    }

    public BattleCardValue[] EnemyCards
    {
        get { return mEnemyCards; }
    }

    public object Parameter
    {
        get { return mParameter; }
    }

    /// <summary>
    /// Debug builds may skip every battle. Otherwise the type must be in this list; of the types
    /// this class sets, GuideOne, GuideTwo and Diamond are absent.
    /// </summary>
    public bool Skipable
    {
        get
        {
            if (Config.IsDebugVersion)
                return true;

            return Type == BattleType.Dungeon ||
                Type == BattleType.Arena ||
                Type == BattleType.Snatch ||
                Type == BattleType.BOSS ||
                Type == BattleType.Money ||
                Type == BattleType.Diaoda ||
                Type == BattleType.Report ||
                Type == BattleType.Tower ||
                Type == BattleType.Peento ||
                Type == BattleType.Elite ||
                Type == BattleType.Activity ||
                Type == BattleType.Friend ||
                Type == BattleType.Dragon ||
                Type == BattleType.Expedition ||
                Type == BattleType.Hell;
        }
    }

    /// <summary>
    /// True for Arena, Peento, Snatch and Friend only. Unlike Skipable and Automatic, it does not
    /// depend on Config.IsDebugVersion.
    /// </summary>
    public bool Ghostable
    {
        get
        {
            return Type == BattleType.Arena ||
                Type == BattleType.Peento ||
                Type == BattleType.Snatch || 
                Type == BattleType.Friend;
        }
    }

    /// <summary>
    /// Debug builds force this to false, the opposite of Skipable. Money is not included even
    /// though it shares the Activity start path.
    /// </summary>
    public bool Automatic
    {
        get
        {
            if (Config.IsDebugVersion)
                return false;

            return Type == BattleType.Elite ||
                Type == BattleType.Activity;
        }
    }

    /// <summary>
    /// Returns a message only for a Dungeon node or Tower floor fought for the first time by a user
    /// below VIP 8, and an empty string otherwise. For example, vip_lv 7 on a first dungeon fight
    /// gets the message, while vip_lv 8 gets an empty string.
    /// </summary>
    public string SkipTips
    {
        get
        {
            if (Type == BattleType.Dungeon)
            {
                BattleDungeonValue value = mParameter as BattleDungeonValue;
                DungeonModel dungeonModel = ModelManager.GetModel<DungeonModel>();
                UserValue user = mGlobalModel.User;
                // The dungeon check passes the battle's own armyType, whereas FindGuideAction
                // always checks army type 1.
                if (dungeonModel.IsFirstFightTheNode(value.npcID, value.armyType)
                    && user.vip_lv < 8)
                {
                    return "通關一次或達到VIP8後可直接跳過";
                }
            }
            if (Type == BattleType.Tower)
            {
                BattleTowerValue value = mParameter as BattleTowerValue;
                UserValue user = mGlobalModel.User;
                LockDemonTowerModel demonTowerModel = ModelManager.GetModel<LockDemonTowerModel>();
                if (demonTowerModel.IsFirstFightTheFloor(value.floor)
                    && user.vip_lv < 8)
                {
                    return "通關一次或達到VIP8後可直接跳過";
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Becomes false after GetNextEnemyArmy has removed the last wave, and after FinishBattle sets
    /// the list to null.
    /// </summary>
    public bool HasNextArmy
    {
        get { return mEnemyArmys != null && mEnemyArmys.Count > 0; }
    }

    /// <summary>
    /// GuideNode and GuideAction are parallel arrays of 18 entries each. The npc id at index i maps
    /// to the action at the same index, so 662006 maps to 23000. Reordering one array without the
    /// other breaks FindGuideAction.
    /// </summary>
    private static int[] GuideNode = new int[]
    {
        662001, 662006, 662007, 663008, 664010, 665010,
        666010, 667010, 668010, 671010, 674010, 680010,
        681010, 683010, 686010, 687010, 693010, 697010
    };

    private static int[] GuideAction = new int[]
    {
        22000, 23000, 24000, 25000, 26000, 27000, 28000,
        29000, 30000, 31000, 32000, 33000, 34000, 35000,
        36000, 37000, 38000, 39000
    };

    /// <summary>
    /// Handles replies to DoBattle's per-wave requests. Missing data or a result of 0 shows an
    /// alert with ErrorBattle as its callback and leaves state unparsed. On success it parses the
    /// reply and sends "BattleStart" with the new Result, without touching the locally built waves.
    /// </summary>
    private void MoveBattleCallback(ASObject response, ASObject request)
    {
        BattleFightValue value = response["data"] as BattleFightValue;
        if (value == null)
        {
            Alert.Show("戰鬥資料出錯!", string.Empty, 1u, null, ErrorBattle);
            return;
        }
        if (value.actionResult.result == 0)
        {
            Alert.Show(value.actionResult.msg, string.Empty, 1u, null, ErrorBattle);
            return;
        }
        ParseBattleData(value);
        NotifyAnObserver("BattleStart", Result);
    }

    /// <summary>
    /// Handles replies to the one-shot requests. On failure, a label message appears only when
    /// status is 0. FinishBattle then reports "BattleFinish" and clears state before ErrorBattle
    /// reports "BattleError".
    /// </summary>
    private void PlaceBattleCallback(ASObject response, ASObject request)
    {
        BattleFightValue value = response["data"] as BattleFightValue;
        if (!ActionResult.Check(value.actionResult, false))
        {
            if (value.actionResult.status == 0)
            {
                LabelAlert.Show(value.actionResult.msg, null);
            }
            FinishBattle();
            ErrorBattle(0);
            return;
        }
        // ParseBattleData must run first, because both builders read the card arrays it sets. The
        // enemy side becomes a single wave, so these battles have exactly one wave.
        ParseBattleData(value);
        mEnemyArmys = new List<List<BattleArmyValue>>();
        mEnemyArmys.Add(BuildEnemyArmy());
        mOwnerArmys = BuildOnwerArmy();
        ModuleManager.Show("Battle", null, true);
    }

    /// <summary>
    /// Uses the same checks as MoveBattleCallback, but "BattleStart" carries null instead of
    /// Result.
    /// </summary>
    private void GuideBattleCallback(ASObject response, ASObject request)
    {
        BattleFightValue value = response["data"] as BattleFightValue;
        if (value == null)
        {
            Alert.Show("戰鬥資料出錯!", string.Empty, 1u, null, ErrorBattle);
            return;
        }
        if (value.actionResult.result == 0)
        {
            Alert.Show(value.actionResult.msg, string.Empty, 1u, null, ErrorBattle);
            return;
        }
        ParseBattleData(value);
        NotifyAnObserver("BattleStart", null);
    }

    private void OnLevelup(object data)
    {
        if (IsBattle)
        {
            IsLevelup = true;
        }
    }

    /// <summary>
    /// Maps the server's attacker/defender view onto owner/enemy. If the defender's userid string
    /// equals the current user id, the user is the defender; in every other case, including reports
    /// where the user is on neither side, the user is treated as the attacker. Any btResult other
    /// than the winning side's label counts as Lose, so a defender who receives "ATTACKER" loses.
    /// </summary>
    public void ParseBattleData(BattleFightValue data)
    {
        BattleUserValue akUser = data.battleInfo.akObj;
        BattleUserValue dfUser = data.battleInfo.dfObj;
        string btResult = data.battleInfo.btResult;
        // A battle_first of 1 names the attacker as the first actor, and any other value names the
        // defender.
        string firstName = data.battleInfo.battle_first == 1 ? akUser.nickName : dfUser.nickName;

        if (dfUser.userid == mGlobalModel.User.id.ToString())
        {
            IsAttacker = false;
            OwnerUser = dfUser;
            EnemyUser = akUser;
            mOwnerCards = data.battleInfo.dfArmy;
            mEnemyCards = data.battleInfo.akArmy;
            Result = btResult == "DEFENCER" ? BattleResult.Win : BattleResult.Lose;
        }
        else
        {
            IsAttacker = true;
            OwnerUser = akUser;
            EnemyUser = dfUser;
            mOwnerCards = data.battleInfo.akArmy;
            mEnemyCards = data.battleInfo.dfArmy;
            Result = btResult == "ATTACKER" ? BattleResult.Win : BattleResult.Lose;
        }

        mCourses = data.battleInfo.result;
        RoundCount = data.battleInfo.rounds;
        Key = data.battleInfo.battle_key;
        // Reset so that GetNextCourse starts at the first course of this reply's result.
        ActionIndex = 0;

        // RewardValue is created once and reused across waves until FinishBattle sets it to null.
        // AddReward is called on that same object for every reply.
        if (RewardValue == null)
        {
            RewardValue = new BattleRewardValue();
            RewardValue.rewards = new List<ResourceValue>();
        }

        RewardValue.type = Type;
        RewardValue.leftName = OwnerUser.nickName;
        RewardValue.leftServerid = OwnerUser.serverid;
        RewardValue.leftReward = OwnerUser.diamond;
        RewardValue.leftAbility = OwnerUser.power;
        RewardValue.rightName = EnemyUser.nickName;
        RewardValue.rightAbility = EnemyUser.power;
        RewardValue.rightServerid = EnemyUser.serverid;
        RewardValue.rightReward = EnemyUser.diamond;
        RewardValue.firstName = firstName;
        RewardValue.enemyID = EnemyUser.userid;
        RewardValue.node = NodeName;
        RewardValue.difficulty = mDifficulty;
        // exp, silver and soul accumulate with +=, so waves paying 100 and then 50 silver total
        // 150. damage, prestige and fragment are overwritten by each reply.
        RewardValue.exp += data.getexp;
        RewardValue.silver += data.silver;
        RewardValue.soul += data.hero_soul;
        RewardValue.damage = data.kill_hp;
        RewardValue.prestige = data.get_prestige;
        RewardValue.fragment = data.get_frag;

        RewardValue.AddReward(data.rewardInfo);
        RewardValue.AddReward(data.spoils);
    }

    /// <summary>
    /// Builds the lineup from the current formation, using form_id as the position. Tower and
    /// GuideTwo use this instead of heroes supplied by a caller.
    /// </summary>
    private List<BattleArmyValue> BuildFormationArmy()
    {
        List<HeroValue> heroes = mGlobalModel.GetLineupHeroes();
        List<BattleArmyValue> army = new List<BattleArmyValue>();
        for (int i = 0; i < heroes.Count; i++)
        {
            BattleArmyValue value = new BattleArmyValue();
            value.hero_id = heroes[i].hero_id;
            value.pos = heroes[i].form_id;
            value.awakenLv = heroes[i].awaken_lv;
            army.Add(value);
        }
        return army;
    }

    /// <summary>
    /// Requires mOwnerCards to be non-null, which ParseBattleData ensures. Each card keeps its
    /// server position and awaken level.
    /// </summary>
    private List<BattleArmyValue> BuildOnwerArmy()
    {
        List<BattleArmyValue> army = new List<BattleArmyValue>();
        for (int i = 0; i < mOwnerCards.Length; i++)
        {
            BattleArmyValue value = new BattleArmyValue();
            value.hero_id = mOwnerCards[i].hero_id;
            value.pos = mOwnerCards[i].pos;
            value.awakenLv = mOwnerCards[i].awakenLv;
            army.Add(value);
        }
        return army;
    }

    /// <summary>
    /// Marks every unit as a boss when Type is BOSS or Dragon. Config-built waves instead decide
    /// this per unit from boss_id.
    /// </summary>
    private List<BattleArmyValue> BuildEnemyArmy()
    {
        List<BattleArmyValue> army = new List<BattleArmyValue>();
        for (int i = 0; i < mEnemyCards.Length; i++)
        {
            BattleArmyValue value = new BattleArmyValue();
            value.hero_id = mEnemyCards[i].hero_id;
            value.pos = mEnemyCards[i].pos;
            value.awakenLv = mEnemyCards[i].awakenLv;
            value.isBoss = Type == BattleType.BOSS || Type == BattleType.Dragon;
            army.Add(value);
        }
        return army;
    }

    /// <summary>
    /// Builds all enemy waves locally from the stronghold config, so nothing is sent until DoBattle
    /// runs for each wave. Empty wave entries and army ids with no XmlArmy entry are skipped.
    /// </summary>
    public void StartBattle(BattleDungeonValue value)
    {
        Type = BattleType.Dungeon;
        mParameter = value;
        IsBattle = true;

        XmlStronghold stronghold = XmlModel.Get<XmlStronghold>(value.npcID);
        string[] armys = stronghold.army_ids_simple.Split(',');
        WaveMax = armys.Length;
        NodeName = stronghold.name;

        mEnemyArmys = new List<List<BattleArmyValue>>();
        for (int i = 0; i < armys.Length; i++)
        {
            if (armys[i] == string.Empty)
                continue;
            XmlArmy xArmy = XmlModel.Get<XmlArmy>(armys[i]);
            if (xArmy != null)
            {
                string[] ids = xArmy.monster_id.Split(',');
                List<BattleArmyValue> list = new List<BattleArmyValue>();
                for (int j = 0; j < ids.Length; j++)
                {
                    // Entries of "0" or empty are skipped, but pos still uses the raw index, so
                    // slots are preserved. For example, "5,0,7" yields unit 5 at pos 1 and unit 7
                    // at pos 3.
                    if (ids[j] == "0" || ids[j] == string.Empty)
                        continue;
                    BattleArmyValue v = new BattleArmyValue();
                    v.hero_id = int.Parse(ids[j]);
                    v.pos = j + 1;
                    // isBoss is true when the id text occurs anywhere within the boss_id string.
                    v.isBoss = xArmy.boss_id.IndexOf(ids[j]) != -1;
                    list.Add(v);
                }
                mEnemyArmys.Add(list);
            }
        }

        mOwnerArmys = value.heroes;
        mDifficulty = value.armyType;

        SceneValue = new BattleSceneValue();
        SceneValue.name = stronghold.fire_scene;
        SceneValue.music = stronghold.fire_music;
        // The entrance action follows the number of waves actually built: 1 gives MOVE_ONE, 3
        // gives MOVE_THREE, and any other count, including 0 or 2, gives MOVE_FOUR.
        if (mEnemyArmys.Count == 1)
        {
            SceneValue.action = BattleSceneValue.Action.MOVE_ONE;
        }
        else if (mEnemyArmys.Count == 3)
        {
            SceneValue.action = BattleSceneValue.Action.MOVE_THREE;
        }
        else
        {
            SceneValue.action = BattleSceneValue.Action.MOVE_FOUR;
        }

        // The guide action runs before the Battle module is shown, and only for listed nodes
        // fought for the first time.
        int action = FindGuideAction(value.npcID);
        if (action > 0)
        {
            GuideModel guideModel = ModelManager.GetModel<GuideModel>();
            guideModel.Execute(action);
        }

        ModuleManager.Show("Battle", null, true);
    }

    public void StartBattle(BattleActivityDungeonValue value)
    {
        // dungeonID 250003 selects Money and every other id selects Activity. Both types share
        // DoBattle's (4,13) branch.
        Type = value.dungeonID == 250003 ? BattleType.Money : BattleType.Activity;
        mParameter = value;
        IsBattle = true;

        XmlActivityDungeon dungeon = XmlModel.Get<XmlActivityDungeon>(value.dungeonID);
        string[] armys = dungeon.army_ids_simple.Split(',');
        WaveMax = armys.Length;
        NodeName = dungeon.name;

        mEnemyArmys = new List<List<BattleArmyValue>>();
        for (int i = 0; i < armys.Length; i++)
        {
            if (armys[i] == string.Empty)
                continue;
            XmlArmy xArmy = XmlModel.Get<XmlArmy>(armys[i]);
            if (xArmy != null)
            {
                string[] ids = xArmy.monster_id.Split(',');
                List<BattleArmyValue> list = new List<BattleArmyValue>();
                for (int j = 0; j < ids.Length; j++)
                {
                    if (ids[j] == "0" || ids[j] == string.Empty)
                        continue;
                    BattleArmyValue v = new BattleArmyValue();
                    v.hero_id = int.Parse(ids[j]);
                    v.pos = j + 1;
                    v.isBoss = xArmy.boss_id.IndexOf(ids[j]) != -1;
                    list.Add(v);
                }
                mEnemyArmys.Add(list);
            }
        }

        mOwnerArmys = value.heroes;
        mDifficulty = 0;

        SceneValue = new BattleSceneValue();
        SceneValue.name = dungeon.fire_scene;
        SceneValue.music = dungeon.fire_music;
        if (mEnemyArmys.Count == 1)
        {
            SceneValue.action = BattleSceneValue.Action.MOVE_ONE;
        }
        else if (mEnemyArmys.Count == 3)
        {
            SceneValue.action = BattleSceneValue.Action.MOVE_THREE;
        }
        else
        {
            SceneValue.action = BattleSceneValue.Action.MOVE_FOUR;
        }
        ModuleManager.Show("Battle", null, true);
    }

    /// <summary>
    /// Same wave building as the dungeon path, but the entrance action is always MOVE_THREE
    /// whatever the wave count.
    /// </summary>
    public void StartBattle(BattleEliteValue value)
    {
        Type = BattleType.Elite;
        mParameter = value;
        IsBattle = true;

        XmlEliteDungeon elite = XmlModel.Get<XmlEliteDungeon>(value.eliteID);
        string[] armys = elite.army_ids_simple.Split(',');
        WaveMax = armys.Length;
        NodeName = elite.name;

        mEnemyArmys = new List<List<BattleArmyValue>>();
        for (int i = 0; i < armys.Length; i++)
        {
            if (armys[i] == string.Empty)
                continue;
            XmlArmy xArmy = XmlModel.Get<XmlArmy>(armys[i]);
            if (xArmy != null)
            {
                string[] ids = xArmy.monster_id.Split(',');
                List<BattleArmyValue> list = new List<BattleArmyValue>();
                for (int j = 0; j < ids.Length; j++)
                {
                    if (ids[j] == "0" || ids[j] == string.Empty)
                        continue;
                    BattleArmyValue v = new BattleArmyValue();
                    v.hero_id = int.Parse(ids[j]);
                    v.pos = j + 1;
                    v.isBoss = xArmy.boss_id.IndexOf(ids[j]) != -1;
                    list.Add(v);
                }
                mEnemyArmys.Add(list);
            }
        }

        mOwnerArmys = value.heroes;
        mDifficulty = 3;

        SceneValue = new BattleSceneValue();
        SceneValue.name = elite.fire_scene;
        SceneValue.music = elite.fire_music;
        SceneValue.action = BattleSceneValue.Action.MOVE_THREE;
        ModuleManager.Show("Battle", null, true);
    }

    /// <summary>
    /// tower_army is a flat list of hero ids forming one wave, with position index + 1. There is no
    /// "0" skip here, so every entry must parse as an int.
    /// </summary>
    public void StartBattle(BattleTowerValue value)
    {
        Type = BattleType.Tower;
        mParameter = value;
        IsBattle = true;

        XmlTower tower = XmlModel.Get<XmlTower>(value.floor);
        string[] armys = tower.tower_army.Split(',');
        // When the first entry is empty, mEnemyArmys is not assigned and keeps its previous value,
        // which is null after FinishBattle. WaveMax is not set on this path.
        if (armys[0] != string.Empty)
        {
            List<BattleArmyValue> list = new List<BattleArmyValue>();
            for (int i = 0; i < armys.Length; i++)
            {
                BattleArmyValue v = new BattleArmyValue();
                v.hero_id = int.Parse(armys[i]);
                v.pos = i + 1;
                list.Add(v);
            }
            mEnemyArmys = new List<List<BattleArmyValue>>();
            mEnemyArmys.Add(list);
        }

        mOwnerArmys = BuildFormationArmy();
        mDifficulty = 3;

        SceneValue = new BattleSceneValue();
        SceneValue.name = tower.use_bg;
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
        ModuleManager.Show("Battle", null, true);
    }

    /// <summary>
    /// No waves are built locally. The (14,6) reply reaches PlaceBattleCallback, which builds both
    /// sides from the reply's cards and shows the module.
    /// </summary>
    public void StartBattle(BattleArenaValue value)
    {
        Type = BattleType.Arena;
        mParameter = value;
        IsBattle = true;

        SceneValue = new BattleSceneValue();
        SceneValue.name = "daochangnei";
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_NONE;

        ASObject param = new ASObject();
        param["order_num"] = value.order_num;
        param["opponentid"] = value.opponentid;
        mSocketManager.PushMessage(14, 6, param);
    }

    /// <summary>
    /// Like Arena, but sends (16,3) with the fragment and steal fields taken from the parameter.
    /// </summary>
    public void StartBattle(BattleSnatchValue value)
    {
        Type = BattleType.Snatch;
        mParameter = value;
        IsBattle = true;

        SceneValue = new BattleSceneValue();
        SceneValue.name = "daochangnei";
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_NONE;

        ASObject param = new ASObject();
        param["fragmentid"] = value.fragmentid;
        param["steal_type"] = value.steal_type;
        param["steal_id"] = value.steal_id;
        mSocketManager.PushMessage(16, 3, param);
    }

    /// <summary>
    /// Like Arena, but sends (30,2) with region, page and page position.
    /// </summary>
    public void StartBattle(BattlePeentoValue value)
    {
        Type = BattleType.Peento;
        mParameter = value;
        IsBattle = true;

        SceneValue = new BattleSceneValue();
        SceneValue.name = "tianjian";
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_NONE;

        ASObject param = new ASObject();
        param["region_id"] = value.region_id;
        param["page_id"] = value.page_id;
        param["page_pos"] = value.page_pos;
        mSocketManager.PushMessage(30, 2, param);
    }

    /// <summary>
    /// mParameter holds the userid string itself rather than a value object.
    /// </summary>
    public void StartFriendBattle(string userid)
    {
        Type = BattleType.Friend;
        mParameter = userid;
        IsBattle = true;

        SceneValue = new BattleSceneValue();
        SceneValue.name = "daochangnei";
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_NONE;

        ASObject param = new ASObject();
        param["df_userid"] = userid;
        mSocketManager.PushMessage(13, 10, param);
    }

    /// <summary>
    /// mParameter is not set here, and the request has no payload. BuildEnemyArmy flags every unit
    /// of the reply's enemy as a boss.
    /// </summary>
    public void StartBossBattle()
    {
        Type = BattleType.BOSS;
        IsBattle = true;

        SceneValue = new BattleSceneValue();
        SceneValue.name = "zhanchuan_huo";
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
        mSocketManager.PushMessage(17, 4, null);
    }

    public void StartDiaodaBattle()
    {
        Type = BattleType.Diaoda;
        IsBattle = true;

        SceneValue = new BattleSceneValue();
        SceneValue.name = "zhanchuan_huo";
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
        mSocketManager.PushMessage(18, 4, null);
    }

    /// <summary>
    /// The level is sent as type_level to (33,6).
    /// </summary>
    public void StartHellBattle(int level)
    {
        Type = BattleType.Hell;
        IsBattle = true;

        SceneValue = new BattleSceneValue();
        SceneValue.name = "zhizhixiong";
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_NONE;

        ASObject param = new ASObject();
        param["type_level"] = level;
        mSocketManager.PushMessage(33, 6, param);
    }

    /// <summary>
    /// The caller's ASObject is forwarded unchanged as the payload. The reply's enemy units are all
    /// flagged as bosses.
    /// </summary>
    public void StartDragonBattle(ASObject obj)
    {
        Type = BattleType.Dragon;
        IsBattle = true;

        SceneValue = new BattleSceneValue();
        SceneValue.name = "starspace";
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
        mSocketManager.PushMessage(9, 42, obj);
    }

    /// <summary>
    /// Uses the same (20,1) command as StartReportBattle; only Type and the scene differ.
    /// </summary>
    public void StartDiamondBattle(ASObject obj)
    {
        Type = BattleType.Diamond;
        IsBattle = true;

        SceneValue = new BattleSceneValue();
        SceneValue.name = "jiulouwai";
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_NONE;
        mSocketManager.PushMessage(20, 1, obj);
    }

    /// <summary>
    /// The floor is sent as floor_id to (4,23), which PlaceBattleCallback handles.
    /// </summary>
    public void StartExpedtionBattle(int floor)
    {
        Type = BattleType.Expedition;
        IsBattle = true;

        SceneValue = new BattleSceneValue();
        SceneValue.name = "hebian";
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_NONE;

        ASObject param = new ASObject();
        param["floor_id"] = floor;
        mSocketManager.PushMessage(4, 23, param);
    }

    /// <summary>
    /// Replays a stored battle by its key. Side detection in ParseBattleData still applies, so a
    /// report without the current user is shown from the attacker's side.
    /// </summary>
    public void StartReportBattle(string key)
    {
        Type = BattleType.Report;
        IsBattle = true;

        SceneValue = new BattleSceneValue();
        SceneValue.name = "daochangnei";
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_NONE;

        ASObject param = new ASObject();
        param["battle_key"] = key;
        mSocketManager.PushMessage(20, 1, param);
    }

    /// <summary>
    /// Differs from StartReportBattle only in using command (20,4).
    /// </summary>
    public void StartGroupWarReportBattle(string key)
    {
            Type = BattleType.Report;
            IsBattle = true;

            SceneValue = new BattleSceneValue();
            SceneValue.name = "daochangnei";
            SceneValue.music = "fight_bg1";
            SceneValue.action = BattleSceneValue.Action.MOVE_NONE;

            ASObject param = new ASObject();
            param["battle_key"] = key;
            mSocketManager.PushMessage(20, 4, param);
    }

    /// <summary>
    /// Builds three waves from teach entries 2, 19 and 30 without any server request. mOwnerArmys
    /// and WaveMax are not set here. DoBattle routes this type through DoGuideBattle.
    /// </summary>
    public void StartGuideOneBattle()
    {
        Type = BattleType.GuideOne;
        IsGuide = true;
        IsBattle = true;

        XmlTeach teach = XmlModel.Get<XmlTeach>(1);
        SceneValue = new BattleSceneValue();
        SceneValue.name = teach.sence_set;
        SceneValue.music = "fight_bg1";
        SceneValue.action = BattleSceneValue.Action.MOVE_GUIDE;

        XmlTeach[] teaches = new XmlTeach[]
        {
            XmlModel.Get<XmlTeach>(2),
            XmlModel.Get<XmlTeach>(19),
            XmlModel.Get<XmlTeach>(30)
        };
        mEnemyArmys = new List<List<BattleArmyValue>>();
        for (int i = 0; i < teaches.Length; i++)
        {
            string[] ids;
            // fight_m is used when maleorfe is not 1 or the user's sex is 1; otherwise fight_fe is
            // used. Only the part before the first '|' is read.
            if (teaches[i].maleorfe != 1 || mGlobalModel.User.sex == 1)
            {
                string v1 = teaches[i].fight_m.Split('|')[0];
                ids = v1.Split(',');
            }
            else
            {
                string v2 = teaches[i].fight_fe.Split('|')[0];
                ids = v2.Split(',');
            }

            List<BattleArmyValue> list = new List<BattleArmyValue>();
            for (int j = 0; j < ids.Length; j++)
            {
                // Each entry has the form "pos:heroId", so "3:1001" gives hero 1001 at position 3.
                // An entry without ':' would make id[1] throw.
                string[] id = ids[j].Split(':');
                BattleArmyValue v = new BattleArmyValue();
                v.hero_id = int.Parse(id[1]);
                v.pos = int.Parse(id[0]);
                // Only the third wave (i == 2) is flagged as a boss wave.
                v.isBoss = i == 2;
                list.Add(v);
            }
            mEnemyArmys.Add(list);
        }
        ModuleManager.Show("Battle", null, true);
    }

    /// <summary>
    /// Builds a fixed dungeon parameter that uses the current formation. Waves are built from the
    /// stronghold like the dungeon path, and then one extra wave from teach entry 61 is appended
    /// when it exists.
    /// </summary>
    public void StartGuideTwoBattle()
    {
        Type = BattleType.GuideTwo;
        IsGuide = true;
        IsBattle = true;

        BattleDungeonValue value = new BattleDungeonValue();
        value.dungeonID = 66001;
        value.npcID = 661001;
        value.armyType = 1;
        value.heroes = BuildFormationArmy();
        mParameter = value;
        mDifficulty = 1;

        XmlStronghold stronghold = XmlModel.Get<XmlStronghold>(661001);
        string[] armys = stronghold.army_ids_simple.Split(',');
        // Counts only the stronghold entries, not the wave appended from teach 61.
        WaveMax = armys.Length;
        NodeName = stronghold.name;

        mEnemyArmys = new List<List<BattleArmyValue>>();
        for (int i = 0; i < armys.Length; i++)
        {
            if (armys[i] == string.Empty)
                continue;
            XmlArmy xArmy = XmlModel.Get<XmlArmy>(armys[i]);
            if (xArmy != null)
            {
                string[] ids = xArmy.monster_id.Split(',');
                List<BattleArmyValue> list = new List<BattleArmyValue>();
                for (int j = 0; j < ids.Length; j++)
                {
                    if (ids[j] == "0" || ids[j] == string.Empty)
                        continue;
                    BattleArmyValue v = new BattleArmyValue();
                    v.hero_id = int.Parse(ids[j]);
                    v.pos = j + 1;
                    v.isBoss = xArmy.boss_id.IndexOf(ids[j]) != -1;
                    list.Add(v);
                }
                mEnemyArmys.Add(list);
            }
        }

        XmlTeach teach = XmlModel.Get<XmlTeach>(61);
        if (teach != null)
        {
            string[] enemyIds;
            if (teach.maleorfe != 1 || mGlobalModel.User.sex == 1)
            {
                string v1 = teach.fight_m.Split('|')[0];
                enemyIds = v1.Split(',');
            }
            else
            {
                string v2 = teach.fight_fe.Split('|')[0];
                enemyIds = v2.Split(',');
            }

            List<BattleArmyValue> enemyArmy = new List<BattleArmyValue>();
            for (int j = 0; j < enemyIds.Length; j++)
            {
                string[] id = enemyIds[j].Split(':');
                BattleArmyValue v = new BattleArmyValue();
                v.hero_id = int.Parse(id[1]);
                v.pos = int.Parse(id[0]);
                enemyArmy.Add(v);
            }
            mEnemyArmys.Add(enemyArmy);
        }

        mOwnerArmys = value.heroes;

        SceneValue = new BattleSceneValue();
        SceneValue.name = stronghold.fire_scene;
        SceneValue.music = stronghold.fire_music;
        SceneValue.action = BattleSceneValue.Action.MOVE_THREE;
        ModuleManager.Show("Battle", null, true);
    }

    /// <summary>
    /// Raises WaveIndex even when no wave is left, and returns null in that case. Remove deletes
    /// the first occurrence, which is index 0 here.
    /// </summary>
    public List<BattleArmyValue> GetNextEnemyArmy()
    {
        WaveIndex++;
        if (mEnemyArmys != null && mEnemyArmys.Count > 0)
        {
            List<BattleArmyValue> army = mEnemyArmys[0];
            mEnemyArmys.Remove(army);
            return army;
        }
        return null;
    }

    /// <summary>
    /// Returns the live list, not a copy, so callers share it with this model until FinishBattle
    /// sets it to null.
    /// </summary>
    public List<BattleArmyValue> GetOwnerArmy()
    {
        return mOwnerArmys;
    }

    /// <summary>
    /// Returns null past the end of mCourses or for an entry cleared by RemoveCourse. Null entries
    /// still advance ActionIndex, so each one yields null exactly once.
    /// </summary>
    public BattleCourseValue GetNextCourse()
    {
        BattleCourseValue course = null;
        if (mCourses != null && mCourses.Length > ActionIndex)
        {
            course = mCourses[ActionIndex ++];
            // Missing update arrays are replaced with empty ones, so consumers can loop over them
            // without null checks.
            if (course != null && course.killer_update == null)
            {
                course.killer_update = new BattleActionValue[0];
            }
            if (course != null && course.be_killer_update == null)
            {
                course.be_killer_update = new BattleActionValue[0];
            }
        }
        return course;
    }

    /// <summary>
    /// Fills only Dungeon and Elite battles, and returns an empty list for every other type. For
    /// example, silver 120, soul 0 and two rewards give coin_silver 120 plus two "spoils" entries
    /// of value 1.
    /// </summary>
    public List<BattleDropoutValue> GetDropout()
    {
        List<BattleDropoutValue> dropouts = new List<BattleDropoutValue>();
        if (RewardValue != null)
        {
            if (Type == BattleType.Dungeon || Type == BattleType.Elite)
            {
                if (RewardValue.silver > 0)
                {
                    BattleDropoutValue s = new BattleDropoutValue();
                    s.type = "coin_silver";
                    s.value = RewardValue.silver;
                    dropouts.Add(s);
                }

                if (RewardValue.soul > 0)
                {
                    BattleDropoutValue s = new BattleDropoutValue();
                    s.type = "soul";
                    s.value = RewardValue.soul;
                    dropouts.Add(s);
                }

                if (RewardValue.rewards != null)
                {
                    for (int i = 0; i < RewardValue.rewards.Count; i++)
                    {
                        BattleDropoutValue s = new BattleDropoutValue();
                        s.type = "spoils";
                        s.value = 1;
                        dropouts.Add(s);
                    }
                }
            }
        }
        return dropouts;
    }

    /// <summary>
    /// Stops at the first matching node. The action is returned only on a first fight at army type
    /// 1; otherwise the loop breaks and the result is -1, as it is for unlisted nodes.
    /// </summary>
    public int FindGuideAction(int npcID)
    {
        for (int i = 0; i < GuideNode.Length; i++)
        {
            if (GuideNode[i] == npcID)
            {
                DungeonModel dungeonModel = ModelManager.GetModel<DungeonModel>();
                if (dungeonModel.IsFirstFightTheNode(npcID, 1))
                {
                    return GuideAction[i];
                }
                break;
            }
        }
        return -1;
    }

    /// <summary>
    /// Clears only the first entry with the given round, so duplicate rounds need one call each.
    /// The array length stays the same, so ActionIndex keeps pointing at the same position.
    /// </summary>
    public void RemoveCourse(int round)
    {
        if (mCourses == null)
            return;
        for (int i = 0; i < mCourses.Length; i++)
        {
            // Entries left null by an earlier RemoveCourse call are passed over.
            if (mCourses[i] != null && mCourses[i].round == round)
            {
                mCourses[i] = null;
                break;
            }
        }
    }

    /// <summary>
    /// Sends the request for the current wave of locally built battles. Heroes go in as "a" + pos,
    /// so hero 5003 at pos 2 becomes "a2" = 5003. Dungeon and GuideTwo read heroes from the
    /// parameter, while Activity/Money and Elite read mOwnerArmys.
    /// </summary>
    public void DoBattle()
    {
        ASObject param = new ASObject();
        if (Type == BattleType.Dungeon)
        {
            BattleDungeonValue value = mParameter as BattleDungeonValue;
            for (int i = 0; i < value.heroes.Count; i++)
            {
                param["a" + value.heroes[i].pos] = value.heroes[i].hero_id;
            }
            param["dungeon_id"] = value.dungeonID;
            param["npc_id"] = value.npcID;
            param["type_army"] = value.armyType;
            param["wave"] = WaveIndex;
            param["token"] = string.Empty;
            mSocketManager.PushMessage(4, 2, param);
        }
        else if (Type == BattleType.Activity || Type == BattleType.Money)
        {
            BattleActivityDungeonValue value = mParameter as BattleActivityDungeonValue;
            for (int i = 0; i < mOwnerArmys.Count; i++)
            {
                param["a" + mOwnerArmys[i].pos] = mOwnerArmys[i].hero_id;
            }
            param["dungeon_id"] = value.dungeonID;
            param["wave"] = WaveIndex;
            param["token"] = string.Empty;
            mSocketManager.PushMessage(4, 13, param);
        }
        else if (Type == BattleType.Elite)
        {
            BattleEliteValue value = mParameter as BattleEliteValue;
            for (int i = 0; i < mOwnerArmys.Count; i++)
            {
                param["a" + mOwnerArmys[i].pos] = mOwnerArmys[i].hero_id;
            }
            param["wave"] = WaveIndex;
            param["elite_id"] = value.eliteID;
            mSocketManager.PushMessage(4, 5, param);
        }
        else if (Type == BattleType.Tower)
        {
            BattleTowerValue value = mParameter as BattleTowerValue;
            param["cur"] = value.floor;
            mSocketManager.PushMessage(8, 3, param);
        }
        else if (Type == BattleType.GuideOne)
        {
            // GuideOne asks for its wave through DoGuideBattle, and GuideBattleCallback handles
            // the reply.
            DoGuideBattle(WaveIndex);
        }
        else if (Type == BattleType.GuideTwo)
        {
            BattleDungeonValue value = mParameter as BattleDungeonValue;
            // On the first wave only, a (4,7) message carrying the dungeon identifiers is sent
            // before the regular (4,2) request.
            if (WaveIndex == 1)
            {
                ASObject p = new ASObject();
                p["dungeon_id"] = value.dungeonID;
                p["npc_id"] = value.npcID;
                p["type_army"] = value.armyType;
                mSocketManager.PushMessage(4, 7, p);
            }
            for (int i = 0; i < value.heroes.Count; i++)
            {
                param["a" + value.heroes[i].pos] = value.heroes[i].hero_id;
            }
            param["dungeon_id"] = value.dungeonID;
            param["npc_id"] = value.npcID;
            param["type_army"] = value.armyType;
            param["wave"] = WaveIndex;
            param["token"] = string.Empty;
            mSocketManager.PushMessage(4, 2, param);
        }
        else
        {
            // Server-driven types already hold their parsed result, so the start is announced at
            // once with a null payload.
            NotifyAnObserver("BattleStart", null);
        }
    }

    /// <summary>
    /// Sends the user id and wave to (1,5), whose reply is routed to GuideBattleCallback.
    /// </summary>
    public void DoGuideBattle(int wave)
    {
        ASObject param = new ASObject();
        param["user_id"] = mGlobalModel.User.id;
        param["wave"] = wave;
        mSocketManager.PushMessage(1, 5, param);
    }

    /// <summary>
    /// The detail argument is ignored. The uint parameter lets this method be passed as the Alert
    /// callback in the reply handlers.
    /// </summary>
    public void ErrorBattle(uint detail)
    {
        NotifyAnObserver("BattleError", BattleResult.Error);
    }

    /// <summary>
    /// Observers are notified before the reset, so they can still read Result and the rest of the
    /// battle state. mDifficulty, WaveMax, RoundCount, IsAttacker and the time settings survive the
    /// reset.
    /// </summary>
    public void FinishBattle()
    {
        NotifyAnObserver("BattleFinish", Result);

        Result = BattleResult.Error;
        Type = BattleType.None;
        mParameter = null;
        mCourses = null;
        mOwnerCards = null;
        mEnemyCards = null;
        mOwnerArmys = null;
        mEnemyArmys = null;
        OwnerUser = null;
        EnemyUser = null;
        RewardValue = null;
        SceneValue = null;
        Key = null;
        IsGuide = false;
        IsLevelup = false;
        IsBattle = false;
        ActionIndex = 0;
        WaveIndex = 0;
        NodeName = string.Empty;
    }
}
