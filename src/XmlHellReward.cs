/// <summary>
/// Holds id, an integer rank and reward text.
/// </summary>
public class XmlHellReward
{
	public int id;
	public int rank;
	public string reward;
}
