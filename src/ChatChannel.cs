/// <summary>
/// Chat channel ids as ChatModel.GetMessages takes them.
/// </summary>
public class ChatChannel
{
    public const int COUNTRY = 0;
}
