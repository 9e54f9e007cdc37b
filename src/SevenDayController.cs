/*
 * Drives the seven-day event screen: it asks the model for red-dot and per-day info over the
 * socket, and routes the replies into child canvases it attaches at Start. The four tab toggles
 * and the day-button clicks all lead into OnCreateType. That method records the current type (1
 * award, 2 and 3 the two day tabs, 4 half-price sale) and the day, swaps between the reward canvas
 * and the sale canvas, and requests fresh info. Claim and buy clicks send an award request built
 * from the same mType and mDay; its reply pops the reward on whichever canvas is active and
 * refreshes the red dots. The first info reply seeds the day canvas and reopens the award tab on
 * the latest open day.
 */
using UnityEngine;

public class SevenDayController : Controller
{
    /// <summary>
    /// Obtained from ModelManager; its cached SevenDayRed object is changed here by stamping the
    /// selected day into it.
    /// </summary>
    private ISevenDayModel mModel;

    private UIToggle mTabAward;
    private UIToggle mTabDay1;
    private UIToggle mTabDay2;
    private UIToggle mTabHalf;

    private UIScriptBehaviour mDayCanvas;
    private UIScriptBehaviour mCanvas;
    private UIScriptBehaviour mSellCanvas;
    private UIScriptBehaviour mAwardCanvas;
    private UIScriptBehaviour mTabCanvas;
    private UIScriptBehaviour mRedDotCanvas;
    /// <summary>
    /// Current tab type, 1 to 4, read by every award request and by the result handlers to pick
    /// which canvas answers.
    /// </summary>
    private int mType;
    /// <summary>
    /// Selected day; starts at 1 and is replaced by the first info reply, with days capped at 7.
    /// </summary>
    private int mDay;

    protected override void Start()
    {
        mModel = ModelManager.GetModel("SevenDayModel") as ISevenDayModel;
        // Observers are registered before the first request so the red-dot reply asked for just
        // below is handled.
        mModel.AddObserver(SevenDayEventType.GET_SEVENDAYINFO_RESULT, OnGetSevenDayInfoResult);
        mModel.AddObserver(SevenDayEventType.GET_SEVENDAYAWARD_RESULT, OnGetSevenDayAwardResult);
        mModel.AddObserver(SevenDayEventType.GET_SEVENDAYRED_RESULT, OnGetSevenDayRedResult);

        mModel.DoGetSevenDayRedRequest();

        SubUserInfoController.Show(this.gameObject.transform, 32, -68);

        mTabAward = UnityHelper.Get<UIToggle>(transform, "Tab/TabAward");
        EventDelegate.Add(mTabAward.onChange, OnChangeAward);
        mTabDay1 = UnityHelper.Get<UIToggle>(transform, "Tab/TabDay1");
        EventDelegate.Add(mTabDay1.onChange, OnChangeDay1);
        mTabDay2 = UnityHelper.Get<UIToggle>(transform, "Tab/TabDay2");
        EventDelegate.Add(mTabDay2.onChange, OnChangeDay2);
        mTabHalf = UnityHelper.Get<UIToggle>(transform, "Tab/TabHalf");
        EventDelegate.Add(mTabHalf.onChange, OnChangeHalf);

        GameObject obj = UnityHelper.GetObject(transform, "DayCanvas");
        mDayCanvas = ScriptManager.AddScript(obj, "SevenDayDayCanvas");
        mDayCanvas.onTrigger = OnDayCanvasTrigger;

        GameObject go = UnityHelper.GetObject(transform, "Canvas");
        mCanvas = ScriptManager.AddScript(go, "SevenDayCanvas");
        mCanvas.onTrigger = OnCanvasTrigger;

        GameObject obj2 = UnityHelper.GetObject(transform, "SellCanvas");
        mSellCanvas = ScriptManager.AddScript(obj2, "SevenDaySellCanvas");
        mSellCanvas.onTrigger = OnSellCanvasTrigger;
        // The sale and award canvases are placed relative to screen height, e.g. a RealHeight of
        // 1136 puts the sale canvas at y -618 and the award canvas at y -568.
        mSellCanvas.transform.localPosition = new Vector3(0f,-Config.RealHeight/2f - 50f);

        GameObject obj3 = UnityHelper.GetObject(transform, "AwardCanvas");
        mAwardCanvas = ScriptManager.AddScript(obj3, "SevenDayAwardCanvas");
        mAwardCanvas.transform.localPosition = new Vector3(0f,-Config.RealHeight/2f);

        GameObject obj4 = UnityHelper.GetObject(transform, "Tab");
        mTabCanvas = ScriptManager.AddScript(obj4, "SevenDayTabCanvas");

        // The red-dot canvas goes on the root object because its sprite paths start at DayCanvas
        // and Tab.
        mRedDotCanvas = ScriptManager.AddScript(gameObject, "SevenDayRedDotCanvas");

        mDay = 1;

        base.Start();
    }


