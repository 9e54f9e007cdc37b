/// <summary>
/// last_day_add of a hell battle reply, and the stage kinds in hell_level.
/// </summary>
public enum HellBattlePlayType
{
    PlayType_1 = 1,
    PlayType_2 = 2,
    PlayType_3 = 3
}
