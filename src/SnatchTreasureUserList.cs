public class SnatchTreasureUserList
{
	public int id;		//该用户ID
	public string name;		//被抢英雄的名字
	/// <summary>
	/// 1 is low chance, 2 high chance, 3 sure win and 4 mystery.
	/// </summary>
	public int steal_type;		//抢宝物类型 1.低概率 2.高概率 3.必胜 4.神秘
	public int level;			//被抢英雄的等级
	public string steal_chance_desc;		//"闯关成功率"
	public string hero;	    //被抢英雄
	public string fn;		//战力
}
