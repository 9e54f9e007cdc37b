/// <summary>
/// 伺服器端推送大厅公告
/// </summary>
public class BoardsNewsInfoValue{
	public string title;
	public string content;
	public string enter_str;
	public string time_str;
	public string scope_str;
	public string rule_str;
	/// <summary>
	/// is_new is a string, not a bool or an int.
	/// </summary>
	public string is_new;
	/// <summary>
	/// Despite the _str suffix, detail_str is an array of BoardsRewardInfoValue, not a string.
	/// </summary>
	public BoardsRewardInfoValue[] detail_str;
	public int seri_id;
	public string reward;
	public int select;
}

public class BoardsRewardInfoValue{
	public string od;
	public string ow;
}
