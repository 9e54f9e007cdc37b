/// <summary>
/// Socket dests named by the lucky plate and luxury draw models.
/// </summary>
public enum Command
{
    CMD_ACTIVITY = 24
}
