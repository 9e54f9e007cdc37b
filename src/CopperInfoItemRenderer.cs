/*
 * Renders one info row from an ASObject that carries index, desc and tittle entries. A row with
 * index 2 treats desc as whole seconds and shows a green countdown; every other row shows desc as
 * text. The countdown is driven by a once-per-second UpdateManager timer that CommitData registers
 * and that TimeHandler or OnDestroy removes.
 */
using UnityEngine;

public class CopperInfoItemRenderer : UIItemRenderer
{
	private UILabel mLblTittle;
	private UILabel mLblDesc;
	/// <summary>
	/// Remaining seconds for an index-2 row: CommitData sets it and each TimeHandler tick lowers it
	/// by one.
	/// </summary>
	private int time;

	public CopperInfoItemRenderer ()
	{}

	protected override void Start ()
	{
		mLblDesc = UnityHelper.GetLabel (transform, "Canvas/Label");
		mLblDesc.text = string.Empty;

		mLblTittle = UnityHelper.GetLabel (transform, "Tittle/Label");
		mLblTittle.text = string.Empty;

		base.Start ();
	}

	void OnDestroy ()
	{
		// Unregisters so the timer stops calling into this row's labels after it is destroyed.
		UpdateManager.GetInstance ().RemoveTimerHandler (TimeHandler);
	}

	protected override void  CommitData ()
	{
		base.CommitData ();
		ASObject o = (ASObject)mData;

		int index = (int)o ["index"];
		// Removing first keeps a reused row from keeping an earlier entry's countdown, or from
		// registering the handler twice and dropping two seconds per tick.
		UpdateManager.GetInstance ().RemoveTimerHandler (TimeHandler);
		
		// Only index 2 stores an int under desc, and other rows store a string, so each cast
		// matches one branch.
		if (index == 2) {
			time = (int)o ["desc"];
			mLblDesc.text = "[00ff00]" + SetLeftTime (time);
			// A start of zero or below shows the value once and registers no timer.
			if (time > 0) {
				UpdateManager.GetInstance ().AddTimerHandler (TimeHandler, 1f,-1);
			}
		} else {
			mLblDesc.text = (string)o ["desc"];
		}
		mLblDesc.MakePixelPerfect ();
		mLblTittle.text = (string)o ["tittle"];
		mLblTittle.MakePixelPerfect ();
	}
	
	private void TimeHandler ()
	{
		time--;
		mLblDesc.text = "[00ff00]" + SetLeftTime (time);
		mLblDesc.MakePixelPerfect ();
	
		// The label has just been set to 00:00:00, so removing the handler leaves it there.
		if (time <= 0) {
			UpdateManager.GetInstance ().RemoveTimerHandler (TimeHandler);	
		}
	}

	private string SetLeftTime (int time)
	{
		// For example, 3725 gives hour 1, minute 2 and second 5, so the result is "01:02:05";
		// hours are not capped at two digits.
		int hour      = time / 3600;
		int minute    = (time/60)%60; 				//取模是得到余数
		int second    = time % 60;
		string str = string.Empty;
		if (hour < 10) {
			str += "0";
		}
		str += hour + ":";
		
		if (minute < 10) {
			str += "0";
		}
		str += minute + ":";
		
		if (second < 10) {
			str += "0";
		}
		str += second;
		return str;
	}
}
