using UnityEngine;

/// <summary>
/// One row of the gem store: the name, the price in refining points and an exchange button.
/// </summary>
public class UITreasureStoneStoreItemRenderer : UIItemRenderer
{
	private UILabel mName;
	private UILabel mPrice;
	private UIButton mExchange;

	protected override void Start()
	{
		this.mName = UnityHelper.GetLabel(this.transform, "Name");
		this.mPrice = UnityHelper.GetLabel(this.transform, "Price");
		this.mExchange = UnityHelper.GetButton(this.transform, "Exchange");
		EventDelegate.Add(this.mExchange.onClick, OnClickExchange);
		base.Start();
	}

	private void OnClickExchange()
	{
		AudioManager.PlayButtonSound();
		if (eventHandler != null)
		{
			eventHandler("CLICK_EXCHAGE", mData);
		}
	}

	protected override void CommitData()
	{
		XmlGemExchange xml = this.mData as XmlGemExchange;
		if (xml != null)
		{
			this.mName.text = xml.name;
			this.mPrice.text = "淬鍊值：" + xml.buy_cuilian;
		}
	}
}
