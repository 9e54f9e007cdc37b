/*
 * Formats four strengthen cost labels: soul held, soul needed for the next level, silver spent and
 * experience gained. Each is a Minium-coloured caption followed by the value in the black colour
 * string.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroStrengthenSoulInfo : MonoBehaviour
	{
		public UILabel soulCount;
		public UILabel soulCost;
		public UILabel silverCost;
		public UILabel expCount;
		
		public void SetSoulCount(int value)
		{
			soulCount.text = ColorConfig.MiniumString + "現有元氣:   "
				+ ColorConfig.BlackString + value;
		}
		
		public void SetSoulCost(int value)
		{
			soulCost.text = ColorConfig.MiniumString + "升至下級需元氣:   "
				+ ColorConfig.BlackString + value;
		}
		
		public void SetSilverCost(int value)
		{
			silverCost.text = ColorConfig.MiniumString + "消耗銀幣:   "
				+ ColorConfig.BlackString + value;
		}
		
		public void SetExpCount(int value)
		{
			expCount.text = ColorConfig.MiniumString + "獲得經驗: "
				+ ColorConfig.BlackString + value;
		}
	}
}
