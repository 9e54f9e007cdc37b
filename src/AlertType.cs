/// <summary>
/// Alert flag sets.
/// </summary>
public class AlertType
{
    public const uint YES_NO = Alert.YES | Alert.NO;
}
