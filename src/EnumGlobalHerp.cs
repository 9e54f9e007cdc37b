/// <summary>
/// Item ids of the collection costs: exp is the material counted as the need.
/// </summary>
public enum EnumGlobalHerp
{
    exp = 12093
}
