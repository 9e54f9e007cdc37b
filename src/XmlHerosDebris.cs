/// <summary>
/// Debris entry with compose_num, compose_hero_id, max_stack and sell_able as ints.
/// </summary>
public class XmlHerosDebris
{
	public int id;
	public string name;
	public int major_type;
	public int compose_num;
	public int compose_hero_id;
	public int max_stack;
	public int sell_able;
}
