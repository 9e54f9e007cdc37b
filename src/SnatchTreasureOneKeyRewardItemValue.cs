public class SnatchTreasureOneKeyRewardItemValue
{
	public int silver;			//碎银
	public int getexp;			//英雄当前经验
	//stone（石头）根据服务器传回的来显示
	//tactics（战法碎片）
	public ResourceValue[] reward_info;	
	/// <summary>
	/// 0 when the reward is not a treasure fragment.
	/// </summary>
	public int fragmentid;		//宝物碎片ID如果不是宝物则为0
	public int index;			//索引
}
