/// <summary>
/// Three integer fields, etid, item_id and num, all zero by default.
/// </summary>
public class TreasureFragmentValue
{
	public int etid;
	public int item_id;
	public int num;
}
