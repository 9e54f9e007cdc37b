/*
 * Fills a hero detail panel: name coloured by quality, relive level, qualification, level against
 * the player's own level, three aptitude stats and four combat attributes. Start looks up the
 * child labels by name before base.Start. CommitData later reads the assigned HeroValue and its
 * XmlHero config entry to write every label. Combat attributes come from the Attribute setter when
 * one was supplied; otherwise they are computed once from the hero data and kept in mAtt.
 */
using System;
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroAttribute : UIAutoCommitBehaviour
	{
		private UILabel mName;
		private UILabel mRelive;
		private UILabel mQualification;
		private UILabel mLevel;
		private UILabel mAptitude;
		private UILabel mAttribute;
		private AttributeValue mAtt;
		private HeroValue mData;
		
		protected override void Start()
		{
			mName = UnityHelper.GetLabel(transform, "Name");
			mRelive = UnityHelper.GetLabel(transform, "Relive");
			mQualification = UnityHelper.GetLabel(transform, "Qualification");
			mLevel = UnityHelper.GetLabel(transform, "Level");
			mAptitude = UnityHelper.GetLabel(transform, "Aptitude");
			mAttribute = UnityHelper.GetLabel(transform, "Attribute");
			base.Start();
		}

		protected override void CommitData()
		{
			if (mData != null)
			{
				// Without a config entry for hero_id nothing is written, so the labels keep their
				// previous text.
				XmlHero xml = XmlModel.Get<XmlHero>(mData.hero_id);
				if (xml == null)
				{
					return;
				}
				// A custom name wins when it is non-empty; otherwise the config name is used.
				if (mData.hero_name != null && mData.hero_name != string.Empty)
				{
					mName.text = mData.hero_name;
				} else {
					mName.text = xml.name;
				}		
				mName.color = ColorConfig.GetColor(xml.quality);
				mRelive.text = "+" + mData.relive_level;
				mQualification.text = xml.qualifications.ToString();
				mLevel.text = "等級: " + mData.hero_level + "/" + GlobalModel.GetUser().level;
				
				// Each aptitude is the config base plus the hero's own bonus, e.g. physical 20
				// with physical_add 5 shows 25.
				string apt = ColorConfig.GetAttribute("體力: ", (xml.physical + mData.physical_add).ToString());
				apt += "\n" + ColorConfig.GetAttribute("力量: ", (xml.strength + mData.strength_add).ToString());
				apt += "\n" + ColorConfig.GetAttribute("法力: ", (xml.magic + mData.magic_add).ToString());
				mAptitude.text = apt;
				
				// Computed only while mAtt is still null, so a value given through Attribute
				// before the commit is displayed as is.
				if (mAtt == null)
				{
					mAtt = HeroHelper.CalculateAttribute(mData);
				}
				string att = ColorConfig.GetAttribute("攻擊: ", mAtt.damage.ToString("0"));
				att += "\n" + ColorConfig.GetAttribute("生命: ", mAtt.hp.ToString("0"));
				att += "\n" + ColorConfig.GetAttribute("物防: ", mAtt.phyDefend.ToString("0"));
				att += "\n" + ColorConfig.GetAttribute("法防: ", mAtt.magDefend.ToString("0"));
				mAttribute.text = att;
			}
		}
		
		//Properties

		public HeroValue Data
		{
			get { return mData; }
			set { mData = value; InvalidNow(); }
		}

		public AttributeValue Attribute
		{
			set { mAtt = value; }
		}
	}
}
