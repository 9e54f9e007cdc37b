public class SnatchTreasureStartStealValue
{
	public int silver;		//碎银
	public int getexp;		//角色经验
	public string reward_info;	//显示的奖励
	public int get_frag;	//碎银对应的碎片ID
	public string battle_key;//战斗opt_obj
	/// <summary>
	/// 0 means a win and 1 a loss, the reverse of a true/false flag.
	/// </summary>
	public int win_flag;	//判断是否胜利 0胜利  1输
}
