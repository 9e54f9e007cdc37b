/// <summary>
/// Outcome of a battle from the player's side. The server's 1 and 2 map to Victory and Defeat;
/// Win and Lose are the same values under the names BattleModel gives them. Error marks no result.
/// </summary>
public enum BattleResult
{
    Error = 0,
    Victory = 1,
    Defeat = 2,
    Win = Victory,
    Lose = Defeat
}
