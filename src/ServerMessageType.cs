/// <summary>
/// Socket dests named by the server gift model.
/// </summary>
public enum ServerMessageType
{
    SPECIAL_SERVER = 24
}
