/// <summary>
/// Kinds of the "type,heroId" entries in a union's group_heros_id.
/// </summary>
public class FormationUnionModel
{
    public enum UnionType
    {
        PARTNER = 1
    }
}
