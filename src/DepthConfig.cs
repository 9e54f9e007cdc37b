/// <summary>
/// Holds three fixed int depth values, named alert, popup and battle.
/// </summary>
public class DepthConfig
{
    public const int Alert = 888;
    public const int Popup = 45;
    public const int Battle = 99;

    public DepthConfig()
    {

    }

}
