/// <summary>
/// Major type sent to the chart minor buttons; Natural (heroes) shows the race buttons.
/// </summary>
public enum Major_Type
{
    Natural = 7
}
