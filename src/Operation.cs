/// <summary>
/// Commands of the ServiceType dests.
/// </summary>
public enum Operation
{
    // ServiceType.TREASURE_LUCKY
    TREASURE_EOVLUTION_OFFER = 1,
    TREASURE_EOVLUTION_STORE = 2,
    TREASURE_EOVLUTION_STORE_BUY = 3,
    TREASURE_EOVLUTION_STORE_REFRESH = 4,

    // ServiceType.SHOP
    SHOP_FRESH = 7
}
