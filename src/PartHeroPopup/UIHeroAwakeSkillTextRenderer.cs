/*
 * Simpler awake skill line using inspector-assigned labels. Active skills get the red and Minium
 * colours and locked ones grey. The description is moved 5 px past the title without being
 * resized.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class UIHeroAwakeSkillTextRenderer : UIItemRenderer
	{	
		public UILabel title;
		public UILabel description;
		
		protected override void CommitData()
		{
			AwakeSkillValue value = (AwakeSkillValue)mData;
			if (value != null)
			{
				XmlModel xml = ModelManager.GetModel<XmlModel>();
				XmlAwakeSkill xmlSkill = xml.GetXmlItem<XmlAwakeSkill>(value.id);
				title.text = xmlSkill.name;
				description.text = xmlSkill.info;
				
				if (value.isActive)
				{
					title.color = ColorConfig.Red;
					description.color = ColorConfig.Minium;
				} else {
					title.color = Color.gray;
					description.color = Color.gray;
				}
				
				Vector3 originPos = title.transform.localPosition;
				Vector3 descPos = description.transform.localPosition;
				// The title width is not recalculated here, so the offset uses whatever width the
				// label already has.
				descPos.x = originPos.x + title.width + 5;
				description.transform.localPosition = descPos;
			}
		}
	}
}
