/// <summary>
/// Holds id, recast_standard and output strings, plus returnself, costgold and loaddata ints.
/// </summary>
public class XmlRecast
{
	public int id;
	public string recast_standard;
	public string output;
	public int returnself;
	public int costgold;
	public int loaddata;
}
