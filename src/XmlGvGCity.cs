/// <summary>
/// Holds id, name and a city_reward string.
/// </summary>
public class XmlGvGCity
{
	public int id;
	public string name;
	public string city_reward;
}
