/*
 * Renders one attribute line from a TacticsAttributeValue, formatted by its XmlNumericBaseCell
 * row, with an up or down arrow whenever change is nonzero.
 */
using UnityEngine;

public class UITacticsAttributeRender : UIItemRenderer 
{	
	protected UILabel mAttribute;
	protected UISprite mArrow;
	
	protected override void Start()
	{		
		mAttribute = UnityHelper.GetLabel(transform, "Label");
		mArrow     = UnityHelper.GetSprite(transform, "Sprite");
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		TacticsAttributeValue data = mData as TacticsAttributeValue;
		if (data != null)
		{
			XmlNumericBaseCell xml = XmlModel.Get<XmlNumericBaseCell>(data.type);
			if (xml == null)
				return;			
			
			if (data.change != 0)
			{				
				string arrow = data.change > 0 ? "up_arrow" : "down_arrow";
				string sign = data.change > 0 ? ":[00ff00]+" : ":[ff0000]+";
				// num_type 2 values show one decimal and a % sign, e.g. 12.34 becomes 12.3%; other
				// types are rounded to whole numbers.
				string val = xml.num_type == 2 ? System.Math.Round((double)data.value, 1).ToString() + "%" : data.value.ToString("0");
				mArrow.gameObject.SetActive(true);
				mArrow.spriteName = arrow;
				mAttribute.text = xml.display_st + sign + val;
				Vector3 arrowPos = mArrow.transform.localPosition;
				// The arrow sits at half the label width, so it follows the end of the text.
				arrowPos.x = mAttribute.width / 2f;
				mArrow.transform.localPosition = arrowPos;	
			}
			else
			{
				string val = xml.num_type == 2 ? System.Math.Round((double)data.value, 1).ToString() + "%" : data.value.ToString("0");
				mArrow.gameObject.SetActive(false);
				mAttribute.text = xml.display_st + ":[ffff00]+" + val;
			}
		}
	}
}
