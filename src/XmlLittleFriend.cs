/// <summary>
/// Holds id, type, vip and buyOrnot as ints, plus spend text.
/// </summary>
public class XmlLittleFriend
{
	public int id;
	public int type;
	public int vip;
	public int buyOrnot;
	public string spend;
}
