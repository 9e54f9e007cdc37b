/*
 * Holds the normal and rage skill texts; SetSkill passes both data objects to them and requests a
 * relayout.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroSkill : MonoBehaviour
	{
		public HeroSkillText normal;
		public HeroSkillText rage;
		public UILayoutBox layout;
		
		void Start()
		{
			enabled = false;
		}
		
		public void SetSkill(object normalData, object rageData)
		{
			normal.Data = normalData;
			rage.Data = rageData;
			layout.layoutNow = true;
		}

	}
}
