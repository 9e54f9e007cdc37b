/// <summary>
/// Family dragon commands sent under InstanceModuleID.MODULE_NAME.
/// </summary>
public enum MServerCommandType
{
    GET_FAMILY_BOSSINFO = 39,
    BEGIN_FAMILY_DRAGONFIGHT = 42,
    GET_DRAGON_TOPTEN = 46,
    GET_DRAGONDATA = 52,
    BUY_DRAGONPROC = 53
}
