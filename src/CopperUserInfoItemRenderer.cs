/*
 * Renders one field slot from a CopperUserInfoVO. The sprite name comes from type, with an "a"
 * suffix while the slot is occupied. The label shows either unoccupied text or occupied text with
 * an end_time countdown. TimeHandler lowers end_time on the data object itself once per second
 * until it reaches zero, then reverts the sprite and label. A click copies the slot fields and the
 * current user's details into a CopperPageInfoVO and raises ITEM_CLICK, or shows an alert when
 * region_id is 0.
 */
using UnityEngine;

public class CopperUserInfoItemRenderer : UIItemRenderer
{
	/// <summary>
	/// Event name under which the built CopperPageInfoVO is passed to eventHandler.
	/// </summary>
	public static string ITEM_CLICK = "ClickCopperItem";
	private UISprite mItem;
	private UILabel mLbl;
	
	public CopperUserInfoItemRenderer ()
	{
	}
	
	protected override void Start ()
	{
		mItem = UnityHelper.GetSprite (transform, "Item");
		// Default sprite and unoccupied text stay shown until CommitData runs.
		mItem.spriteName = "copper_1";
		mLbl = UnityHelper.GetLabel (transform, "Label");
		mLbl.text = "未佔領";
		mLbl.MakePixelPerfect ();
		base.Start ();
	}
	
	void OnDestroy ()
	{
		UpdateManager.GetInstance ().RemoveTimerHandler (TimeHandler);
	}
	
	private void OnClick ()
	{
		AudioManager.PlayButtonSound ();
		if (eventHandler != null) {
			CopperUserInfoVO vo = (CopperUserInfoVO)mData;
			CopperPageInfoVO infovo = new CopperPageInfoVO ();
			infovo.region_id = vo.region_id;
			infovo.page_id = vo.page_id;
			infovo.page_pos = vo.page_pos;
			infovo.type = vo.type;
			infovo.end_time = vo.end_time;
			// The nickname, id, level and family name come from the logged-in user through
			// GlobalModel, not from the slot data.
			infovo.nickname = GlobalModel.GetUser ().nickname;
			infovo.cuser_id = GlobalModel.GetUser ().id;
			infovo.level = GlobalModel.GetUser ().level;
			infovo.family_name = GlobalModel.GetUser ().family_name;
			infovo.overtime = vo.overtime;

			infovo.gold = vo.gold;
			// A region_id of 0 shows the alert and raises no event, even though the page info has
			// already been filled.
			if(infovo.region_id==0)
			{
				LabelAlert.Show("主人還沒有佔領藥田",null);
				return;
			}
			eventHandler (ITEM_CLICK, infovo);
		}
	}

	protected override void  CommitData ()
	{
		CopperUserInfoVO o = (CopperUserInfoVO)mData;
		mItem.spriteName = "copper_"+o.type;
		mItem.MakePixelPerfect();

		// Clearing any earlier registration before adding one keeps this slot at one tick per
		// second.
		UpdateManager.GetInstance ().RemoveTimerHandler (TimeHandler);
		if(o.end_time>0)
		{
			mLbl.text = "已佔領\n"+"[00da00]"+SetLeftTime(o.end_time);
			mLbl.MakePixelPerfect ();
			UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(TimeHandler), 1f, -1);
			// For example, an occupied slot of type 2 shows "copper_2a", and TimeHandler sets it
			// back to "copper_2" when the time runs out.
			mItem.spriteName = "copper_"+o.type+"a";
			mItem.MakePixelPerfect();
		}
		else
		{
			mLbl.text = "未佔領";
			mLbl.MakePixelPerfect ();
		}
	}

	void TimeHandler()
	{
		CopperUserInfoVO o = (CopperUserInfoVO)mData;
		// This lowers end_time on the shared data object, so rebinding the same object resumes
		// from the reduced value.
		o.end_time--;
		if(o.end_time>0)
		{
			mLbl.text = "已佔領\n"+"[00da00]"+SetLeftTime(o.end_time);
			mLbl.MakePixelPerfect ();
		}
		else
		{
			// At zero the label switches to unoccupied text instead of showing 00:00:00.
			UpdateManager.GetInstance ().RemoveTimerHandler (TimeHandler);
			mLbl.text = "未佔領";
			mLbl.MakePixelPerfect ();
			mItem.spriteName = "copper_"+o.type;
			mItem.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Formats as HH:MM:SS; for example, 59 gives "00:00:59".
	/// </summary>
	private string SetLeftTime (int time)
	{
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
