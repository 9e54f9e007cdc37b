/*
 * Renders one awake skill from config, coloured by whether it is active, with the description
 * fitted to the right of the title.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class UIHeroAwakeSkillRender : UIItemRenderer
	{
		private UILabel mTitle;
		private UILabel mDescription;
		
		protected override void Start()
		{
			mTitle = UnityHelper.GetLabel(transform, "Title");
			mDescription = UnityHelper.GetLabel(transform, "Description");
			base.Start();
		}

		protected override void CommitData()
		{
			AwakeSkillValue value = (AwakeSkillValue)mData;
			if (value != null)
			{
				XmlModel xml = ModelManager.GetModel<XmlModel>();
				XmlAwakeSkill xmlSkill = xml.GetXmlItem<XmlAwakeSkill>(value.id);
				mTitle.text = xmlSkill.name;
				mDescription.text = xmlSkill.info;
				
				if (value.isActive)
				{
					mTitle.color = ColorConfig.Red;
					mDescription.color = ColorConfig.Minium;
				} else {
					// Locked skills prepend the unlock level in red markup, e.g. open_lv 3 shows
					// (進階+3級解鎖), and then the info under a second colour tag.
					mDescription.text = "[ff2100](進階+" + value.open_lv + "級解鎖)[-][414141]" + xmlSkill.info;
					mTitle.color = ColorConfig.Gray;
					mDescription.color = Color.white;
				}
				
				mTitle.MakePixelPerfect();
				// The description takes what remains of 480 px after the title and starts 15 px
				// past it; e.g. a 100 px title leaves 380.
				mDescription.width = 480 - mTitle.width;
				Vector3 originPos = mTitle.transform.localPosition;
				Vector3 descPos = mDescription.transform.localPosition;
				descPos.x = originPos.x + mTitle.width + 15;
				mDescription.transform.localPosition = descPos;
			}
		}
	}
}
