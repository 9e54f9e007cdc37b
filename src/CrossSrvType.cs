/// <summary>
/// Socket dests of the cross-server features.
/// </summary>
public enum CrossSrvType
{
    ATTRIBUTEGAME = 41
}
