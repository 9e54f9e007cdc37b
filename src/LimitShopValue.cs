/// <summary>
/// Data for one limit-shop offer; coldtime is counted down in one-second ticks.
/// </summary>
public class LimitShopValue
{
    public ActionResult actionResult;
    
    public int type;
    
    public int buyid;
    
    public int coldtime;
}
