/// <summary>
/// Holds id, casename, star_need, upgrad_can, upgrad_type, upgrad_price and three reward strings.
/// </summary>
public class XmlCollectStar
{
	public int id;
	public string casename;
	public int star_need;
	public int upgrad_can;
	public string reward1;
	public string reward2;
	public int upgrad_type;
	public int upgrad_price;
	public string reward_qua;
}
