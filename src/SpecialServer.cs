/// <summary>
/// Commands sent under ServerMessageType.SPECIAL_SERVER: the new-server and luxury-server gifts.
/// </summary>
public enum SpecialServer
{
    NEW_SERVER_INFO = 5,
    NEW_SERVER_AWARD = 6,
    LUXURY_SERVER_INFO = 27,
    LUXURY_SERVER_AWARD = 28
}
