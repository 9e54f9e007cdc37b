/*
 * Sets the description text and flags the attached auto-size component to resize.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class HeroDescription : MonoBehaviour
	{
		public UILabel desc;
		public UIAutoSize autoSize;
		
		public void SetDesc(string value)
		{
			desc.text = value;
			autoSize.resizeNow = true;
		}
	}
}
