/*
 * Renders one treasure in a selectable material list. Start finds the child widgets by path and
 * hooks the checkbox. CommitData fills them from a TreasureCheckValue and its config entry.
 * OnChange writes the checkbox state back to that value, then raises a Change event to the list's
 * handler.
 */
using UnityEngine;

namespace PartTreasurePopup
{
	public class UITreasureMaterialItemRenderer : UIItemRenderer
	{
		UISprite mFrameColor;
		UISprite mFrameBorder;
		UISprite mIcon;
		UILabel mName;
		UISprite mType;
		UILabel mBaseAttribute;
		UILabel mRefineAttribute;
		UILabel mQuality;
		UISprite mQualification;
		UILabel mExp;
		UILabel mLevel;
		UIToggle mCheckBox;
		
		protected override void Start()
		{
			mFrameColor = UnityHelper.GetSprite(transform, "Item/Color");
			mFrameBorder = UnityHelper.GetSprite(transform, "Item/Border");
			mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
			mName = UnityHelper.GetLabel(transform, "Name");
			mType = UnityHelper.GetSprite(transform, "Type");
			mBaseAttribute = UnityHelper.GetLabel(transform, "Attribute/Base");
			mRefineAttribute = UnityHelper.GetLabel(transform, "Attribute/Refine");
			mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
			mQualification = UnityHelper.GetSprite(transform,"Qualification/Sprite");
			mExp = UnityHelper.GetLabel(transform, "Exp/Label");
			mLevel = UnityHelper.GetLabel(transform, "Level/Label");
			mCheckBox = UnityHelper.Get<UIToggle>(transform, "CheckBox");

			EventDelegate.Add(mCheckBox.onChange, OnChange);
			
			base.Start();
		}

		private void OnChange()
		{
			// Data that is not a TreasureCheckValue is left untouched, but the Change event is
			// still raised with it.
			TreasureCheckValue value = mData as TreasureCheckValue;

			if (value != null)
			{
				value.isSelected = mCheckBox.value;
			}
			
			if (eventHandler != null)
			{
				eventHandler("Change", mData);
			}
		}
		
		protected override void CommitData()
		{
			TreasureCheckValue value = mData as TreasureCheckValue;

			if (value != null && value.treasure != null)
			{
				XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>(value.treasure.item_id);
				// Experience comes from TreasureHelper using the owned treasure, while quality,
				// icon and name come from the config entry looked up by item_id.
				int exp = TreasureHelper.CalculateExperience(value.treasure);
				
				mFrameColor.spriteName = "frame_color_" + treasure.quality;
				mFrameBorder.spriteName = "item_frame_" + treasure.quality;
				mIcon.spriteName = treasure.head_icon;
				mName.text = treasure.name;
				mName.color = ColorConfig.GetColor(treasure.quality);
				mBaseAttribute.text = TreasureHelper.GetAttributeString(value.treasure);
				mQuality.text = treasure.quality.ToString();
				mExp.text = exp.ToString();
				mLevel.text = value.treasure.level.ToString();
				mCheckBox.value = value.isSelected;
				mQualification.spriteName = "qualification_" + treasure.qualifications;
                    mQualification.MakePixelPerfect();

				// A refine of 0 leaves the refine label empty; otherwise the level is appended, so
				// refine 2 ends in "+2".
				if (value.treasure.refine == 0)
				{
					mRefineAttribute.text = string.Empty;
				}
				else
				{
					mRefineAttribute.text = "精煉等級 +" + value.treasure.refine;
				}

				// minor_type values above 7 are shifted down by 3 before the sprite is picked, so
				// 9 becomes 6 and 10 becomes 7. A result of 7, from minor_type 7 or 10, hides the
				// type icon.
				int type = treasure.minor_type;

				if (type > 7)
				{
					type -= 3;
				}

				mType.gameObject.SetActive(type != 7);
				mType.spriteName = "equiptype_" + type;
			}
		}
	}
}
