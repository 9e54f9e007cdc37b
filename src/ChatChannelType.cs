/// <summary>
/// Numbers the chat channels as int constants, from world at 0 through notice at 7.
/// </summary>
public class ChatChannelType
{
    public const int WORLD = 0;
    public const int BROADCAST = 1;
    public const int FAMILY = 2;
    public const int PRIVATE = 3;
    public const int ROOM = 4;
    public const int SYSTEM = 5;
    public const int ALERT = 6;
    public const int NOTICE = 7;
}
