/*
 * List row for choosing heroes as material. Start finds the head sprites, labels, star sprites and
 * checkbox. It hooks the checkbox so that toggling it writes isSelected back into the row's
 * HeroCheckValue and reports a Change event with that data. CommitData fills the row from the hero
 * and its config and sets the checkbox from isSelected.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class UIHeroMaterialItemRenderer : UIItemRenderer
	{
		private UISprite mFrameColor;
		private UISprite mFrameBorder;
		private UISprite mIcon;
		private UILabel mReliveLevel;
		private UISprite mRace;
		private UILabel mName;
		private UILabel mQualification;
		private UILabel mExp;
		private UIToggle mCheckBox;
		/// <summary>
		/// Star sprites under Quality in child order; only the first quality-many of them are
		/// shown.
		/// </summary>
		private UISprite[] stars;
		
		protected override void Start()
		{
			mFrameColor = UnityHelper.GetSprite(transform, "Head/Color");
			mFrameBorder = UnityHelper.GetSprite(transform, "Head/Border");
			mIcon = UnityHelper.GetSprite(transform, "Head/Icon");
			mReliveLevel = UnityHelper.GetLabel(transform, "Relive/Label");
			mRace = UnityHelper.GetSprite(transform, "Race");
			mName = UnityHelper.GetLabel(transform, "Name");
			mQualification = UnityHelper.GetLabel(transform, "Qualification/Label");
			mExp = UnityHelper.GetLabel(transform, "Exp/Label");
			mCheckBox = UnityHelper.Get<UIToggle>(transform, "CheckBox");

			GameObject stars = UnityHelper.GetObject(transform, "Quality");
			this.stars = stars.GetComponentsInChildren<UISprite>();
			EventDelegate.Add(mCheckBox.onChange, OnChange);
			
			base.Start();
		}

		private void OnChange()
		{
			HeroCheckValue data = mData as HeroCheckValue;
			if (data != null)
			{
				data.isSelected = mCheckBox.value;
			}
			// eventHandler receives the "Change" key and mData even when mData is not a
			// HeroCheckValue.
			if (eventHandler != null)
			{
				eventHandler("Change", mData);
			}
		}

		protected override void CommitData()
		{
			HeroCheckValue data = mData as HeroCheckValue;
			if (data != null && data.hero != null)
			{
				XmlHero xmlHero = XmlModel.Get<XmlHero>(data.hero.hero_id);
				GameObject atlasObject = AssetManager.LoadAtCommon("HeadIcon");
				UIAtlas atlas = atlasObject.GetComponent<UIAtlas>();
				
				// Experience from HeroHelper for this hero, shown in the Exp label.
				int exp = HeroHelper.CalculateExperience(data.hero);
				string heroName = xmlHero.name;
				if (data.hero.hero_name != null && data.hero.hero_name != string.Empty)
				{
					heroName = data.hero.hero_name;	
				}
				// A non-empty custom name replaces the config name, and then the colour for the
				// quality is applied.
				heroName = ColorConfig.FormatText(heroName, ColorConfig.GetColorStr(xmlHero.quality));
				
				mIcon.atlas = atlas;
				mIcon.spriteName = xmlHero.head_icon;
				mFrameColor.spriteName = "frame_color_" + xmlHero.quality;
				mFrameBorder.spriteName = "hero_frame_" + xmlHero.quality;
				mReliveLevel.text = "+" + data.hero.relive_level;
				mRace.spriteName = "race_" + xmlHero.race;
				mName.text = "[ffffff]Lv." + data.hero.hero_level + "[-] " + heroName;
				// E.g. quality 3 with five star sprites shows the first three.
				for (int i = 0; i < stars.Length; i++)
				{
					stars[i].gameObject.SetActive(i < xmlHero.quality);
				}
				mQualification.text = "資質: " + xmlHero.qualifications;
				mExp.text = exp.ToString();
				mCheckBox.value = data.isSelected;
			}
		}
	}
}
