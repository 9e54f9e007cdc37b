/**
 * 积分情况
 */
public class GroupWarMessageSelfValue
{
    /// <summary>
    /// The viewing player's own kill-streak stats in a report.
    /// </summary>
    public string name;       // 我的名称
    public string platformid; // 我的平台
    public int max_num;       // 历史最大连斩数
    public int cur_num;       // 当前连斩数
    public int kill_num;      // 当前战报中杀人数
    public int order_num;     // 连斩排名
    public string nickname;   // 玩家当前在本服的昵称
}
