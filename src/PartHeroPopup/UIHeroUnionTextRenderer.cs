/*
 * Text-only union line using inspector labels: config name and info, dark green and Minium when
 * active, grey otherwise. The description is moved 5 px past the title's current width.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class UIHeroUnionTextRenderer : UIItemRenderer
	{
		public UILabel title;
		public UILabel description;
		
		protected override void CommitData()
		{
			UnionValue value = (UnionValue)mData;
			if (value != null)
			{
				XmlModel xml = ModelManager.GetModel<XmlModel>();
				// Looks up the entry through the model manager's XmlModel instance rather than the
				// static Get.
				XmlUnion xmlSkill = xml.GetXmlItem<XmlUnion>(value.id);
				title.text = xmlSkill.name;
				description.text = xmlSkill.info;
				
				if (value.isActive)
				{
					title.color = ColorConfig.DarkGreen;
					description.color = ColorConfig.Minium;
				} else {
					title.color = Color.gray;
					description.color = Color.gray;
				}

				Vector3 originPos = title.transform.localPosition;
				Vector3 descPos = description.transform.localPosition;
				descPos.x = originPos.x + title.width + 5;
				description.transform.localPosition = descPos;
			}
		}
	}
}
