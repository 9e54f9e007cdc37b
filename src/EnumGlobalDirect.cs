/// <summary>
/// Direct item and currency ids the collection screens look up.
/// </summary>
public enum EnumGlobalDirect
{
    zhenqishi = 12093,
    silver = 99901
}
