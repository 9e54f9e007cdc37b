/// <summary>
/// Pairs one stone with a selection flag; the stone starts null and the flag starts false.
/// </summary>
public class StoneCheckValue
{
	public StoneValue stone;
	public bool isSelected;
}
