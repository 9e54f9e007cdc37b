/// <summary>
/// Details an alert's close handler receives.
/// </summary>
public enum EnumAlert
{
    CONFIRM = 0x01
}
