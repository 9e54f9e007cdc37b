/// <summary>
/// Scene names to load. The values equal the ModuleName keys Login, Create, Load, City and Battle.
/// </summary>
public class SceneName
{
    public const string LOGIN = "Login";

    public const string CREATE = "Create";

    public const string LOAD = "Load";

    public const string CITY = "City";

    public const string BATTLE = "Battle";
}
