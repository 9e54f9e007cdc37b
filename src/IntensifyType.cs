/// <summary>
/// Formation intensify mode; 1 and 2 mark equipment and treasure, NORMAL neither.
/// </summary>
public enum IntensifyType
{
    NORMAL = 3
}
