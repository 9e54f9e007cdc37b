/// <summary>
/// Holds temple_lv, temple_reward text and gx_cost; it has no separate id field.
/// </summary>
public class XmlBpTemple
{
	public int temple_lv;
	public string temple_reward;
	public int gx_cost;
}
