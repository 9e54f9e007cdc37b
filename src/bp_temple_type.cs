/// <summary>
/// Family temple state: 1 when the player has visited the temple.
/// </summary>
public enum bp_temple_type
{
    bp_temple_type_1 = 1
}
