/**
 * @brief 宝石数据
 */
public class TreasureStoneValue
{
	public int etid;		//实例ID
	public int item_id;		//物品ID
	public int major_type;	//大类
	public int num;			//数量
	public int hpos;		//武将位置
	public int position;	//镶嵌位置
	
	/**
	 * @brief 用另一份数据更新
	 * @param value 新数据
	 */
	public void UpdateValue(TreasureStoneValue value)
	{
		// Copies every field, including etid, so this instance takes on the other entry's identity
		// as well as its values.
		etid = value.etid;
		item_id = value.item_id;
		major_type = value.major_type;
		num = value.num;
		hpos = value.hpos;
		position = value.position;
	}
}
