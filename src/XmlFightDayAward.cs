/// <summary>
/// Holds id and info, an integer get_award, and award and award_display as text.
/// </summary>
public class XmlFightDayAward
{
	public int id;
	public string info;
	public int get_award;
	public string award;
	public string award_display;
}
