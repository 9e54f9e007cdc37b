/// <summary>
/// Socket dests named by the treasure evolution model.
/// </summary>
public enum ServiceType
{
    SHOP = 22,
    TREASURE_LUCKY = 42
}
