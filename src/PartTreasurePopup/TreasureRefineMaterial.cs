/*
 * Shows one refine material slot: frame sprites picked by quality, an icon from the common
 * treasure atlas, and a count label with the caller's colour.
 */
using UnityEngine;

namespace PartTreasurePopup
{
	public class TreasureRefineMaterial : MonoBehaviour
	{
		public UISprite color;
		public UISprite border;
		public UISprite icon;
		public UILabel number;

		private TreasureValue mData;

		public void SetIcon(string value, int quality)
		{
			UIAtlas atlas = AssetManager.LoadAtCommon("TreasureIcon").GetComponent<UIAtlas>();

			color.spriteName = "frame_color_" + quality;
			border.spriteName = "item_frame_" + quality;
			icon.atlas = atlas;
			icon.spriteName = value;
		}

		public void SetNumber(string value, Color color)
		{
			number.text = value;
			number.color = color;
		}

		/// <summary>
		/// The click listener is only registered here, so the slot ignores clicks until SetItem has
		/// stored an item id for the treasure popup.
		/// </summary>
		public void SetItem(int id)
		{
			mData = new TreasureValue();
			mData.item_id = id;

			UIEventListener.Get(gameObject).onClick = OnClickItem;
		}

		void OnClickItem(GameObject go)
		{
			TreasurePopup.Show(mData, "Confirm", null);
		}
	}
}
