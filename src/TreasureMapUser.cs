/*
 * Shows one team member: the hero body image from XmlHero, the nickname with an optional
 * family-name line, and the battle number.
 */
using UnityEngine;


public class TreasureMapUser : UIScriptBehaviour
{
	private UILabel mNickname;
	private UITexture mImage;
	private NumberSprite mAbility;
	
	protected override void Start()
	{
		mNickname = UnityHelper.GetLabel(transform, "Nickname");
		mImage = UnityHelper.Get<UITexture>(transform, "Image");
		mAbility = UnityHelper.Get<NumberSprite>(transform, "Ability/Number");
		
		base.Start();
	}

	protected override void CommitData()
	{
		TreasureMapUserValue user = mData as TreasureMapUserValue;
		if (user != null)
		{
			XmlHero xmlhero = XmlModel.Get<XmlHero>(user.hero_id);

			string imagepath = AssetURI.GetHeroPath(xmlhero.body_img);

			string familyname = string.Empty;
			// Only an fname equal to string.Empty skips the family line. Example: fname "A" and
			// nickname "B" give "[ff7100][A][-]\nB", the name in orange on its own line.
			if (user.fname != string.Empty)
			{
				familyname += "[ff7100][" + user.fname + "][-]\n";
			}
			
			familyname += user.nickname;

			mNickname.text = familyname;
			mImage.mainTexture = AssetManager.Load<Texture>(imagepath);
			mAbility.Number = user.battle_num.ToString();
		}
	}
}
