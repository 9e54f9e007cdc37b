/*
 * One material slot on the relive screen. SetIcon picks the icon atlas and the quality frames from
 * a numeric item type, and SetNumber shows the count. SetItem stores the type with a matching
 * value object and hooks the click, which OnClickItem later uses to open the popup for that type.
 */
using System;
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroReliveMaterial : MonoBehaviour
	{
		public UISprite color;
		public UISprite border;
		public UISprite icon;
		public UILabel number;
		
		/// <summary>
		/// Type code stored by SetItem and read by OnClickItem; it and mData are set only through
		/// SetItem.
		/// </summary>
		private int mType;
		private object mData;
		
		public void SetIcon(string value, int quality, int type)
		{
			string atlasName = string.Empty;
			// Type 3 maps to treasure icons, 6 to direct items, 7 to hero heads and 1 to
			// equipment; hero heads use hero frames and all other types use item frames.
			if (type == 3)
			{
				atlasName = "TreasureIcon";
			} else if (type == 6) {
				atlasName = "DirectIcon";
			} else if (type == 7) {
				atlasName = "HeadIcon";
			} else if (type == 1) {
				atlasName = "EquipIcon";
			}
			GameObject atlasObject = AssetManager.LoadAtCommon(atlasName);
			string frameBorder = type == 7 ? "hero_frame_" : "item_frame_";
			if (atlasObject != null)
			{	
				UIAtlas atlas = atlasObject.GetComponent<UIAtlas>();
				color.spriteName = "frame_color_" + quality;
				border.spriteName = frameBorder + quality;
				icon.atlas = atlas;
				icon.spriteName = value;
			}
		}
		
		public void SetNumber(string value, Color color)
		{
			number.text = value;
			number.color = color;
		}

		public void SetActive(bool value)
		{
			gameObject.SetActive(value);
		}

		public void SetItem(int id, int type)
		{
			mType = type;
			if (type == 3)
			{
				TreasureValue treasure = new TreasureValue();
				treasure.item_id = id;
				mData = treasure;
			}
			else if (type == 6)
			{
				GlobalModel g = ModelManager.GetModel<GlobalModel>();
				DirectValue direct = new DirectValue();
				direct.item_id = id;
				int coutry = 0;
				// The shown count is the player's held amount of that item, or 0 when the global
				// model has no entry for it.
				DirectValue d = g.GetDirectByID(id);
				if (d != null)
				{
					coutry = d.num;
				}
				direct.num = coutry;
				mData = direct;
			}
			else if (type == 7)
			{
				HeroValue heroValue = new HeroValue();
				heroValue.hero_id = id;
				mData = heroValue;
			}
			else if (type == 1)
			{
				CopyEquipValue cev = new CopyEquipValue();
				cev.item_id = id;
				mData = cev;
			}
			UIEventListener.Get(gameObject).onClick = OnClickItem;
		}

		private void OnClickItem(GameObject go)
		{
			if (mType == 3)
			{
				TreasurePopup.Show(mData as TreasureValue, "Confirm", null);
			}
			else if (mType == 6)
			{
				DirectPopup.Show(mData as DirectValue);
			}
			else if (mType == 7)
			{
				HeroPopup.Show(mData as HeroValue, "Back", null, HeroPopup.Type.Owner, null, null);
			}
		}
	}
}
