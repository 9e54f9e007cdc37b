/// <summary>
/// One gem of the list offered to the gem wheel, shown as the socket's gem list shows it. A tap
/// raises CHOOSE_GAMBLE_STONE with the row's TreasureStoneValue, the gem put on the wheel.
/// </summary>
public class TreasureStoneGambleDetailItemRender : TreasureStoneDetailItemRender
{
	protected override string ClickEvent
	{
		get { return "CHOOSE_GAMBLE_STONE"; }
	}
}
