/// <summary>
/// last_day_add of a hell battle reply, and the stage kinds in hell_level.
/// </summary>
public enum HellBattlePlayType
{
    Normal = 1,
    Bonus = 2,
    Settlement = 3
}
