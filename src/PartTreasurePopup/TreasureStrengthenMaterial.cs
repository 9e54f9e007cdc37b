/*
 * Shows the chosen material treasure in one slot, or hides the slot when given null. The frame
 * sprites come from the config entry's quality and the icon from its head_icon in the common
 * treasure atlas.
 */
using UnityEngine;

namespace PartTreasurePopup
{
	public class TreasureStrengthenMaterial : MonoBehaviour
	{
		public GameObject treasureItem;
		public UISprite itemColor;
		public UISprite itemFrame;
		public UISprite itemIcon;

		public void SetTreasure(TreasureValue value)
		{
			treasureItem.SetActive(value != null);

			if (value != null)
			{
				XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>(value.item_id);
				UIAtlas atlas = AssetManager.LoadAtCommon("TreasureIcon", typeof(UIAtlas)) as UIAtlas;

				itemColor.spriteName = "frame_color_" + treasure.quality;
				itemFrame.spriteName = "item_frame_" + treasure.quality;
				itemIcon.atlas = atlas;
				itemIcon.spriteName = treasure.head_icon;
			}
		}
	}
}
