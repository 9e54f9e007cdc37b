/*
 * Fills a treasure detail panel's labels from values the caller passes in, colouring the name by
 * quality. It also shows or hides the refine section, re-running the layout box and resizing the
 * background to fit.
 */
using UnityEngine;

namespace PartTreasurePopup
{
	public class TreasureAttribute : MonoBehaviour
	{
		public UILayoutBox layoutBox;
		public UISprite background;
		public UILabel treasureName;
		public UILabel addition;
		public UILabel level;
		public UILabel description;
		public GameObject refine;
		public UILabel normalAttribute;
		public UILabel refineAttribute;
		public UILabel unlockAttribute;
		
		public void SetName(string value, int quality)
		{
			treasureName.color = ColorConfig.GetColor(quality);
			treasureName.text = value;
		}

		public void SetAddition(int value)
		{
			addition.text = "+" + value;
		}

		public void SetLevel(int value)
		{
			level.text = "等級: " + value;
		}
		
		public void SetDescription(string value)
		{
			description.text = value;
		}
		
		public void SetNormalAttribute(string value)
		{
			normalAttribute.text = value;
		}

		public void SetRefineAttribute(string value)
		{
			refineAttribute.text = value;
		}

		public void SetUnlockAttribute(string value)
		{
			unlockAttribute.text = value;
		}
		
		/// <summary>
		/// Returns early when the refine section is already in the requested state, so the layout
		/// and background only change on a real switch. Showing the section makes the background
		/// 550 high; hiding it makes it 450.
		/// </summary>
		public void SetRefineActive(bool value)
		{
			if (refine.activeSelf == value)
			{
				return;
			}

			refine.SetActive(value);
			layoutBox.Layout();
			background.height = value ? 550 : 450;
		}
	}
}
