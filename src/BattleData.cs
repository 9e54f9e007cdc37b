/*
 * Declares the protobuf messages a battle reply decodes into, plus client-side parameter and
 * reward holders. A BattleFightValue holds an ActionResult and a BattleInfoValue report: two
 * BattleUserValue sides, two BattleCardValue arrays, and BattleCourseValue steps that each carry
 * BattleActionValue updates. Team fights nest one level deeper: BattleTeamFightValue holds a
 * BattleTeamInfoValue whose channel entries each embed their own BattleInfoValue.
 * BattleRewardValue gathers ResourceValue rewards into an exp total and a list, and
 * CopyBattleTeamFightValue mirrors a BattleTeamRoundValue. The other types only hold fields.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// 战斗行为主子协议
/// </summary>
[ProtoContract]
public class BattleActionValue{
    /// <summary>
    /// The ProtoMember numbers are the wire tags each field is matched by, so changing or reusing
    /// one breaks decoding of messages already in that shape.
    /// </summary>
    [ProtoMember(1)]
    public string serverid;
    [ProtoMember(2)]
    public string userid;
    [ProtoMember(3)]
    public int hero_id;
    [ProtoMember(4)]
    public int rageCur;
    [ProtoMember(5)]
    public int rageChange;
    /// <summary>
    /// isBao through isDie arrive as strings rather than bools, so any test on them compares text.
    /// </summary>
    [ProtoMember(6)]
    public string isBao;
    [ProtoMember(7)]
    public string isFan;
    [ProtoMember(8)]
    public string isBi;
    [ProtoMember(9)]
    public string isDang;
    [ProtoMember(10)]
    public string isDie;
    [ProtoMember(11)]
    public int killNum;
    [ProtoMember(12)]
    public string buff;
    [ProtoMember(13)]
    public int action;
    [ProtoMember(14)]
    public int currentRage;
    [ProtoMember(15)]
    public int currentHp;
}
/// <summary>
/// 战斗奖励信息
/// </summary>
public class BattleRewardValue{
    /// <summary>
    /// Carries no ProtoContract, unlike the messages around it, so protobuf-net does not decode it
    /// as a message.
    /// </summary>
    public BattleType type;

    public string leftName;
    public string rightName;
    public int leftAbility;
    public int rightAbility;
    

    public string firstName;

    public string leftServerid;
    public string rightServerid;

    public ResourceValue leftReward;
    public ResourceValue rightReward;
    
    public string enemyID;//怪物的ID
    public string node;

    public int difficulty;//难度系数

    public int silver;
    public int exp;
    public int soul;
    public int fragment;

    //军需
    public int prestige;

    public int damage;
    public BattleResult result;
    
    /// <summary>
    /// Neither list is created here, so rewards must be assigned before AddReward or GetRewrd runs,
    /// or those calls throw.
    /// </summary>
    public List<ResourceValue> rewards;
    
    public List<ResourceValue> otherRewards;

    /// <summary>
    /// Linear scan that returns the first entry whose id matches, or null when none does. With
    /// duplicate ids, later entries are never reached.
    /// </summary>
    public ResourceValue GetRewrd(int id) {
        for(int a = 0; a < rewards.Count; a++) {
            if(rewards[a].id == id) {
                return rewards[a];
            }
        }
        return null;
    }

    /// <summary>
    /// The exp check comes before the id check, so an exp reward is added to exp even when its id
    /// is 0. Any other reward with id 0 is dropped. Example: adding {ctype exp, num 50} and then
    /// {id 3} raises exp by 50 and leaves one entry in rewards.
    /// </summary>
    public void AddReward(ResourceValue reward) {
        if(reward == null) {
            return;
        }
        if(reward.ctype == "exp") {
            exp += reward.num;
            return;
        }

        if(reward.id == 0) {
            return;
        }

        rewards.Add(reward);
    }

    /// <summary>
    /// A null array is ignored, and null elements are skipped by the single-reward overload, so
    /// arrays with gaps are accepted.
    /// </summary>
    public void AddReward(ResourceValue[] list) {
        if(list == null) {
            return;
        }
        for(int a = 0; a < list.Length; a++) {
            AddReward(list[a]);
        }
    }
}
/// <summary>
/// 战斗行为主子协议
/// </summary>
[ProtoContract]
public class BattleCardValue{
    [ProtoMember(1)]
    public int hero_id;
    [ProtoMember(2)]
    public int hp;
    [ProtoMember(3)]
    public int rage;
    [ProtoMember(4)]
    public int pos;
    [ProtoMember(5)]
    public int status;
    [ProtoMember(6)]
    public int hero_relive;
    /// <summary>
    /// hp, remain_hp and maxHp are three separate integers, and nothing here keeps them consistent.
    /// </summary>
    [ProtoMember(7)]
    public int remain_hp;
    [ProtoMember(8)]
    public string userid;
    [ProtoMember(9)]
    public int awakenLv;
    [ProtoMember(10)]
    public int maxHp;
}
/// <summary>
/// 战斗过程
/// </summary>
[ProtoContract]
public class BattleCourseValue{
    [ProtoMember(1)]
    public string operServerid;
    [ProtoMember(2)]
    public string operId;
    [ProtoMember(3)]
    public string targetServerid;
    [ProtoMember(4)]
    public string targetId;
    [ProtoMember(5)]
    public int round;
    [ProtoMember(6)]
    public int hero_id_att;
    [ProtoMember(7)]
    public int hero_skill;
    [ProtoMember(8)]
    public int hero_skill_big;
    [ProtoMember(9)]
    public int awake_skill;
    [ProtoMember(10)]
    public int flyHeroid;
    [ProtoMember(11)]
    public int action;
    /// <summary>
    /// Each step carries two separate arrays of BattleActionValue updates.
    /// </summary>
    [ProtoMember(12)]
    public BattleActionValue[] killer_update;
    [ProtoMember(13)]
    public BattleActionValue[] be_killer_update;
    //连携参数
    [ProtoMember(14)]
	public int link_age_num_oper;
    [ProtoMember(15)]
	public int link_age_num_target;
    [ProtoMember(16)]
	public int link_age_order;
    [ProtoMember(17)]
	public int link_age_skill_big;
    [ProtoMember(18)]
    public int link_age_skill_small;
}
/// <summary>
/// 战报信息
/// </summary>
[ProtoContract]
public class BattleInfoValue{
    /// <summary>
    /// Fields prefixed ak and df come in pairs: a BattleUserValue and a BattleCardValue array for
    /// each side.
    /// </summary>
    [ProtoMember(1)]
    public BattleUserValue akObj;
    [ProtoMember(2)]
    public BattleUserValue dfObj;

    [ProtoMember(3)]
    public BattleCardValue[] akArmy;
    [ProtoMember(4)]
    public BattleCardValue[] dfArmy;

    /// <summary>
    /// Despite its name, result holds the BattleCourseValue steps of the fight rather than an
    /// outcome value.
    /// </summary>
    [ProtoMember(5)]
    public BattleCourseValue[] result;

    //判断盟战的胜利方
    [ProtoMember(6)]
    public string btResult;

    //多少回合
    [ProtoMember(7)]
    public int rounds;

    //服务器战斗时间用
    [ProtoMember(8)]
    public int bTime;
    //服务器战报解析时间
    [ProtoMember(9)]
    public int fTime;
    //战斗总时间
    [ProtoMember(10)]
    public int allTime;

    //战斗唯一序列号
    [ProtoMember(11)]
    public string battle_key;

    //当前是攻方还是守方先手 (1：攻方先手，2：守方先手)
    [ProtoMember(12)]
    public int battle_first;
}
/// <summary>
/// 战斗后的服务器返回信息
/// </summary>
[ProtoContract]
public class BattleFightValue{
    /// <summary>
    /// ActionResult.Check returns false both for a null value here and for a failed one, so a
    /// missing actionResult reads as failure.
    /// </summary>
    [ProtoMember(1)]
    public ActionResult actionResult;

    //战报信息
    [ProtoMember(2)]
    public BattleInfoValue battleInfo;

    [ProtoMember(3)]
    public string battle_key;

    //奖励信息
    [ProtoMember(4)]
    public ResourceValue[] rewardInfo;

    //掉落信息（战斗结算阶段掉出来的东西）
    [ProtoMember(5)]
    public ResourceValue[] spoils;

    //战斗类型
    [ProtoMember(6)]
    public string battle_type;

    //战斗结果
    [ProtoMember(7)]
    public int win;

    //快速战斗，战斗序列相同
    [ProtoMember(8)]
    public int quick;
    
    //剩余血量
    [ProtoMember(9)]
    public BattleHeroValue[] herolist;
    
    //当前霸业进度
    [ProtoMember(10)]
    public int cur;
    //副本BOSS被击杀当前血量（万分比）
    [ProtoMember(11)]
    public int kill_hp;

    //本次战斗获得军需
    [ProtoMember(12)]
    public int get_prestige;

    /// <summary>
    /// The = 0 initializers match the protobuf default for int, so a field absent from the message
    /// reads as 0 either way.
    /// </summary>
    [ProtoMember(13)]
    public int silver = 0;
    [ProtoMember(14)]
    public int getexp = 0;
    [ProtoMember(15)]
    public int get_frag = 0;
    [ProtoMember(16)]
    public int hero_soul = 0;
    [ProtoMember(17)]
    public ResourceValue[] luckyinfo;

    /// <summary>
    /// Two-level star rewards: BattleHellRewardValue lists BattleHellRewardInfoValue entries, each
    /// pairing a star value with its own ResourceValue array.
    /// </summary>
    [ProtoMember(18)]
    public BattleHellRewardValue hellreward;
}

[ProtoContract]
public class BattleHellRewardValue{
    [ProtoMember(1)]
    public int section_star;
    [ProtoMember(2)]
    public BattleHellRewardInfoValue[] reward;
}

[ProtoContract]
public class BattleHellRewardInfoValue{
    [ProtoMember(1)]
    public int star;
    [ProtoMember(2)]
    public ResourceValue[] reward;
}

/// <summary>
/// 战报人物信息
/// </summary>
[ProtoContract]
public class BattleUserValue{
    [ProtoMember(1)]
    public string serverid;
    [ProtoMember(2)]
    public string userid;
    [ProtoMember(3)]
    public string nickName;
    [ProtoMember(4)]
    public int power;
    [ProtoMember(5)]
    public int campid;
    [ProtoMember(6)]
    public int link_age_show;
    //连携技能
    [ProtoMember(7)]
    public string skill_str;

    //！！！！老服的在目标场景里返回，新服的在战报信息里返回
    [ProtoMember(8)]
    public ResourceValue diamond;
}

/// <summary>
/// 副本战斗的类型参数
/// </summary>
public class BattleDungeonValue{
    /// <summary>
    /// BattleDungeonValue, BattleEliteValue and BattleActivityDungeonValue each keep their heroes
    /// as a List of BattleArmyValue.
    /// </summary>
    public int dungeonID;
    //小怪ID
    public int npcID;
    public int armyType;
    public List<BattleArmyValue> heroes;
}
/// <summary>
/// 精英怪战斗的类型参数
/// </summary>
public class BattleEliteValue{
    public int eliteID;
    public List<BattleArmyValue> heroes;
}
/// <summary>
/// 活动关战斗的类型参数
/// </summary>
public class BattleActivityDungeonValue{
    public int dungeonID;
    public List<BattleArmyValue> heroes;
}

/// <summary>
/// 副本战斗奖励的类型参数
/// </summary>
public class BattleDropoutValue{
    public string type;
    public int value;
}
/// <summary>
/// 战力信息的预备数据
/// </summary>
public class BattleArmyValue{
    /// <summary>
    /// Shares hero_id, status and pos with BattleHeroValue but adds isBoss and awakenLv, and is not
    /// a protobuf message.
    /// </summary>
    public int hero_id;
    public int status;
    public int pos;
    public bool isBoss;
    public int awakenLv;
}

/// <summary>
/// 战斗结果状态
/// </summary>
[ProtoContract]
public class BattleHeroValue{
    [ProtoMember(1)]
    public int hero_id;
    [ProtoMember(2)]
    public int status;
    [ProtoMember(3)]
    public int pos;
}

/// <summary>
/// 战斗后的服务器返回信息
/// </summary>
[ProtoContract]
public class BattleTeamFightValue{
    /// <summary>
    /// Tags differ from BattleFightValue for same-named fields, for example win is 6 here and 7
    /// there, so neither message can be decoded as the other.
    /// </summary>
    [ProtoMember(1)]
    public ActionResult actionResult;
    
    //战报信息
    [ProtoMember(2)]
    public BattleTeamInfoValue teamInfo;
    
    [ProtoMember(3)]
    public string battle_key;
    
    //奖励信息
    [ProtoMember(4)]
    public ResourceValue[] rewardinfo;
    
    //战斗类型
    [ProtoMember(5)]
    public string battle_type;
    
    //战斗结果
    [ProtoMember(6)]
    public int win;

    [ProtoMember(7)]
    public int silver = 0;
    [ProtoMember(8)]
    public int getexp = 0;
    [ProtoMember(9)]
    public int hero_soul = 0;
}

/// <summary>
/// 战斗过程
/// </summary>
[ProtoContract]
public class BattleTeamInfoValue{
    [ProtoMember(1)]
    public BattleTeamUserValue[] akinfo;
    [ProtoMember(2)]
    public BattleTeamUserValue[] dfinfo;
    /// <summary>
    /// Three separate channel arrays rather than one indexed collection, and each
    /// BattleTeamChannelValue embeds a full BattleInfoValue report.
    /// </summary>
    [ProtoMember(3)]
    public BattleTeamChannelValue[] channelOne;
    [ProtoMember(4)]
    public BattleTeamChannelValue[] channelTwo;
    [ProtoMember(5)]
    public BattleTeamChannelValue[] channelThree;
    /// <summary>
    /// Round summaries whose entries CopyBattleTeamFightValue.Copy can mirror.
    /// </summary>
    [ProtoMember(6)]
    public BattleTeamRoundValue[] battleRoundInfo;
    [ProtoMember(7)]
    public int win;
}

[ProtoContract]
public class BattleTeamUserValue{
    
    [ProtoMember(1)]
    public string serverid;
    [ProtoMember(2)]
    public string userid;
    [ProtoMember(3)]
    public string nickName;
    [ProtoMember(4)]
    public string accountid;
    [ProtoMember(5)]
    public int heroid;
    
    [ProtoMember(6)]
    public int channel;
}

[ProtoContract]
public class BattleTeamRoundValue{
    [ProtoMember(1)]
    public BattleTeamUserValue[] userinfo;
    [ProtoMember(2)]
    public string battleKey;
    [ProtoMember(3)]
    public int winSide;
}

[ProtoContract]
public class BattleTeamChannelValue{
    [ProtoMember(1)]
    public BattleTeamUserValue[] userInfo;
    [ProtoMember(2)]
    public int action;
    [ProtoMember(3)]
    public BattleInfoValue battleInfo;
}

/// <summary>
/// Client-side mirror of a BattleTeamRoundValue with an extra index that Copy never sets.
/// </summary>
public class CopyBattleTeamFightValue{
    public BattleTeamUserValue[] userinfo;
    public string battleKey;
    public int winSide;
    public int index;

    /// <summary>
    /// Assigns references, so userinfo shares the source array and edits to that array show through
    /// both objects. A null val throws before anything is copied.
    /// </summary>
    public void Copy(BattleTeamRoundValue val){
        userinfo = val.userinfo;
        battleKey = val.battleKey;
        winSide = val.winSide;
    }
}

/// <summary>
/// 演武场战斗数据
/// </summary>
public class BattleArenaValue{
    public int order_num;
    public int opponentid;
}
/// <summary>
/// 攻城掠地战斗
/// </summary>
public class BattlePeentoValue{
    public int region_id;
    public int page_id;
    public int page_pos;
}

/// <summary>
/// 霸龙塔战斗
/// </summary>
public class BattleTowerValue{
    public int floor;
}

public class BattleSnatchValue{
    public int fragmentid;
    public int steal_type;
    public int steal_id;
}
/// <summary>
/// 四个兄弟战斗（暂时）
/// </summary>
public class BattleSceneValue{
    public string name;
    public string music;

    //只是暂时的一个动作，为了兼容四个兄弟的单独表现，实为CardAction类
    public Action action;

    /// <summary>
    /// MOVE_ONE is 0 and later members count up implicitly, so MOVE_NONE is 3 and MOVE_GUIDE is 4.
    /// Inserting a member shifts every value after it.
    /// </summary>
    public enum Action{
        MOVE_ONE =0,
        MOVE_THREE,
        MOVE_FOUR,
        MOVE_NONE,
        MOVE_GUIDE
    }
}
