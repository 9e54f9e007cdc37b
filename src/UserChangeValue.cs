/// <summary>
/// Pairs a string type with an integer value; nothing here checks the type.
/// </summary>
public class UserChangeValue
{
	public string type;
	public int value;
}
