/*
 * Renders one union bonus from config in three states: active, locked with a reason message, or
 * locked without one. The description is sized to fit beside the title.
 */
using UnityEngine;

namespace PartHeroPopup
{
	public class UIHeroUnionRender : UIItemRenderer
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
			UnionValue value = (UnionValue)mData;
			if (value != null)
			{
				XmlUnion xmlUnion = XmlModel.Get<XmlUnion>(value.id);
				// With no config for the id, the labels keep their old content.
				if (xmlUnion == null)
				{
					return;
				}
				mTitle.text = xmlUnion.name;
				if (value.isActive)
				{
					mTitle.color = ColorConfig.DarkGreen;
					mDescription.color = ColorConfig.Minium;
					mDescription.text = xmlUnion.info;
				} 
				else if (!string.IsNullOrEmpty(value.msg))
				{
					mTitle.color = ColorConfig.Gray;
					mDescription.color = Color.white;
					// The message appears in red parentheses before the grey info text.
					mDescription.text = "[ff0000](" + value.msg + ")[-]" + ColorConfig.GrayString + xmlUnion.info;
				}
				else {
					mTitle.color = ColorConfig.Gray;
					mDescription.color = ColorConfig.Gray;
					mDescription.text = xmlUnion.info;
				}
				
				mTitle.MakePixelPerfect();
				// E.g. a 110 px title leaves a 400 px description that starts 15 px past the
				// title.
				mDescription.width = 510 - mTitle.width;
				Vector3 originPos = mTitle.transform.localPosition;
				Vector3 descPos = mDescription.transform.localPosition;
				descPos.x = originPos.x + mTitle.width + 15;
				mDescription.transform.localPosition = descPos;
			}
		}
	}
}
