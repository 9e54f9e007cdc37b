/// <summary>
/// String keys for GroupWarModel notifications. Senders and observers match on these values through
/// AddObserver, RemoveObserver and NotifyAnObserver, so each value has to stay distinct.
/// GroupWarController uses INIT_SUCCEED, SIGN_SUCCEED, GET_SIGN_LIST_SUCCEED, GET_ADDITION_SUCCEED
/// and TIME_FINISH.
/// </summary>
public class GroupWarEventType
{
    /// <summary>
    /// Observed by GroupWarController, whose OnInitSucceed casts the payload to GroupWarValue.
    /// </summary>
    public const string INIT_SUCCEED = "InitSucceed";                               // 初始化完毕
    /// <summary>
    /// GroupWarController wraps this payload as an ICollection in a ListCollection for the sign
    /// list panel.
    /// </summary>
    public const string GET_SIGN_LIST_SUCCEED = "GetSignListSucceed";               // 获取报名家族列表成功
    public const string SIGN_SUCCEED = "SignSucceed";                               // 申请成功

    public const string REFRESH_SUCCEED = "RefreshSucceed";                         // 刷新成功
    /// <summary>
    /// GroupWarController reads this payload as GroupWarAdditionValue and checks order_num.
    /// </summary>
    public const string GET_ADDITION_SUCCEED = "GetAdditionSucceed";                // 获取上届属性加成

    public const string GET_PLAYER_RANK_SUCCEED = "GetPlayerRankSucceed";           // 获取奖励排行
    public const string GET_FAMILY_RANK_SUCCEED = "GetFamilyRankSucceed";

    public const string GET_PRELIMINARY_THREE_SUCCEED = "GetPreliminaryThreeSucceed"; // 获取本届预选前3名家族
    public const string GET_PRELIMINARY_REPORT_SUCCEED = "GetPreliminaryReportSucceed"; // 获取预选战报

    public const string GET_CITY_MASTER_SUCCEED = "GetCityMasterSucceed";           // 获取本届城主家族
    public const string GET_CITY_INFO_SUCCEED = "GetCityInfoSucceed";               // 获取城池信息
    public const string GET_CITY_FIGHT_SUCCEED = "GetCityFightSucceed";             // 获取城池报名状态

    public const string GET_STRONGHOLD_MASTER_SUCCEED = "GetStrongholdMasterSucceed";
    public const string GET_STRONGHOLD_INFO_SUCCEED = "GetStrongholdInfoSucceed";
    public const string GET_STRONGHOLD_SIGN_SUCCEED = "GetStrongholdSignSucceed";
    public const string GET_STRONGHOLD_FIGHT_SUCCEED = "GetStrongholdFightSucceed";
    public const string STRONGHOLD_SIGN_SUCCEED = "StrongholdSignSucceed";

    public const string GET_PALACE_MASTER_SUCCEED = "GetPalaceMasterSucceed";
    public const string GET_PALACE_INFO_SUCCEED = "GetPalaceInfoSucceed";
    public const string GET_PALACE_FIGHT_SUCCEED = "GetPalaceFightSucceed";
    public const string GET_PALACE_PARTY_SUCCEED = "GetPalacePartySucceed";
    public const string GET_PALACE_PARTY_REWARD_SUCCEED = "GetPalacePartyRewardSucceed";

    /// <summary>
    /// The value "GetRecordSucceed" does not repeat the constant's name. Observers match on the
    /// value, so code has to reference this constant rather than a string built from the name.
    /// </summary>
    public const string GET_BATTLE_RECORD_SUCCEED = "GetRecordSucceed";             // 获取战斗记录
    public const string GET_ALL_BATTLE_RECORD_SUCCEED = "GetAllBattleRecordSucceed";
    public const string GET_FAMILY_BATTLE_RECORD_SUCCEED = "GetFamilyBattleRecordSucceed";
    public const string GET_PLAYER_BATTLE_RECORD_SUCCEED = "GetPlayerBattleRecordSucceed";
    public const string GET_SEARCH_BATTLE_RECORD_SUCCEED = "GetSearchBattleRecordSucceed";

    public const string GET_STORE_SUCCEED = "GetStoreSucceed";
    public const string BUY_STORE_SUCCEED = "BuyStoreSucceed";
    public const string REFRESH_STORE_SUCCEED = "RefreshStoreSucceed";

    public const string GET_MESSAGE_SUCCEED = "GetMessageSucceed";
    public const string GET_CHAT_LIST_SUCCEED = "GetChatListSucceed";

    public const string MATCH_FINISH = "MatchFinish";                               // 单场比赛结束
    public const string SHAKE_SCENE = "ShakeScene";
    public const string CHECK_REPORT = "CheckReport";                               // 查看战报
    /// <summary>
    /// Sent by GroupWarController's TimerHandler with null data when its countdown reaches zero,
    /// just before it re-initialises the model.
    /// </summary>
    public const string TIME_FINISH = "TimeFinish";
}
