/// <summary>
/// Wraps one treasure with a selection flag; the treasure starts null.
/// </summary>
public class TreasureCheckValue
{
	public TreasureValue treasure;
	public bool isSelected;
}
