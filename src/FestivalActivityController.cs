/*
 * Screen controller that connects the festival model to its child canvases and tracks two values:
 * mType (the selected tab) and mDay (the selected day). Start requests red dots, subscribes to the
 * model's three results and attaches the canvases. It then calls OnCreateType(1, 1), which shows
 * either the sell canvas or the list canvas and requests day info. Each info result goes to the
 * canvas for the current tab. Each award result shows the reward popup and refreshes the red dots.
 * OnDestroy removes all three observers.
 */
using UnityEngine;

public class FestivalActivityController : Controller
{
    IFestivalActivityModel mModel;
	
	UIScriptBehaviour mDayCanvas;
	UIScriptBehaviour mTabCanvas;
	UIScriptBehaviour mSellCanvas;
	UIScriptBehaviour mCanvas;
	UIScriptBehaviour mRedDotCanvas;
	UIScriptBehaviour mAwardCanvas;
	
	UITexture mBg;
	
	private int mType;
	private int mDay;
	
	protected override void Start()
    {
        mModel = ModelManager.GetModel("FestivalActivityModel") as IFestivalActivityModel;
		mModel.DoGetSevenFestivalRedRequest();
		
        mModel.AddObserver(FestivalActivityEventType.GET_SEVEN_DAY_INFO_RESULT, OnGetSevenDayInfoResult);
		mModel.AddObserver(FestivalActivityEventType.GET_SEVEN_FESTIVAL_AWARD_RESULT, OnGetSevenFestivalAwardResult);
		mModel.AddObserver(FestivalActivityEventType.GET_SEVEN_FESTIVAL_RED_RESULT, OnGetSevenFestivalRedResult);

		SubUserInfoController.Show(this.gameObject.transform, 32, -68);

		mBg = UnityHelper.Get<UITexture>(transform, "Background");
		
		GameObject dayCanvas = UnityHelper.GetObject(transform, "DayCanvas");
		mDayCanvas = ScriptManager.AddScript(dayCanvas, "FestivalActivityDayCanvas");
		mDayCanvas.onTrigger = OnDayCanvasTrigger;
		
		GameObject tab = UnityHelper.GetObject(transform, "Tab");
		mTabCanvas = ScriptManager.AddScript(tab, "FestivalActivityTabCanvas");
		mTabCanvas.onTrigger = OnTabTrigger;
		
		GameObject sellCanvas = UnityHelper.GetObject(transform, "SellCanvas");
		mSellCanvas = ScriptManager.AddScript(sellCanvas, "FestivalActivitySellCanvas");
		mSellCanvas.onTrigger = OnSellCanvasTrigger;
		// Places the sell canvas half a screen height plus 50 below centre.
		mSellCanvas.transform.localPosition = new Vector3(0,  - Config.RealHeight / 2 - 50);
		
		GameObject canvas = UnityHelper.GetObject(transform, "Canvas");
		mCanvas = ScriptManager.AddScript(canvas, "FestivalActivityCanvas");
		mCanvas.onTrigger = OnCanvasTrigger;
		
		mRedDotCanvas = ScriptManager.AddScript(transform.gameObject, "FestivalActivityRedDotCanvas");   
		
		GameObject awardCanvas = UnityHelper.GetObject(transform, "AwardCanvas");
	    mAwardCanvas = ScriptManager.AddScript(awardCanvas, "SevenDayAwardCanvas");
		mAwardCanvas.transform.localPosition = new Vector3(0,  - Config.RealHeight / 2);
		
		// mDay starts at 1. The first info result replaces it with the server's day count, capped
		// at 7.
		mDay = 1;
		OnCreateType(1, mDay);
		base.Start();	
    }

	private void OnTabTrigger(string type, object data)
	{
		if (type == FestivalActivityEventType.ON_CHANGE_TAB)
		{
			int val = (int)data;
			
			OnCreateType(val, mDay);
		}
	}
	
	protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(FestivalActivityEventType.GET_SEVEN_DAY_INFO_RESULT, OnGetSevenDayInfoResult);
			mModel.RemoveObserver(FestivalActivityEventType.GET_SEVEN_FESTIVAL_AWARD_RESULT, OnGetSevenFestivalAwardResult);
			mModel.RemoveObserver(FestivalActivityEventType.GET_SEVEN_FESTIVAL_RED_RESULT, OnGetSevenFestivalRedResult);
		}
        base.OnDestroy();
    }
	
	private void OnDayCanvasTrigger(string type, object data)
	{
		if (type == "ClickDay")
		{
			// A day click always returns to tab 1, and Call("OnSetTab") asks the tab canvas to
			// update its selection.
			mDay = (int)data;
			OnCreateType(1, mDay);
			mTabCanvas.Call("OnSetTab");
		}
		if (type == "ClickHelp")
		{
			// data here is the XmlSevenA entry sent by the day canvas's help button.
			mAwardCanvas.gameObject.SetActive(true);
			mAwardCanvas.Data = data;
		}
	}
	
	private void OnGetSevenDayInfoResult(object data)
    {
		FestivalActivityInfoVO infoVO = (FestivalActivityInfoVO)data;
		
		// The background is chosen by templeId. An unmatched id keeps the previous texture.
		if (infoVO.templeId == FestivalActivityEventType.XY_SEVEN_A1)
		{
			mBg.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Background", "background29"));
		}
		if (infoVO.templeId == FestivalActivityEventType.XY_SEVEN_A2)
		{
			mBg.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Background", "background30"));
		}
		if (infoVO.templeId == FestivalActivityEventType.XY_SEVEN_A3)
		{
			mBg.mainTexture = AssetManager.Load<Texture>(AssetURI.GetSpritePath("Background", "background35"));
		}
		
		infoVO.trueDay = mDay;
		
		if (mType == 2)
		{
			mSellCanvas.Data = infoVO;
		}
		else
		{
			// Tabs map to list types as 1→1, 3→2 and 4→3. FestivalActivityCanvas uses that type to
			// pick its renderer, so tab 4 shows shop rows.
			if (mType == 1)
			{
				infoVO.type = 1;
			}
			if (mType == 3)
			{
				infoVO.type = 2;
			}
			if (mType == 4)
			{
				infoVO.type = 3;
			}
			mCanvas.Data = infoVO;
		}
		
		// Only the first result fills the day canvas. It then reloads tab 1 for the server's day
		// count capped at 7, which sends a second info request. Example: days 9 reloads day 7.
		if (mDayCanvas.Data == null)
		{
			mDayCanvas.Data = infoVO;
            int day = infoVO.days > 7 ? 7 : infoVO.days;
			OnCreateType(1, day);
		}
		
		mTabCanvas.Data = infoVO;
		
    }

	private void OnGetSevenFestivalAwardResult(object data)
    {
		// The popup goes to whichever canvas the current tab shows. Red dots are requested again
		// because claiming changes them.
		if (mType != 2)
		{
			mCanvas.Call("OnCreateRewardPopup");
		}
		else
		{
			mSellCanvas.Call("OnCreateRewardPopup");
		}
		mModel.DoGetSevenFestivalRedRequest();
    }

	private void OnSellCanvasTrigger(string type, object data)
	{
		if (type == "ClickBuySell")
		{
			ASObject obj = new ASObject();
			obj["id"]=(int)data;
			// The request carries the raw tab number in "type", not the remapped list type.
			obj["type"]=mType;
			obj["day"]=mDay;
			mModel.DoGetSevenFestivalAwardRequest(obj);
		}
	}
	
	private void OnCanvasTrigger(string type, object data)
	{
		if (type =="BuyShopGoods")
        {
			ASObject obj = new ASObject();
			obj["id"]=(int)data;
			obj["type"]=mType;
			obj["day"]=mDay;
			mModel.DoGetSevenFestivalAwardRequest(obj);
		}
		if (type == FestivalActivityEventType.ON_CLICK_ITEM)
		{
			ASObject obj = new ASObject();
			obj["id"]=(int)data;
			obj["type"]=mType;
			obj["day"]=mDay;
			mModel.DoGetSevenFestivalAwardRequest(obj);
		}
	}
	
	private void OnGetSevenFestivalRedResult(object data)
    {
		if (mModel.SevenDayRed != null)
		{
			// The red VO is stamped with the selected day, which the red-dot canvas compares
			// against each day entry to decide which tab dots to show.
			mModel.SevenDayRed.day = mDay;
			mRedDotCanvas.Data = mModel.SevenDayRed;
			// An empty info list clears this activity's flag on the city screen.
			if (mModel.SevenDayRed.info.Count == 0)
			{
				CityModel cityModel = ModelManager.GetModel<CityModel>();
		        cityModel.UpdateFlag("FestivalActivity", false, 0);
		   }
		}
	}
	
	private void OnCreateType(int type, int day)
	{
		// State is set before the request so the result handler reads the matching mType and mDay.
		this.mType = type;
		this.mDay = day;
		mSellCanvas.gameObject.SetActive(false);
		mCanvas.gameObject.SetActive(false);
		if (mType == 2)
		{
			mSellCanvas.gameObject.SetActive(true);
		}
		else
		{
			mCanvas.gameObject.SetActive(true);
		}
			
		ASObject obj = new ASObject();
		obj["type"] = mType;
		obj["day"] = day;
        mModel.DoGetSevenDayInfoRequest(obj);
		
		// The cached red VO, which stays null until the first red result arrives, is redrawn at
		// once for the new day.
		if (mModel.SevenDayRed != null)
		{
			mModel.SevenDayRed.day = mDay;
		    mRedDotCanvas.Data = mModel.SevenDayRed;	
		}
	}
}
