/// <summary>
/// Side of a card in battle: 0 the player's own side (bottom, acting left to right), 1 the enemy.
/// Own, Positive and LtoR are the names some renderers use for the own side.
/// </summary>
public enum BattleDirection
{
    Owner = 0,
    Enemy = 1,
    Own = Owner,
    Positive = Owner,
    LtoR = Owner
}
