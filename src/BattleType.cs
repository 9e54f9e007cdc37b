/// <summary>
/// Which feature a battle belongs to; None until a battle starts and after it is finished.
/// </summary>
public enum BattleType
{
    None,
    Dungeon,
    Activity,
    Money,
    Elite,
    Tower,
    Arena,
    Snatch,
    Peento,
    Friend,
    BOSS,
    Diaoda,
    Hell,
    Dragon,
    Diamond,
    Expedition,
    Report,
    GuideOne,
    GuideTwo
}
