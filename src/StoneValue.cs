/// <summary>
/// Equals matches two stones on level and suit, then compares each wash_add entry in order on type,
/// value and cu; etid, item_id, major_type, num and is_can are ignored. A null argument gives
/// false. Both wash_add arrays must be non-null, or reading Length throws. Two empty arrays count
/// as equal. The float fields are compared exactly.
/// </summary>
public class StoneValue
{
	public int etid;
	public int item_id;
	public int major_type;
	public int level;
	public int num;
	public int suit;
	public int is_can;
	public TacticsAttributeValue[] wash_add;

	public bool Equals(StoneValue value)
	{
		if (value == null)
		{
			return false;
		}
		if (level != value.level)
		{
			return false;
		}
		if (suit != value.suit)
		{
			return false;
		}
		if (wash_add.Length != value.wash_add.Length)
		{
			return false;
		}
		if (wash_add.Length == 0 && value.wash_add.Length == 0)
		{
			return true;
		}
		else
		{
			for (int i = 0; i < wash_add.Length; i++)
			{
				TacticsAttributeValue temp = wash_add[i];
				TacticsAttributeValue comparedTemp = value.wash_add[i];
				if (temp.type != comparedTemp.type || temp.value != comparedTemp.value || temp.cu != comparedTemp.cu)
				{
					return false;
				}
			}
		}
		return true;
	}
}
