using UnityEngine;

/// <summary>
/// One gem of the list offered to the gem wheel: its sprites, name and attribute. A tap raises
/// CHOOSE_GAMBLE_STONE with the row's TreasureStoneValue, the gem put on the wheel.
/// </summary>
public class TreasureStoneGambleDetailItemRender : UIItemRenderer
{
	private UISprite mStone;
	private UISprite mShine;
	private UILabel mName;
	private UILabel mAttribute;

	protected override void Start()
	{
		mStone = UnityHelper.GetSprite(transform, "Stone");
		mShine = UnityHelper.GetSprite(transform, "Shine");
		mName = UnityHelper.GetLabel(transform, "Name");
		mAttribute = UnityHelper.GetLabel(transform, "Attribute");
		UIEventListener.Get(gameObject).onClick = OnClickStone;
		base.Start();
	}

	private void OnClickStone(GameObject go)
	{
		if (eventHandler != null)
		{
			eventHandler("CHOOSE_GAMBLE_STONE", mData);
		}
	}

	protected override void CommitData()
	{
		TreasureStoneValue value = mData as TreasureStoneValue;
		if (value != null)
		{
			XmlItemTreasureGem gem = XmlModel.Get<XmlItemTreasureGem>(value.item_id);
			mStone.spriteName = "stone_" + gem.type;
			mShine.spriteName = "stone_shine_" + gem.quality;
			mName.text = ColorConfig.GetTresureStoneColorStr(gem.type) + gem.name;

			// add_attribute holds "attributeId,value", as in the socket screen's attribute list.
			string[] attributes = gem.add_attribute.Split(',');
			XmlNumericBaseCell numericBase = XmlModel.Get<XmlNumericBaseCell>(attributes[0]);
			if (numericBase != null)
			{
				string addition = numericBase.display + " +" + attributes[1];
				if (numericBase.num_type == 2)
				{
					addition += "%";
				}
				mAttribute.text = addition;
			}
		}
	}
}
