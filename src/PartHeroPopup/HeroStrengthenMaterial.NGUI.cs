/*
 * Shows the hero chosen as strengthen material with its head icon and quality frames, or hides the
 * item when the hero is null.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroStrengthenMaterial : MonoBehaviour
	{
		public GameObject heroItem;
		public UISprite itemColor;
		public UISprite itemFrame;
		public UISprite itemIcon;
		
		public void SetHero(HeroValue value)
		{
			heroItem.SetActive(value != null);
			if (value != null)
			{
				XmlHero xmlHero = XmlModel.Get<XmlHero>(value.hero_id);
				UIAtlas atlas = AssetManager.LoadAtCommon("HeadIcon", typeof(UIAtlas)) as UIAtlas;
				// The quality from config picks both the colour and the frame sprite.
				itemColor.spriteName = "frame_color_" + xmlHero.quality;
				itemFrame.spriteName = "hero_frame_" + xmlHero.quality;
				itemIcon.atlas = atlas;
				itemIcon.spriteName = xmlHero.head_icon;
			}
		}
	}
}
