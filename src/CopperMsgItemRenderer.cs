/*
 * Shows a message row by writing a CopperMsgVO's time string and message into two labels that
 * Start looks up, so Start must run before CommitData.
 */
using UnityEngine;

public class CopperMsgItemRenderer : UIItemRenderer
{
	private UILabel mLblDesc;
	private UILabel mLblTime;
	
	public CopperMsgItemRenderer ()
	{
	}
	
	protected override void Start ()
	{
		mLblDesc = UnityHelper.GetLabel (transform, "InfoLabel");
		mLblDesc.text = string.Empty;
		mLblDesc.MakePixelPerfect ();
		
		mLblTime = UnityHelper.GetLabel (transform, "DayLabel");
		mLblTime.text = string.Empty;
		mLblTime.MakePixelPerfect ();
		
		base.Start ();
	}
	
	protected override void  CommitData ()
	{
		base.CommitData ();
		// mData must be a CopperMsgVO, or this cast throws.
		CopperMsgVO o = (CopperMsgVO)mData;
		
		mLblTime.text = o.time_str;
		mLblTime.MakePixelPerfect ();
		mLblDesc.text = o.message;
		mLblDesc.MakePixelPerfect ();
	}
}
