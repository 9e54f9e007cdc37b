/// <summary>
/// minor_type of a treasure; the exp treasures follow SEAL, three above the kind they feed.
/// </summary>
public enum TreasureType
{
    HORSE = 5,
    BOOK = 6,
    SEAL = 7
}
