/// <summary>
/// Charge entry. price is the only float field and pid is text; every other field is an integer.
/// </summary>
public class XmlCharge
{
	public int id;
	public int charge_type;
	public float price;
	public int coins_num;
	public int gave_num;
	public int gave_num_days;
	public string pid;
	public int desc_before;
	public int gave_num_before;
	public int desc_after;
	public int gave_num_after;
	public int gave_num2;
	public int foreign_currency;
}
