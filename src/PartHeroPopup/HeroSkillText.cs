/*
 * Renders one hero skill line: the title and description from skill config, with the description
 * upgraded by awaken level, resized and placed to the right of the title.
 */
using System;
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroSkillText : UIItemRenderer
	{
		private UILabel mTitle;
		private UILabel mDescription;
		
		protected override void Start()
		{
			mTitle = UnityHelper.GetLabel(transform, "Title");
			mDescription = UnityHelper.GetLabel(transform, "Description");
			base.Start();
		}
		
		protected override void CommitData()
		{
			if (mData != null)
			{
				// mData must be an ASObject holding an int skillid and a HeroValue heroData; the
				// casts throw otherwise.
				ASObject ao = (ASObject)mData;
				int skillid = (int)ao["skillid"];
				HeroValue heroData = (HeroValue)ao["heroData"];
				XmlBaseSkill xmlSkill = XmlModel.Get<XmlBaseSkill>(skillid);
				XmlHero xmlHero = XmlModel.Get<XmlHero>(heroData.hero_id);
				if (xmlSkill != null)
				{
					mTitle.text = xmlSkill.name;
					string desc = "[823c14]" + xmlSkill.info;
					// X and Y in the base text are replaced with +0%, the text shown before any
					// awaken bonus.
					desc = desc.Replace("X", "+0%");
					desc = desc.Replace("Y", "+0%");
					mDescription.text = desc;
					
					XmlHeroAwaken xmlAwake = XmlModel.Get<XmlHeroAwaken>(xmlHero.awaken_line);
					if (xmlAwake != null)
					{
						string[] effected = xmlAwake.add_baseskill.Split(new char[]{','});
						// Each listed awaken level the hero has reached rewrites the text, so the
						// last reached entry wins; e.g. add_baseskill "2,5" with awaken_lv 6 ends
						// on the text for 5.
						for (int j = 0; j < effected.Length; j++)
						{
							if (heroData.awaken_lv >= int.Parse(effected[j]))
							{
								desc = AwakeHelper.GetDesc(xmlSkill, int.Parse(effected[j]), "[823c14]", "[006600]");
								mDescription.text = desc;
							}
						}
					}
				}
				else
				{
					mTitle.text = string.Empty;
					mDescription.text = string.Empty;
				}
				mTitle.MakePixelPerfect();
				// The description gets the 490 px left after the title, e.g. a 120 px title leaves
				// 370, and it starts 5 px past the title.
				mDescription.width = 490 - mTitle.width;
				Vector3 originPos = mTitle.transform.localPosition;
				Vector3 descPos = mDescription.transform.localPosition;
				descPos.x = originPos.x + mTitle.width + 5;
				mDescription.transform.localPosition = descPos;
			}
		}
	}
}
