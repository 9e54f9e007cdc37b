/// <summary>
/// One choosable reward: its list index, reward text and ticked state.
/// </summary>
public class BagSelectRewardItemValue{
    public int inkey;
	public string reward;
	public bool isSelected;
}
