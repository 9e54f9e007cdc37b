/// <summary>
/// Keyed by seri, with arrange plus picture, title, reward and content strings.
/// </summary>
public class XmlCallBoard
{
	public int seri;
	public int arrange;
	public string board_picture;
	public string board_title;
	public string board_reward;
	public string board_content;
}
