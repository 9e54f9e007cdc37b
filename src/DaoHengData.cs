/// <summary>
/// 武将列表
/// </summary>
public class DaoHengFood{
	/// <summary>
	/// Trailing numbers are sample values per field, e.g. max_stack 30 means up to 30 per stack.
	/// </summary>
	public int id;						// 紫色宝物 1
	public int item_id;					// 道具的唯一ID，服务器显示使用 10000
	public int major_type;				// 道具所属行为类型大类 11
	/// <summary>
	/// Declared int although the sample value is text.
	/// </summary>
	public int minor_type;				// 道具所属行为类型小类 train
	public int quality;					// 道具属性	1
	public int sell_able;				// 出售价		5
	public int max_stack;				// 最大叠加数 30
	public int award_exp;				// 道行经验奖励 4
	/// <summary>
	/// Count the player holds, not a static item property.
	/// </summary>
	public int num; 					// 背包有的数量
}
public class DaoHengImprovement
{
    public int index;           // 属性索引
    public int level;           // 对应级别的索引
    public string name;         // 属性名称
    public string value;        // 属性缩写名称
    /// <summary>
    /// bool here, while DaoHengHeroValue.is_on for the same meaning is int.
    /// </summary>
    public bool is_on;          // 是否第一个
}
/// <summary>
/// 高级界面列表数据
/// </summary>
public class DaoHengHeroValue{
	public int hero_id;
	public int race;
	public int quality;
	public int daoheng_lv;
	public int is_have;
	public int now_exp;
	public int need_exp;
	public string baoji;
	public int is_bj;
	//折叠
	public int activate;			// 是否激活
	public int is_on;				// 是否第一个
	public string buff;
	public int need_num;
	public int sliver;
}

/// <summary>
/// 快速行动列表页面
/// </summary>
public class DirectCheckValue{
	public DirectValue direct;
	/// <summary>
	/// UI selection state kept beside the data, not sent by the server.
	/// </summary>
	public bool isSelected;
}
public class DirectValue{
	public int etid;
	public int item_id;
	public int major_type;
	public int num;
	public bool isNew;
}
