/// <summary>
/// Holds id, display strings, num_type and an integer xishu.
/// </summary>
public class XmlNumericBaseCell
{
	public int id;
	public string display;
	public int num_type;
	public string display_st;
	public int xishu;
}
