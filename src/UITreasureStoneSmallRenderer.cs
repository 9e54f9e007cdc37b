/*
 * Shows a small treasure gem: when mData is a TreasureStoneValue, the gem is looked up and its
 * type and quality choose the sprites, for example type 2 and quality 4 give "stone_2" and
 * "stone_shine_4". Any other data leaves both sprites unchanged.
 */
using UnityEngine;

public class UITreasureStoneSmallRenderer : UIItemRenderer
{
	private UISprite mStone;
	
	private UISprite mShine;
	
	protected override void Start()
	{
		this.mStone = UnityHelper.GetSprite(this.transform, "Stone");
		this.mShine = UnityHelper.GetSprite(this.transform, "Shine");
		base.Start();
	}
	
	protected override void CommitData()
	{
		TreasureStoneValue treasureStoneValue = this.mData as TreasureStoneValue;
		if (treasureStoneValue != null)
		{
			XmlItemTreasureGem xmlItemTreasureGem = XmlModel.Get<XmlItemTreasureGem>(treasureStoneValue.item_id);
			this.mStone.spriteName = "stone_" + xmlItemTreasureGem.type;
			this.mShine.spriteName = "stone_shine_" + xmlItemTreasureGem.quality;
		}
	}
}
