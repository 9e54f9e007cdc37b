/// <summary>
/// Holds an id, main_type and explain text; fields only.
/// </summary>
public class XmlDropDec
{
	public int id;
	public int main_type;
	public string explain;
}
