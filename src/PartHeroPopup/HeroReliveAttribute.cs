/*
 * Setters for a relive panel: hero name, relive level, qualification, a five-line level and
 * attribute block, and a column of attribute gains placed beside that block.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroReliveAttribute : MonoBehaviour
	{
		public UILabel heroName;
		public UILabel reliveLevel;
		public UILabel qualification;
		public UILabel attribute;
		public UILabel change;
		
		public void SetHeroName(string value)
		{
			heroName.text = value;
		}
		
		public void SetReliveLevel(int value)
		{
			reliveLevel.text = "+" + value.ToString();
		}
		
		public void SetQualification(int value)
		{
			qualification.text = "資質: " + value;
		}
		
		public void SetAttribute(int lv, AttributeValue value)
		{
			string att = ColorConfig.GetAttribute("等    級: ", lv.ToString());
			att += "\n" + ColorConfig.GetAttribute("生    命: ", value.hp.ToString("0"));
			att += "\n" + ColorConfig.GetAttribute("攻    擊: ", value.damage.ToString("0"));
			att += "\n" + ColorConfig.GetAttribute("物理防禦: ", value.phyDefend.ToString("0"));
			att += "\n" + ColorConfig.GetAttribute("法術防禦: ", value.magDefend.ToString("0"));
			attribute.text = att;
		}
		
		public void SetAttributeChange(AttributeValue oldValue, AttributeValue newValue)
		{
			// Gains are new minus old, e.g. hp 1000 to 1250 gives +250. The leading newline leaves
			// the first row blank, so each gain lines up with the hp, damage and defence rows
			// below the level row that SetAttribute writes.
			string att = "\n+" + (newValue.hp - oldValue.hp).ToString("0");
			att += "\n+" + (newValue.damage - oldValue.damage).ToString("0");
			att += "\n+" + (newValue.phyDefend - oldValue.phyDefend).ToString("0");
			att += "\n+" + (newValue.magDefend - oldValue.magDefend).ToString("0");
			if (change != null)
			{
				// The change column is placed the attribute label's width plus 5 to the right of
				// that label's position.
				Vector3 pos = attribute.transform.localPosition;
				pos.x += attribute.width + 5;
				change.transform.localPosition = pos;
				change.text = att;
			}
		}
	}
}
