/*
 * Row in a hero selling list, bound to a HeroCheckValue. CommitData draws the hero from its
 * XmlHero entry and the instance's level, name and relive level, and sets the checkbox from
 * isSelected. Toggling the checkbox writes the new state back into that value and raises a
 * "Change" event, while tapping the head icon opens the hero popup with only a Back button.
 */
using UnityEngine;

public class UIHeroSellItemRenderer : UIItemRenderer
{
	private UISprite mHeadColor;
	private UISprite mHeadFrame;
	private UISprite mHeadIcon;
	private UILabel mReliveLevel;
	private UISprite mRace;
	
	private UILabel mName;
	private UILabel mQualification;
	private UILabel mSellPrice;
	
	private UIToggle mCheckBox;
	private UISprite[] mStars;

	protected override void Start()
	{
		mHeadColor 					= UnityHelper.GetSprite(transform, "Head/Color");
		mHeadFrame 					= UnityHelper.Get<UISprite>(transform, "Head/Border");
		mHeadIcon 					= UnityHelper.Get<UISprite>(transform, "Head/Icon");
		mReliveLevel 				= UnityHelper.Get<UILabel>(transform, "Head/ReliveLevel");
		mRace						= UnityHelper.GetSprite(transform, "Race");
		mName				 		= UnityHelper.Get<UILabel>(transform, "Name");
		mQualification 				= UnityHelper.Get<UILabel>(transform, "Qualification/Label");
		mSellPrice 					= UnityHelper.Get<UILabel>(transform, "SilverCoin/Label");
		mCheckBox 					= UnityHelper.Get<UIToggle>(transform, "CheckBox");
		GameObject objQuality		= UnityHelper.GetObject(transform, "Quality");
		// Every UISprite under Quality in hierarchy order, including one on the Quality object
		// itself if present; CommitData uses them as stars.
		mStars						= objQuality.GetComponentsInChildren<UISprite>();
		
		EventDelegate.Add(mCheckBox.onChange, OnChange);
		UIEventListener.Get(mHeadIcon.gameObject).onClick = OnClickHero;
		
		base.Start();
	}
	
	private void OnClickHero(GameObject go)
	{
		HeroCheckValue hcv = mData as HeroCheckValue;
		HeroPopup.Show(
			hcv.hero,
			"Back",
			null,
			HeroPopup.Type.Owner
		);
	}
	
	private void OnChange()
	{
		HeroCheckValue hcv 			= (HeroCheckValue)mData;
		if (hcv != null)
		{
			// The selection is kept in the bound value rather than only in the toggle.
			hcv.isSelected 			= mCheckBox.value;
		}
		
		if (eventHandler != null)
		{
			eventHandler("Change", mData);
		}
	}

	protected override void CommitData()
	{
		HeroCheckValue hcv 			= mData as HeroCheckValue;
		if (hcv != null)
		{
			XmlHero hero 			= XmlModel.Get<XmlHero>(hcv.hero.hero_id);
			
			GameObject objIcons 	= AssetManager.LoadAtCommon("HeadIcon");
			UIAtlas iconAtlas 		= objIcons.GetComponent<UIAtlas>();
			
			string name = hero.name;
			// A custom hero_name, when set, replaces the table name.
			if (hcv.hero.hero_name != null && hcv.hero.hero_name != string.Empty)
			{
				name = hcv.hero.hero_name;
			}
			name 					= ColorConfig.FormatText(name, ColorConfig.GetColorStr(hero.quality));
			
			mHeadColor.spriteName 	= "frame_color_" + hero.quality;
			mHeadFrame.spriteName 	= "hero_frame_" + hero.quality;
			mHeadIcon.atlas 		= iconAtlas;
			mHeadIcon.spriteName 	= hero.head_icon;
			mRace.spriteName 		= "race_" + hero.race;
			mName.text 				= "[ffffff]Lv." + hcv.hero.hero_level + "[-] " + name;
			mQualification.text 	= "資質: "+ hero.qualifications;

			mReliveLevel.text 		= "+" + hcv.hero.relive_level;
			// The relive label appears only from relive level 1 upward.
			mReliveLevel.gameObject.SetActive(hcv.hero.relive_level > 0);
			
			mSellPrice.text 		= hero.sell_num.ToString();
			// If this changes the toggle state, onChange can fire, and OnChange then writes the
			// same value back and raises Change.
			mCheckBox.value 		= hcv.isSelected;
			
			for (int i = 0; i < mStars.Length; ++i)
			{
				// Shows the first quality stars: quality 3 with five star sprites shows three.
				mStars[i].gameObject.SetActive(i < hero.quality);
			}
		}
	}

}
