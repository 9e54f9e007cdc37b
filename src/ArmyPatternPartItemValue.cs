
/// <summary>
/// Pairs a pattern entry with a selection flag that starts out false.
/// </summary>
public class ArmyPatternPartItemValue {
	public XmlPattern pattern;
	public bool isSelected = false;
}
