/// <summary>
/// Event names for the limited-time hero screen.
/// </summary>
public class LimitHeroEventType
{
    public const string INITIALIZE = "Initialize";

    public const string UPDATE = "Update";

    public const string BUY_SUCCEED = "BuySucced";

    public const string CLICK_HERO = "ClickHero";
}
