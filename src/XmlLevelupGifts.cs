/// <summary>
/// Keyed by level, with energy, endurance and gold gift ints.
/// </summary>
public class XmlLevelupGifts
{
	public int level;
	public int energy_gift;
	public int endurance_gift;
	public int gold_gift;
}
