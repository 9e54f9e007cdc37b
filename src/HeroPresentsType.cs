/// <summary>
/// Names the notification HeroPresentsModel raises once the presents data has arrived.
/// </summary>
public class HeroPresentsType
{
    // model 
    public const string GET_HERO_PRESNETS_VALUE_SUCCEED = "get_hero_presents_value_succeed";
}
