/// <summary>
/// Holds an id, an isActive flag and message text; nothing else.
/// </summary>
public class UnionValue
{
	public int id;
	public bool isActive;
	public string msg;
}
