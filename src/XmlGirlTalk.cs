/// <summary>
/// Holds id, girl_dialogue text and an integer girl_weight.
/// </summary>
public class XmlGirlTalk
{
	public int id;
	public string girl_dialogue;
	public int girl_weight;
}
