/// <summary>
/// Tab kind of the seven-day canvas: the login gifts or the targets.
/// </summary>
public enum SevenTargetType
{
    LOGIN = 1,
    HISTORY = 2
}
