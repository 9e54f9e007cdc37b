/*
 * Socket client for the festival activity. It registers three module 24 messages: 32 for day info,
 * 33 for award claims and 34 for red dots. Each message has a matching Do…Request sender. On a
 * successful check the day-info and red-dot handlers cache the decoded VO and notify observers,
 * while the award handler notifies with null.
 */
using UnityEngine;

public class FestivalActivityModel : Model, IModel, IFestivalActivityModel
{
    SocketManager mSocket;
	private int type;
	SevenDayRedVO mSevenDayRedVO;

    public FestivalActivityModel()
    {
        mSocket = SocketManager.GetInstance();
        mSocket.RegisterCallback(24, 32, GetSevenDayInfoCallback, true);
		mSocket.RegisterCallback(24, 33, GetSevenFestivalAwardCallback, true);
		mSocket.RegisterCallback(24, 34, GetSevenFestivalRedCallback, true);
    }
	
    private void GetSevenDayInfoCallback(ASObject response, ASObject request)
    {
        ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(result))
        {
		    FestivalActivityInfoVO infoVO = ObjectHelper.Get<FestivalActivityInfoVO>(response);
		    // The cache is read by FestivalActivityRedDotCanvas through InfoVo.
		    mInfo = infoVO;
		    NotifyAnObserver(FestivalActivityEventType.GET_SEVEN_DAY_INFO_RESULT, infoVO);
		}
		else
		{
			// type becomes 1 at the first failed day-info result and this class never resets it.
			// Later failures therefore show no alert and do not navigate.
			if (type == 1)
			{
				return;
			}
			type = 1;
			Alert.Show("活動已結束", string.Empty, 1);
			ModuleManager.Show("Main");
			
			CityModel cityModel = ModelManager.GetModel<CityModel>();
		    cityModel.UpdateVisible("FestivalActivity", false);
		}
	}
	
	public void DoGetSevenDayInfoRequest(ASObject obj)
    {
		mSocket.PushMessage(24, 32, obj);
	}
	
	private void GetSevenFestivalAwardCallback(ASObject response, ASObject request)
    {
        // The award result is read from the whole response, not its "actionResult" field, and is
        // checked with extra flags.
        ActionResult result = ObjectHelper.Get<ActionResult>(response);

        if (ActionResult.Check(result, false, true))
        {
		    NotifyAnObserver(FestivalActivityEventType.GET_SEVEN_FESTIVAL_AWARD_RESULT, null);
        }
		
	}
	
	public void DoGetSevenFestivalAwardRequest(ASObject obj)
    {
		mSocket.PushMessage(24, 33, obj);
	}
	
	private void GetSevenFestivalRedCallback(ASObject response, ASObject request)
    {
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);

        if (ActionResult.Check(result))
        {
		    mSevenDayRedVO = ObjectHelper.Get<SevenDayRedVO>(response);
		    NotifyAnObserver(FestivalActivityEventType.GET_SEVEN_FESTIVAL_RED_RESULT, mSevenDayRedVO);
        }
	}
	
	public void DoGetSevenFestivalRedRequest()
    {
		mSocket.PushMessage(24, 34, null);
	}
	
	public SevenDayRedVO SevenDayRed
	{
		get { return this.mSevenDayRedVO; }
		set { this.mSevenDayRedVO = value; }
	}
	
	private FestivalActivityInfoVO mInfo;
	
	public FestivalActivityInfoVO InfoVo
	{
		get { return this.mInfo; }
		set { this.mInfo = value; }
	}

}
