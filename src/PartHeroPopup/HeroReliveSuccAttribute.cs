/*
 * Writes a hero's level and its four combat values after a successful relive into separate labels,
 * each value rounded to a whole number by the "0" format.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroReliveSuccAttribute : MonoBehaviour
	{
		public UILabel level;
		public UILabel hp;
		public UILabel damage;
		public UILabel phyDefend;
		public UILabel magDefend;
		
		public void SetLevel(int value)
		{
			level.text = value.ToString();
		}
		
		public void SetAttribute(AttributeValue value)
		{
			hp.text = value.hp.ToString("0");
			damage.text = value.damage.ToString("0");
			phyDefend.text = value.phyDefend.ToString("0");
			magDefend.text = value.magDefend.ToString("0");
		}
	}
}
