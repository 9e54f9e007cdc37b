/// <summary>
/// Holds id, info, an integer info_color and evolve_exp text.
/// </summary>
public class XmlItemEvolveRandom
{
	public int id;
	public string info;
	public int info_color;
	public string evolve_exp;
}
