/// <summary>
/// Commands sent under CrossSrvType.ATTRIBUTEGAME.
/// </summary>
public enum AttributeGameOpCode
{
    OPEN_ATTRIBUTE_VIEW = 1,
    OPEN_BATTLE_VIEW = 2,
    BATTLE_ACTION = 3,
    GET_TREASURE_AWARD = 4,
    OPEN_ATTRIBUTE_NATURE = 5,
    ADD_ATTRIBUTE = 6,
    GET_SCORE_AWARD = 7,
    RESET_ATTRIBUTE = 8
}
