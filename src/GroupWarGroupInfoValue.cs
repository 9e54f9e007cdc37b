/// <summary>
/// Seat of one guild in a city fight.
/// </summary>
public class GroupWarGroupInfoValue
{

    public string platformid;       // 战斗阵营
    public string unique;           // 家族和平台标记唯一id
    public string family_name;      // 家族名称
    public string huid;             // 家族id
    public string pattern;          // 图腾
    public int cityid;              // 城池id
    /// <summary>
    /// Values run from 0 to 4 per the field's rule.
    /// </summary>
    public int pos;                 // 角色位置区别从0..4
    public int place;               // 座位号
    /// <summary>
    /// Only values 0, 1 and 2 are defined for this state.
    /// </summary>
    public int finish;              // 城池状态：0城池进攻ction；1城池结束；2城池出发前60秒
}
