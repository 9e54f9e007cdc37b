/// <summary>
/// Holds two bulletin-board event keys: list fetched and data invalid.
/// </summary>
public class BulletinBoardEventType
{
	public const string GET_BOARDS_LIST_SUCC = "Get_boards_list_succ";

    public const string DATAINVALID = "Datainvalid";
}
