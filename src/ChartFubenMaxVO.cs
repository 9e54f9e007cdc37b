/// <summary>
/// Reply holding the player's dungeon progress, read by ChartDropSearchController.
/// </summary>
public class ChartFubenMaxVO
{
	public ActionResult actionResult ;

	public int  fuben_id ;

	public int elite ;

	public int strong_id ;

}
