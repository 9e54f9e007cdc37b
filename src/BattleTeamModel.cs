/*
 * Holds the state of one team battle. Each Start method records a scene and battle type, then
 * sends a request over the socket. The registered callback parses the reply into per-side users,
 * per-channel card and course queues, rounds and rewards, then shows the BattleTeam module. The
 * view drains this state through GetCard and GetNextCourse, which remove the entry they return, so
 * each card and course is handed out once; AddBackupCourse puts one course back in front of a
 * channel. Owner means whichever side holds the local user. Clear drops the parsed data but keeps
 * the scene value, type and attacker flag.
 */
using System.Collections.Generic;

public class BattleTeamModel : Model
{
    // 攻守単位
    private List<BattleTeamUserValue> mOwnerUsers;
    /// <summary>
    /// Owner lists hold the local user's side and Enemy lists the other side, whichever of the two
    /// attacked.
    /// </summary>
    private List<BattleTeamUserValue> mEnemyUsers;
    /// <summary>
    /// Card lists are indexed by channel first, then hold that side's cards in reply order.
    /// </summary>
    private List<List<BattleCardValue>> mOwnerCards;
    private List<List<BattleCardValue>> mEnemyCards;

    // 狀態列表
    private List<List<BattleTeamChannelValue>> mChannels;
    /// <summary>
    /// Per-channel queues read by GetNextCourse; after parsing there is one list per channel, three
    /// in all.
    /// </summary>
    private List<List<BattleCourseValue>> mCourses;
    private List<BattleTeamRoundValue> mRounds;

    // 支奨列表
    private List<ResourceValue> mRewards;

    // 戦闘後処理
    private BattleCourseValue[] mBackupCourse;
    private BattleTeamRewardValue mRewardValue;

    // 戦闘シーン
    private BattleSceneValue mSceneValue;

    // 戦闘種類
    private BattleTeamType mType;

    // 自分要求戦闘
    private bool mIsAttacker;

    // 通信管理
    private SocketManager mSocketManager;

    /// <summary>
    /// All three protocols decode into BattleTeamFightValue and share BattleCallback, so dragon,
    /// dungeon and report battles go through the same parsing.
    /// </summary>
    public BattleTeamModel()
    {
        mSocketManager = SocketManager.GetInstance();

        mSocketManager.RegisterProtocol(9, 38, typeof(BattleTeamFightValue));
        mSocketManager.RegisterProtocol(20, 2, typeof(BattleTeamFightValue));
        mSocketManager.RegisterProtocol(20, 3, typeof(BattleTeamFightValue));

        mSocketManager.RegisterCallback(9, 38, BattleCallback, true);
        mSocketManager.RegisterCallback(20, 2, BattleCallback, true);
        mSocketManager.RegisterCallback(20, 3, BattleCallback, true);
    }

    private void BattleCallback(ASObject response, ASObject request)
    {
        BattleTeamFightValue data = response["data"] as BattleTeamFightValue;

        // On a failed action result the message is shown only when status is 0. Nothing is parsed,
        // so the previous model state stays and the module is not shown.
        if (!ActionResult.Check(data.actionResult))
        {
            if (data.actionResult.status == 0)
            { 
                LabelAlert.Show(data.actionResult.msg);
            }
            return;
        }
        // Parsing runs before the module is shown, so the new data is in place when it opens.
        ParseBattleData(data);
        ModuleManager.Show("BattleTeam");
    }

