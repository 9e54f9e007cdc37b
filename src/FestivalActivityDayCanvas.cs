/*
 * Festival day picker over SevenDayDayCanvas. After base CommitData it sets the title and the
 * sprites of every day button by templeId, and disables the button for the current day. It shows
 * the end time and the remaining claim time, and runs a one-second timer only while remainTime is
 * positive.
 */
using UnityEngine;

public class FestivalActivityDayCanvas : SevenDayDayCanvas
{
 	UILabel mLblTittle;

	protected override void Start()
    {
		mLblTittle = UnityHelper.GetLabel(transform, "Tittle/Label");
		
		mLblTittle.text = string.Empty;
		mLblTittle.MakePixelPerfect();
		
        base.Start();
		
	}
	
	protected override void OnClickHelp()
	{
		if (onTrigger != null)
		{
			// The help data is always XmlSevenA entry 7.
			object data = XmlModel.Get<XmlSevenA>(7);
		    onTrigger("ClickHelp", data);
		}
	}
	
	protected override void CommitData()
	{
		base.CommitData();
		if (mData != null)
		{
			FestivalActivityInfoVO infoVO = (FestivalActivityInfoVO)mData;
			string temp = string.Empty;
			if(infoVO.templeId == FestivalActivityEventType.XY_SEVEN_A1)
			{
				temp = string.Empty;
				mLblTittle.text = "節日狂歡";
			}
			if (infoVO.templeId == FestivalActivityEventType.XY_SEVEN_A2)
			{
				temp = "_ny";
				mLblTittle.text = "春節狂歡";
			}
			if (infoVO.templeId == FestivalActivityEventType.XY_SEVEN_A3)
			{
				temp = "_mc";
				mLblTittle.text = "聖誕狂歡";
			}
			mLblTittle.MakePixelPerfect();
			GameObject resource = AssetManager.LoadAtModule("SevenDay", "FestivalActivity");
			UIAtlas  sprite = resource.GetComponent<UIAtlas>();
			for (int i = 0; i < mBtn.Count; i++)
			{
				// The seventh button (index 6) uses "_7" sprites. Example: with XY_SEVEN_A2 its
				// normal sprite is "btn_normal_7_ny".
				string top = i == 6 ? "_7" : string.Empty; 
				mBtn[i].GetComponent<UISprite>().atlas = sprite;
				mBtn[i].normalSprite = "btn_normal" + top + temp;
				mBtn[i].hoverSprite = "btn_normal" +  top + temp;
				mBtn[i].pressedSprite = "btn_select" + top + temp;
				mBtn[i].disabledSprite = "btn_select" + top + temp;
				// All buttons are re-enabled first, so only the current day stays disabled. Its
				// disabled sprite and white colours make it look selected.
				mBtn[i].isEnabled=true;
				mBtn[i].disabledColor = new Color(1,1,1);
				mLbl[i].color=new Color(1,1,1);
			}
			// Days are capped at 7. Example: days 3 disables mBtn[2].
			mDay =infoVO.days > 7 ? 7 : infoVO.days;
			mBtn[mDay-1].isEnabled=false;
			mLblTimeDesc.text = "[72ff00]活動結束時間:\n"+infoVO.endTime
						+"\n\n[-]領獎剩餘時間:\n"+SetLeftTime(infoVO.remainTime);
			mLblTimeDesc.MakePixelPerfect();
			
			// Removing the handler before adding it keeps repeated CommitData calls from stacking
			// timers.
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			if(infoVO.remainTime > 0)
			{
				UpdateManager.GetInstance().AddTimerHandler(TimeHandler,1.0f,-1);
			}
		}
	}
}
