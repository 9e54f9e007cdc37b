/// <summary>
/// Holds a type and a float value; change defaults to 0 and cu defaults to 1.
/// </summary>
public class TacticsAttributeValue
{
	public int type;
	public float value;
	public int change = 0;
	public float cu = 1f;
}