    private void ParseBattleData(BattleTeamFightValue data)
    {
        UserValue user = GlobalModel.GetUser();

        // 自分か確認
        mIsAttacker = false;
        // The local user counts as attacker when their id, as a string, matches any attacking
        // entry; otherwise the user is treated as defender.
        for(int i = 0; i < data.teamInfo.akinfo.Length; i++)
        {
            if (data.teamInfo.akinfo[i].userid == user.id.ToString())
            {
                mIsAttacker = true;
                break;
            }
        }

        // 奨励品リスト追加
        mRewards = new List<ResourceValue>();
        if (data.rewardinfo != null) 
        {
            mRewards.AddRange(data.rewardinfo);
        }

        // 戦闘結果リスト追加
        mRewardValue = new BattleTeamRewardValue();
        mRewardValue.silver = data.silver;
        mRewardValue.exp = data.getexp;
        mRewardValue.soul = data.hero_soul;
        // AddReward filters the same array: exp-type entries are added to exp on top of getexp,
        // and the ids GetDragon looks for are left out. So mRewards and mRewardValue.rewards can
        // differ.
        mRewardValue.AddReward(data.rewardinfo);

        // 戦闘単位リスト追加
        if (mIsAttacker)
        {
            mOwnerUsers = new List<BattleTeamUserValue>(data.teamInfo.akinfo);
            mEnemyUsers = new List<BattleTeamUserValue>(data.teamInfo.dfinfo);
            // For an attacker, win == 1 maps to result value 1 and anything else to 2. The
            // defender branch maps win == 2 to 1, so the same reply gives opposite results for the
            // two sides.
            mRewardValue.result = (BattleResult) (data.win == 1 ? 1 : 2);
        }
        else
        {
            mOwnerUsers = new List<BattleTeamUserValue>(data.teamInfo.dfinfo);
            mEnemyUsers = new List<BattleTeamUserValue>(data.teamInfo.akinfo);
            mRewardValue.result = (BattleResult)(data.win == 2 ? 1 : 2);
        }

        // 状態値リスト
        mChannels = new List<List<BattleTeamChannelValue>>();
        // Three lists are created up front, so channel indexes 0–2 are valid even when channelOne,
        // channelTwo or channelThree is missing.
        mChannels.Add(new List<BattleTeamChannelValue>());
        mChannels.Add(new List<BattleTeamChannelValue>());
        mChannels.Add(new List<BattleTeamChannelValue>());
        if (data.teamInfo.channelOne != null) 
        {
            mChannels[0].AddRange(data.teamInfo.channelOne);
        }
        if (data.teamInfo.channelTwo != null) 
        {
            mChannels[1].AddRange(data.teamInfo.channelTwo);
        }
        if (data.teamInfo.channelThree != null) 
        {
            mChannels[2].AddRange(data.teamInfo.channelThree);
        }

        // ラウンド結果リスト
        mRounds = new List<BattleTeamRoundValue>();
        mRounds.AddRange(data.teamInfo.battleRoundInfo);

        // 戦闘結果行動リスト作成
        mBackupCourse = new BattleCourseValue[3];
        mCourses = new List<List<BattleCourseValue>>();
        mOwnerCards = new List<List<BattleCardValue>>();
        mEnemyCards = new List<List<BattleCardValue>>();
        // For each channel, every entry adds its result courses in order and its side's cards. A
        // null army still adds one null slot, so GetCard returns null for that entry instead of
        // skipping it.
        for (int i = 0; i < mChannels.Count; i++)
        {
            mCourses.Add(new List<BattleCourseValue>());
            mOwnerCards.Add(new List<BattleCardValue>());
            mEnemyCards.Add(new List<BattleCardValue>());
            for (int j = 0; j < mChannels[i].Count; j++)
            {
                BattleInfoValue info = mChannels[i][j].battleInfo;
                // Armies are swapped by side the same way as the users, so Owner cards always
                // belong to the local user's side.
                BattleCardValue[] owner = mIsAttacker ? info.akArmy : info.dfArmy;
                BattleCardValue[] enemy = mIsAttacker ? info.dfArmy : info.akArmy;
                if (info.result != null)
                {
                    mCourses[i].AddRange(info.result);
                }
                if (owner != null)
                {
                    mOwnerCards[i].AddRange(owner);
                }
                else
                {
                    mOwnerCards[i].Add(null);
                }
                if (enemy != null)
                {
                    mEnemyCards[i].AddRange(enemy);
                }
                else
                {
                    mEnemyCards[i].Add(null);
                }

                // An entry whose action is 3 gets an extra course after its results, with action
                // -1 and empty update arrays, which the course queue then hands out like any
                // other.
                if (mChannels[i][j].action == 3)
                {
                    BattleCourseValue cource = new BattleCourseValue();
                    cource.action = -1;
                    cource.be_killer_update = new BattleActionValue[0];
                    cource.killer_update = new BattleActionValue[0];
                    mCourses[i].Add(cource);
                }
            }
        }
    }

    public BattleTeamRewardValue RewardValue
    {
        get
        {
            return mRewardValue;
        }
    }
    public BattleSceneValue SceneValue
    {
        get
        {
            return mSceneValue;
        }
    }

    public List<BattleTeamRoundValue> Rounds
    {
        get
        {
            return mRounds;
        }
    }

    public BattleTeamType Type
    {
        get
        {
            return mType;
        }
    }

    /// <summary>
    /// 龍ドロップ
    /// </summary>
    /// <returns></returns>
    public ResourceValue GetDragon()
    {
        // Returns the first reward with bid 9 and id in 99913–99919 inclusive, or null. It reads
        // mRewards, which keeps these entries, because AddReward drops them from the reward value.
        // It needs a parsed battle, as Clear sets mRewards to null.
        for (int i = 0; i < mRewards.Count; i++)
        {
            if (mRewards[i].bid != 9) continue;
            if (mRewards[i].id >= 99913 && mRewards[i].id <= 99919)
            {
                return mRewards[i];
            }
        }
        return null;
    }

    /// <summary>
    /// カード取得
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="dir"></param>
    /// <returns></returns>
    public BattleCardValue GetCard(int channel, BattleDirection dir)
    {
        // Removes and returns the front card of the channel for the given side. It returns null
        // when no battle is parsed, the channel is past the end or the queue is empty, and also
        // for a null placeholder slot.
        List<List<BattleCardValue>> cards = (dir == BattleDirection.Owner) ? mOwnerCards : mEnemyCards;
        if (cards == null) return null;
        if (channel >= cards.Count) return null;
        if (cards[channel].Count == 0) return null;
        BattleCardValue card = cards[channel][0];
        cards[channel].RemoveAt(0);
        return card;
    }

