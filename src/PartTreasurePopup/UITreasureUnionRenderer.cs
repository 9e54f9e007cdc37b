/*
 * Displays one union row: a hero head framed by quality with a matching name colour, the union
 * name and description, and an optional flag sprite; each setter writes only its own widgets.
 */
using UnityEngine;

namespace PartTreasurePopup
{
	public class UITreasureUnionRenderer : MonoBehaviour
	{
		public UISprite headColor;
		public UISprite headBorder;
		public UISprite headIcon;
		public UILabel heroName;
		public UILabel unionName;
		public UILabel unionDescription;
		public UISprite flag;
		
		public void SetHeadQuality(int value)
		{
			headBorder.spriteName = "item_frame_" + value;
			headColor.spriteName = "frame_color_" + value;
			heroName.color = ColorConfig.GetColor(value);
		}

		public void SetHeadIcon(string value)
		{
			GameObject asset = AssetManager.LoadAtCommon("HeadIcon");
			headIcon.atlas = asset.GetComponent<UIAtlas>();
			headIcon.spriteName = value;
		}

		public void SetHeroName(string value)
		{
			heroName.text = value;
		}

		public void SetUnionName(string value)
		{
			unionName.text = value;
		}

		public void SetUnionDescription(string value)
		{
			unionDescription.text = value;
		}
		
		/// <summary>
		/// The sprite name is only applied when enabled, so a hidden flag keeps whatever sprite it
		/// last had.
		/// </summary>
		public void SetFlag(bool enable, string value)
		{
			flag.gameObject.SetActive(enable);

			if (enable)
			{
				flag.spriteName = value;
				flag.MakePixelPerfect();
			}
		}
	}
}
