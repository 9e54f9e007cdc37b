/// <summary>
/// Holds a single boardcast string, which is null until assigned.
/// </summary>
public class WishingBoardcastItemRendererValue
{
	public string boardcast;
}
