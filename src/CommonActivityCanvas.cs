/*
 * Fills an activity screen from one activity record: title, description, a per-second countdown
 * and a scrolling list of reward tiers drawn by CommonActivityItemRenderer. Start sizes the panel
 * and background from the screen height and creates the labels, list and collection that
 * CommitData needs, so it must run before CommitData. CommitData restarts the timer, and
 * TimeHandler then lowers the record's own remainingTime on each tick.
 */
using UnityEngine;

public class CommonActivityCanvas : UIScriptBehaviour
{
	private UILabel mLblTittle;
	private UILabel mLblDesc;
	private UILabel mLblTime;
	private UIPanel mPnl;
	private UIListContent mListContent;
	private ListCollection mListCollection;
	protected override void Start()
	{
		// Screen height less fixed margins of 120, 50 and 156. With RealHeight 1136 this is 810,
		// so the clip height becomes 810/2+10 = 415 and its centre -207.5, which puts the clip's
		// top edge at the panel origin.
		int height = (int)Config.RealHeight - 120 - 50 - 156;
		mPnl = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		Vector4 tempV4_1 = mPnl.baseClipRegion;
		tempV4_1.w = height/2 + 10;
		tempV4_1.y = -tempV4_1.w/2;
		mPnl.baseClipRegion = tempV4_1;	
		mPnl.transform.localPosition = new Vector3(0f, -Config.RealHeight/2 - 20f);		
		mListContent = mPnl.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("CommonActivityItemRenderer", "CommonActivity");
		mListContent.itemSize = 200;
		mListContent.childrenCount = 6;
		
		mLblTittle = UnityHelper.GetLabel(transform, "Tittle");
		mLblTittle.text = string.Empty;
		mLblTittle.MakePixelPerfect();
		
		mLblDesc = UnityHelper.GetLabel(transform, "ActivityDesc/Description");
		mLblDesc.text = string.Empty;
		mLblDesc.MakePixelPerfect();
		
		mLblTime = UnityHelper.GetLabel(transform, "ActivityDesc/ActivityTime");
		mLblTime.text = string.Empty;
		mLblTime.MakePixelPerfect();

        var spriteBg = UnityHelper.GetSprite(transform, "Bg");
        spriteBg.width = 600;
        // Read after the clip is resized, so the background follows the new panel height plus 40.
        spriteBg.height = (int)mPnl.height + 40;
        spriteBg.transform.localPosition = new Vector3(0f, mPnl.transform.localPosition.y + 40f);
		
		mListCollection = new ListCollection();
		base.Start();
	}
	
	private void OnDestroy()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			CommonActivityVO vo = (CommonActivityVO)mData;
			mLblTittle.text = vo.aname;
			mLblTittle.MakePixelPerfect();
			
			// Turns literal backslash-n pairs from the data into real line breaks.
			mLblDesc.text = vo.desc.Replace("\\n", "\n");
			mLblDesc.MakePixelPerfect();
			
			mLblTime.text = "[00ff00]活動剩餘時間: " + RemainTime.SetDayLeftTime(vo.remainingTime);
			mLblTime.MakePixelPerfect();
			
			// Removing first means a repeated commit starts with no registration, and a record
			// with no time left gets no timer.
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
            if (vo.remainingTime > 0)
			    UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
			
			mListCollection.Clear();
			for(int i = 0; i < vo.list.Count; i++)
				mListCollection.Add(vo.list[i]);
            mListContent.DataProvider = mListCollection;
		}
	}

	protected virtual void TimeHandler()
	{
		CommonActivityVO vo = (CommonActivityVO)mData;
		// Counts down once per timer tick. The handler drops itself once the time reaches zero.
		vo.remainingTime--;
		mLblTime.text = "[00ff00]活動剩餘時間: " + RemainTime.SetDayLeftTime(vo.remainingTime);
		mLblTime.MakePixelPerfect();
		if(vo.remainingTime <= 0)
		UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
	}
}