    /// <summary>
    /// 名前取得
    /// </summary>
    /// <param name="userid"></param>
    /// <param name="dir"></param>
    /// <returns></returns>
    public BattleTeamUserValue GetUser(string userid, BattleDirection dir)
    {
        // Linear search by user id within the chosen side; null when not found.
        List<BattleTeamUserValue> users = dir == BattleDirection.Owner ? mOwnerUsers : mEnemyUsers;
        for (int i = 0; i < users.Count; i++)
        {
            if (users[i].userid == userid)
            {
                return users[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 対決情報取得
    /// </summary>
    /// <param name="userid1"></param>
    /// <param name="userid2"></param>
    /// <returns></returns>
    public int GetBattleOrder(string userid1, string userid2)
    {
        // Returns the index of the first round whose first two users are the given pair in either
        // order. For example, rounds [(A,B),(C,D)] with (D,C) give 1. It returns 99 when nothing
        // matches, and skips rounds with fewer than two users.
        for (int i = 0; i < mRounds.Count; i++)
        {
            if (mRounds[i].userinfo.Length < 2) continue;
            bool a = mRounds[i].userinfo[0].userid == userid1;
            bool b = mRounds[i].userinfo[1].userid == userid2;
            bool c = mRounds[i].userinfo[0].userid == userid2;
            bool d = mRounds[i].userinfo[1].userid == userid1;
            if ((a && b) || (c && d))
            {
                return i;
            }
            
        }
        return 99;
    }

    /// <summary>
    /// 方向を求めます
    /// </summary>
    /// <param name="userid"></param>
    /// <returns></returns>
    public BattleDirection GetDirection(string userid)
    {
        // Owner users are checked first; an id found on neither side is also reported as Enemy.
        for (int i = 0; i < mOwnerUsers.Count; i++)
        {
            if (mOwnerUsers[i].userid == userid)
            {
                return BattleDirection.Owner;
            }
        }
        for (int i = 0; i < mEnemyUsers.Count; i++)
        {
            if (mEnemyUsers[i].userid == userid)
            {
                return BattleDirection.Enemy;
            }
        }
        return BattleDirection.Enemy;
    }

    /// <summary>
    /// 戦闘結果を取得
    /// </summary>
    /// <param name="channel"></param>
    /// <returns></returns>
    public BattleCourseValue GetNextCourse(int channel)
    {
        // A course stored by AddBackupCourse wins and its slot is cleared, so it is returned once.
        // Otherwise the head of the channel queue is removed and returned, or null when the
        // channel is out of range or empty.
        BattleCourseValue course = null;

        if (channel >= mBackupCourse.Length) return course;
        if (mBackupCourse[channel] != null)
        {
            course = mBackupCourse[channel];
            mBackupCourse[channel] = null;
            return course;
        }

        if (channel >= mCourses.Count) return course;
        if (mCourses[channel].Count == 0) return course;
        course = mCourses[channel][0];
        mCourses[channel].RemoveAt(0);
        return course;
    }

    /// <summary>
    /// 戦闘結果をバックアップ
    /// </summary>
    /// <param name="channel"></param>
    /// <param name="value"></param>
    public void AddBackupCourse(int channel, BattleCourseValue value)
    {
        // Overwrites any course already held for the channel, so only one can be pushed back per
        // channel at a time; storing null cancels it.
        if (channel >= mBackupCourse.Length) return;
        mBackupCourse[channel] = value;
    }

    public void StartDragonBattle(ASObject args)
    {
        // Scene and type are set here before sending, because the reply callback does not set
        // them.
        mSceneValue = new BattleSceneValue();
        mSceneValue.music = "fight_bg1";
        mSceneValue.name = "chengbaowai";
        mType = BattleTeamType.Dragon;
        // Dragon battles pass the caller's arguments through unchanged, while the other two wrap a
        // battle key.
        mSocketManager.PushMessage(9, 38, args);
    }

    public void StartDungeonBattle(string key)
    {
        mSceneValue = new BattleSceneValue();
        mSceneValue.music = "fight_bg1";
        mSceneValue.name = "chengbaowai";
        mType = BattleTeamType.Dungeon;

        ASObject args = new ASObject();
        args["battle_key"] = key;
        mSocketManager.PushMessage(20, 2, args);
    }

    public void StartReportBattle(string key)
    {
        mSceneValue = new BattleSceneValue();
        mSceneValue.music = "fight_bg1";
        mSceneValue.name = "hebian";
        mType = BattleTeamType.TreasureMap;

        ASObject args = new ASObject();
        args["battle_key"] = key;
        mSocketManager.PushMessage(20, 3, args);
    }

    /// <summary>
    /// 戦闘終了
    /// </summary>
    public void Clear()
    {
        // After this, RewardValue and Rounds return null and GetCard returns null. GetUser,
        // GetDirection, GetBattleOrder, GetDragon and GetNextCourse need a new reply before they
        // are called.
        mOwnerUsers = null;
        mOwnerCards = null;
        mEnemyUsers = null;
        mEnemyCards = null;
        mChannels = null;
        mCourses = null;
        mRounds = null;
        mRewards = null;
        mBackupCourse = null;
        mRewardValue = null;
    }
}
