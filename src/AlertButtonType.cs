/// <summary>
/// Alert button flags.
/// </summary>
public class AlertButtonType
{
    public const uint Yes = Alert.YES;
    public const uint No = Alert.NO;
}
