/// <summary>
/// Details an alert's close handler receives.
/// </summary>
public class CloseEvent
{
    public const uint YES = Alert.YES;
}
