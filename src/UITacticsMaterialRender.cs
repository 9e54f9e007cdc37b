/*
 * Cell for one tactics fragment in a material list. It shows the quality frame and the fragment
 * picture from XmlFormationFragment, plus the experience it gives, the owned count and a selected
 * marker. A click raises "Click" with its data.
 */
using UnityEngine;

public class UITacticsMaterialRender : UIItemRenderer
{
	private UISprite mColor;
	
	private UISprite mIcon;
	
	private UISprite mBorder;
	
	private UILabel mExp;
	
	private UILabel mNumber;
	
	private GameObject mSelected;
	
	protected override void Start()
	{
		mColor = UnityHelper.GetSprite(transform, "Color");
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mBorder = UnityHelper.GetSprite(transform, "Border");
		mExp = UnityHelper.GetLabel(transform, "Label");
		mNumber = UnityHelper.GetLabel(transform, "Number");
		
		mSelected = UnityHelper.GetObject(transform, "Selected");
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		TacticsFragmentValue value = mData as TacticsFragmentValue;
		
		if (value != null)
		{
			XmlFormationFragment xml = XmlModel.Get<XmlFormationFragment>(value.item_id);
			// An unknown item_id returns before any field is touched, so the cell keeps its
			// previous look.
			if(xml == null) return;
			mColor.spriteName = "frame_color_" + xml.quality;
			mIcon.spriteName = xml.fargment_pic;
			mBorder.spriteName = "item_frame_" + xml.quality;
			
			mExp.text = "經驗[00ff00]" + xml.formation_exp;
			
			mNumber.text = value.num.ToString();
			
			// The marker follows value.selected on each commit, so selection changes show only
			// after the data is committed again.
			mSelected.SetActive(value.selected);
		}
	}
	
	private void OnClick()
	{
		if (eventHandler != null)
		{
			eventHandler("Click", mData);
		}
	}
}
