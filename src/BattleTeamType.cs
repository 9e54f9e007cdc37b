/// <summary>
/// Which feature a team battle belongs to.
/// </summary>
public enum BattleTeamType
{
    Dragon,
    Dungeon,
    TreasureMap
}
