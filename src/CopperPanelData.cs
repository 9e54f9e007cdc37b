using System.Collections.Generic;
/// <summary>
/// 通知消息
/// </summary>
public class CopperMailVO{
	/// <summary>
	/// 消息字符串
	/// </summary>
	public string text;
	/// <summary>
	/// 战斗类型
	/// </summary>
	public string mtitle;
	/// <summary>
	/// 战斗序列化KEY
	/// </summary>
	public string battle_key;
	/// <summary>
	/// 时间
	/// </summary>
	public string time_str;
	/// <summary>
	/// 节点类型: 1.玩家名称点击 2.数字点击
	/// </summary>
	public int moreType;
}
/// <summary>
/// 系统消息
/// </summary>
public class CopperMsgVO{
	/// <summary>
	/// 消息字符串
	/// </summary>
	public string message;
	/// <summary>
	/// 时间
	/// </summary>
	public string time_str;
}
/// <summary>
/// 铜雀台页面内容
/// </summary>
public class CopperPageInfoVO{
    public int region_id;
    public int page_id;
    public int page_pos;
    public int end_time;
    public int own_time;
    public string nickname;
    public string family_name;
    public int level;
    public int people;
    public int cuser_id;
    public int overtime;
    public int gold;
    /// <summary>
    /// Flag pattern, matching the pattern field on guild info.
    /// </summary>
    public string pattern;// 军旗
   
    /// <summary>
    /// search and type are kept apart from the page display fields above.
    /// </summary>
    public int search;
    public int type;
}
/// <summary>
/// 铜雀台主面板内容
/// </summary>
public class CopperPanelVO{
	/// <summary>
	/// 1.获取其他是玩家的属性铜雀台 2.系统铜雀台
	/// </summary>
	public int id;
	/// <summary>
	/// 铜雀台信息列表
	/// </summary>
	public List<CopperPageInfoVO> list;
}
/// <summary>
/// 用户自己铜雀台
/// </summary>
public class CopperUserInfoVO{
    public int region_id;
    public int page_id;
    public int page_pos;
    public int is_sup;
    public int end_time;
    public int own_time;
    /// <summary>
    /// Holder's user id as used in battle, which may differ from a page's own id fields.
    /// </summary>
    public int cuser_id;//在战斗中对应的user_id
    public int overtime;
    public int gold;
    public int type;
}
