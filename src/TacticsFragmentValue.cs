/// <summary>
/// Fragment record with etid, item_id, a count and a selected flag that starts false.
/// </summary>
public class TacticsFragmentValue
{
	public int etid;
	public int item_id;
	public int num;
	public bool selected;
}
