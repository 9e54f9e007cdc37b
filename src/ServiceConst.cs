/// <summary>
/// Socket dests (_SC, UI_) and commands of the chat and chart services.
/// </summary>
public class ServiceConst
{
    public const int CHAT_SC = 11;
    public const int CHAT_SEND = 1;

    /// <summary>
    /// Dest of the UI pushes; chat messages arrive as UI_CHAT_MSG.
    /// </summary>
    public const int UI_CHAT = 130;
    public const int UI_CHAT_MSG = 2;

    public const int CHART_SC = 34;
    public const int CHART_GET_PANEL = 1;

    public const int FUBEN_SC = 4;
    public const int FUBEN_GET_PLAYER_MAX = 22;
}
