/// <summary>
/// What the formation's backup list offers: heroes, equipment, treasures, spirits or supporting
/// partners.
/// </summary>
public enum FormationBackupType
{
    Hero,
    Equip,
    Treasure,
    Genuine,
    Parner
}
