/// <summary>
/// Three integer fields: id, ghost_else and oneclick_cost.
/// </summary>
public class XmlGhostSp
{
	public int id;
	public int ghost_else;
	public int oneclick_cost;
}
