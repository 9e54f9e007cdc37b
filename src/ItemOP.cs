/// <summary>
/// Commands sent under SocketCallbackType.ITEM.
/// </summary>
public enum ItemOP
{
    DIRECTCOMMON = 13
}
