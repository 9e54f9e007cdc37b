/// <summary>
/// Details an alert's close handler receives.
/// </summary>
public enum AlertResult
{
    YES = 0x01
}
