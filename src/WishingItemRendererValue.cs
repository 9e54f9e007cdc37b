/// <summary>
/// Keeps gold as text, with an isOld flag that starts true.
/// </summary>
public class WishingItemRendererValue
{
	public string gold;
	public bool isOld = true;
}
