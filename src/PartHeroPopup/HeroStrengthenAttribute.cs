/*
 * Strengthen panel view: sets the level, the experience bar and highlight bar, and the four
 * attribute labels. It also shows an optional block of attribute gains, and that block's
 * visibility also drives the level tween and the level colour.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroStrengthenAttribute : MonoBehaviour
	{
		public UILabel level;
		public UILabel hp;
		public UILabel damage;
		public UILabel phyDefend;
		public UILabel magDefend;
		public UIProgressBar expProgress;
		public UIProgressBar expLight;
		public TweenAlpha levelTween;
		
		public GameObject attributeChange;
		
		public UILabel changeHP;
		public UILabel changeDamage;
		public UILabel changePhyDefend;
		public UILabel changeMagDefend;
		
		public void SetLevel(int value)
		{
			level.text = value.ToString();
		}
		
		public void SetExpProgress(float value)
		{
			expProgress.value = value;
		}

		public void SetExpLight(float value)
		{
			// The highlight bar is hidden for zero or negative values.
			expLight.gameObject.SetActive(value > 0);
			expLight.value = value;
		}
		
		public void SetAttribute(AttributeValue value)
		{
			hp.text = ColorConfig.GetAttribute("生命: ", value.hp.ToString("0"));
			damage.text = ColorConfig.GetAttribute("攻擊: ", value.damage.ToString("0"));
			phyDefend.text = ColorConfig.GetAttribute("物防: ", value.phyDefend.ToString("0"));
			magDefend.text = ColorConfig.GetAttribute("法防: ", value.magDefend.ToString("0"));
		}
		
		public void SetAttributeChangeActive(bool value)
		{
			attributeChange.SetActive(value);
			levelTween.enabled = value;
			// While gains are shown the level turns dark green; otherwise it returns to the Minium
			// colour.
			if (value)
			{
				level.color = new Color(0, 0.5f, 0);
			} 
			else
			{
				level.color = ColorConfig.Minium;
			}
		}
		
		public void SetAttributeChange(AttributeValue value)
		{
			// Values are deltas and get a plus sign; the "0" format rounds them to whole numbers.
			changeHP.text = "+" + value.hp.ToString("0");
			changeDamage.text = "+" + value.damage.ToString("0");
			changePhyDefend.text = "+" + value.phyDefend.ToString("0");
			changeMagDefend.text = "+" + value.magDefend.ToString("0");
		}
	}
}
