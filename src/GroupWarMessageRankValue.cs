/**
 * 战报连斩排行
 */
public class GroupWarMessageRankValue
{
    /// <summary>
    /// One entry in the kill-streak ranking of a report.
    /// </summary>
    public string family_name; // 所在家族名称
    public string platformid;  // 所在平台
    public int score;          // 积分
    public int cur_num;        // 当前连斩次数
    public int max_num;        // 最大连斩次数
    public int kill_num;       // 当前战报中杀人数
    public string nickname;    // 玩家当前在本服的昵称
    public int rank;           // 排名
}
