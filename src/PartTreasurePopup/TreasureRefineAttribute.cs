/*
 * Writes a refine entry's name, attribute text and level into three labels, with the level
 * prefixed by a plus, so 5 shows "+5".
 */
using UnityEngine;

namespace PartTreasurePopup
{
	public class TreasureRefineAttribute : MonoBehaviour
	{
		public UILabel itemName;
		public UILabel itemLevel;
		public UILabel refineAttribute;
		
		public void SetName(string value)
		{
			itemName.text = value;
		}

		public void SetRefine(int value)
		{
			itemLevel.text = "+" + value;
		}
		
		public void SetRefineAttribute(string value)
		{
			refineAttribute.text = value;
		}
	}
}
