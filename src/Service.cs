/// <summary>
/// Socket dests of the shop, gift, charge and user services.
/// </summary>
public enum Service
{
    HERO_SHOP = 22,
    SERVICE_GIFT = 24,
    VIP_SHOP = 25,
    CHARGE = 28,
    USER = 100
}
