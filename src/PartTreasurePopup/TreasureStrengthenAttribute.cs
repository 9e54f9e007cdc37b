/*
 * Fills the strengthen panel for one treasure: name coloured by quality, level, bonus, attribute
 * and skill text, and two experience bars. SetAttributeChange switches between a pending-change
 * state, with a green tweened level, and the plain state.
 */
using UnityEngine;

namespace PartTreasurePopup
{
	public class TreasureStrengthenAttribute : MonoBehaviour
	{
		public UILabel treasureName;
		public UILabel addition;
		public UILabel attribute;
		public UILabel attributeChange;
		public UILabel skill;
		public UILabel level;
		public UIProgressBar expProgress;
		public UIProgressBar expLight;
		public TweenAlpha levelTween;
		
		public void SetName(string value, int quality)
		{
			treasureName.color = ColorConfig.GetColor(quality);
			treasureName.text = value;
		}

		public void SetLevel(int value)
		{
			level.text = value.ToString();
		}

		public void SetAddition(int value)
		{
			addition.text = "+" + value;
		}
		
		public void SetExpProgress(float value)
		{
			expProgress.value = value;
		}
		
		public void SetExpLight(float value)
		{
			// The light bar is hidden for a value of 0 or below and shown otherwise.
			expLight.gameObject.SetActive(value > 0);
			expLight.value = value;
		}

		public void SetAttribute(string value)
		{
			attribute.text = value;
		}
		
		public void SetAttributeChange(string value)
		{
			// A null value means no change: the change label is hidden, the level tween is stopped
			// and the level goes back to the Minium colour.
			if (value != null)
			{
				attributeChange.text = value;
				attributeChange.gameObject.SetActive(true);
				levelTween.enabled = true;
				level.color = new Color(0, 0.5f, 0);
			}
			else
			{
				attributeChange.gameObject.SetActive(false);
				levelTween.enabled = false;
				level.color = ColorConfig.Minium;
			}
		}

		public void SetSkill(string value)
		{
			skill.text = value;
		}
	}
}
