/// <summary>
/// Keyed by fate_level, with name, icon, star and coin costs, and fate_supply_c text.
/// </summary>
public class XmlFate
{
	public int fate_level;
	public string name;
	public string fate_icon;
	public int star_cost;
	public int coins_cost;
	public string fate_supply_c;
}
