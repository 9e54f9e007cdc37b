/*
 * Row in the summary grid that shows two strings from an ASObject: "val", the attribute name, and
 * "num", the coloured total, as built by CreatSumBuff.
 */
using UnityEngine;

public class HeroBuffLabelItemRenderer : UIItemRenderer {
	private UILabel mLabel;
	private UILabel mLblNum;
	protected override void Start()
	{
		mLabel 								= UnityHelper.GetLabel(transform, "Label");
		mLblNum								= UnityHelper.GetLabel(mLabel, "LabelNum");
		base.Start();
	}
	
	protected override void CommitData()
	{
		base.CommitData();
		ASObject obj 						= (ASObject)mData;
		string str 							= (string)obj["val"];
		mLabel.text 						= str;
		mLabel.MakePixelPerfect();
		string strNum 						= (string)obj["num"];
		mLblNum.text 						= strNum;
		mLblNum.MakePixelPerfect();
	}
}
