/*
 * Shows one gem's sprites and coloured name. Start finds the Stone, Shine and Name nodes, and
 * CommitData fills them from the XmlItemTreasureGem entry looked up by the value's item_id.
 */
using UnityEngine;

/// <summary>
/// The gem put on the wheel: its sprites and its name.
/// </summary>
public class UITreasureStoneIconRenderer : UIItemRenderer
{
	private UISprite mStone;
	private UISprite mShine;
	private UILabel mName;

	protected override void Start()
	{
		this.mStone = UnityHelper.GetSprite(this.transform, "Stone");
		this.mShine = UnityHelper.GetSprite(this.transform, "Shine");
		this.mName = UnityHelper.GetLabel(this.transform, "Name");
		base.Start();
	}

	protected override void CommitData()
	{
		// Data of any other type, null included, leaves the sprites and name as they were.
		TreasureStoneValue treasureStoneValue = this.mData as TreasureStoneValue;
		if (treasureStoneValue != null)
		{
			XmlItemTreasureGem gem = XmlModel.Get<XmlItemTreasureGem>(treasureStoneValue.item_id);
			this.mStone.spriteName = "stone_" + gem.type;
			this.mShine.spriteName = "stone_shine_" + gem.quality;
			this.mName.text = ColorConfig.GetTresureStoneColorStr(gem.type) + gem.name;
		}
	}
}