    protected override void OnDestroy()
    {
        // Observers are removed with the same delegates used in Start; the null check covers a
        // destroy before Start has run.
        if (mModel != null)
        {
            mModel.RemoveObserver(SevenDayEventType.GET_SEVENDAYINFO_RESULT, OnGetSevenDayInfoResult);
            mModel.RemoveObserver(SevenDayEventType.GET_SEVENDAYAWARD_RESULT, OnGetSevenDayAwardResult);
            mModel.RemoveObserver(SevenDayEventType.GET_SEVENDAYRED_RESULT, OnGetSevenDayRedResult);
            mModel = null;
        }

        base.OnDestroy();

    }
    private void OnGetSevenDayRedResult(object data)
    {
        // The cached red-dot object gets the current day so the red-dot canvas lights tab dots
        // only for that day; an empty info list clears the SevenDay flag on the city model.
        if(mModel.SevenDayRed!=null)
        {
            mModel.SevenDayRed.day = mDay;
            mRedDotCanvas.Data = mModel.SevenDayRed;

            if (mModel.SevenDayRed.info.Count == 0)
            {
                CityModel model = ModelManager.GetModel<CityModel>();
                model.UpdateFlag("SevenDay", false);
            }
        }
    }

    private void OnSellCanvasTrigger(string type, object data)
    {
        if (type == SevenDayEventType.CLICK_BUY_SELL)
        {
            ASObject obj;
            obj = new ASObject();
            // data is the item id, boxed as an int by the sale canvas; type and day come from the
            // current tab, so the request names what is being bought.
            obj["id"] = (int)data;
            obj["type"] = mType;
            obj["day"] = mDay;
            mModel.DoGetSevenDayAwardRequest(obj);
        }
    }

    private void OnCanvasTrigger(string type, object data)
    {
        if (type == SevenDayEventType.CLICK_REWARD)
        {
            ASObject obj;
            obj = new ASObject();
            // Same request shape as a sale purchase; only the sending canvas differs.
            obj["id"] = (int)data;
            obj["type"] = mType;
            obj["day"] = mDay;
            mModel.DoGetSevenDayAwardRequest(obj);
        }
    }

    private void OnDayCanvasTrigger(string type, object data)
    {
        if (type == SevenDayEventType.CLICK_DAY)
        {
            // Picking a day always resets to the award tab (type 1) and checks its toggle so the
            // tab strip matches.
            mDay = (int)data;
            OnCreateType(1, mDay);
            mTabAward.value = true;
        }

        if (type == SevenDayEventType.CLICK_HELP)
        {
            // Help shows the award canvas with the XmlSeven record from the day canvas as its
            // data.
            mAwardCanvas.gameObject.SetActive(true);
            mAwardCanvas.Data = data;
        }
    }

    private void OnChangeHalf()
    {
        // Each toggle handler acts only when its toggle turns on, because turning a toggle off
        // also raises onChange.
        if (mTabHalf.value)
        {
            OnCreateType(4, mDay);
        }
    }

    private void OnChangeDay2()
    {
        if (mTabDay2.value)
        {
            OnCreateType(3, mDay);
        }
    }

    private void OnChangeDay1()
    {
        if (mTabDay1.value)
        {
            OnCreateType(2, mDay);
        }
    }

    private void OnChangeAward()
    {
        if (mTabAward.value)
        {
            OnCreateType(1, mDay);
        }
    }

    private void OnCreateType(int type, int day)
    {
        mType = type;
        mDay = day;
        // Both canvases are hidden first, then exactly one is shown: the sale canvas for type 4,
        // the reward canvas otherwise.
        mSellCanvas.gameObject.SetActive(false);
        mCanvas.gameObject.SetActive(false);
        if (mType == 4)
        {
            mSellCanvas.gameObject.SetActive(true);
        }
        else
        {
            mCanvas.gameObject.SetActive(true);
        }

        ASObject request;
        request = new ASObject();
        request["type"] = mType;
        request["day"] = day;
        // The reply is handled in OnGetSevenDayInfoResult, which reads mType, so mType has to be
        // assigned before this request.
        mModel.DoGetSevenDayInfoRequest(request);

        // Red-dot data is pushed again with the new day without a new red-dot request, so the tab
        // dots follow the selected day.
        if (mModel.SevenDayRed != null)
        {
            mModel.SevenDayRed.day = mDay;
            mRedDotCanvas.Data = mModel.SevenDayRed;
        }
    }

    private void OnGetSevenDayAwardResult(object data)
    {
        if (mType != 4)
        {
            // The popup goes to the canvas that sent the claim, chosen by mType; the red-dot
            // request afterwards refreshes the dots now that a reward is taken.
            mCanvas.Call("OnCreateRewardPopup");
        }
        else
        {
            mSellCanvas.Call("OnCreateRewardPopup");
        }

        mModel.DoGetSevenDayRedRequest();
    }

    private void OnGetSevenDayInfoResult(object data)
    {
        SevenDayInfoVO infoVO;
        infoVO = (SevenDayInfoVO)data;

        if (mType == 4)
        {
            mSellCanvas.Data = infoVO;
        }
        else
        {
            // Type 1 stays 1, and types 2 and 3 both become 2 before the reward canvas receives
            // the data.
            if (mType == 1)
            {
                infoVO.type = 1;
            }
            else
            {
                infoVO.type = 2;
            }
            mCanvas.Data = infoVO;
        }
        
        // Only the first reply seeds the day canvas and then reopens type 1 on the last open day,
        // e.g. days 9 gives day 7 and days 3 gives day 3. That issues a second request, whose
        // reply skips this branch because Data is now set.
        if(mDayCanvas.Data == null)
        {
            mDayCanvas.Data = infoVO;
            int day = infoVO.days > 7 ? 7 : infoVO.days;
            OnCreateType(1, day);
        }
        
        // The tab canvas uses this day as an XmlSeven id to label the day tabs.
        mTabCanvas.Data = mDay;
    }
}
