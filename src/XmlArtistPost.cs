/// <summary>
/// Holds just an id and thank_dec text.
/// </summary>
public class XmlArtistPost
{
	public int id;
	public string thank_dec;
}
