/*
 * Declares the event names and data objects shared by the seven-day model, controller and
 * canvases.
 */
using System.Collections.Generic;

public class SevenDayEventType
{
    /// <summary>
    /// 3.4	获取七日活动info信息
    /// </summary>
    public const string GET_SEVENDAYINFO_RESULT = "GetSevenDayInfoResult";
    /// <summary>
    /// 3.5  领取奖励/七日活动购买
    /// </summary>
    public const string GET_SEVENDAYAWARD_RESULT = "GetSevenDayAwardResult";

    /// <summary>
    /// 3.6   七日活动红点信息
    /// </summary>
    public const string GET_SEVENDAYRED_RESULT = "GetSevenDayRedResult";

    /// <summary>
    /// The CLICK_ names are the type strings that canvases pass through onTrigger to the
    /// controller.
    /// </summary>
    public const string CLICK_DAY = "ClickDay";
    public const string CLICK_HELP = "ClickHelp";
    public const string CLICK_BUY_SELL = "ClickBuySell";
    public const string CLICK_REWARD = "ClickReward";
    public const string CLICK_TAB = "click_tab";
}

public class SevenDayInfoVO
{
    public ActionResult actionResult;
    public List<SevenDayTaskVO> info;
    public string startTime;
    public string endTime;
    /// <summary>
    /// Seconds left to claim, counted down by SevenDayDayCanvas.
    /// </summary>
    public int remainTime;
    public int days;
    public int type;
}

public class SevenDayTaskVO
{
    public int id;
    public int num;
    /// <summary>
    /// The sale canvas reads this state: only 1 enables the buy button.
    /// </summary>
    public int finish;
}

public class SevenDayRedVO
{
    public ActionResult actionResult;
    public List<SevenDayRedValue> info;
    /// <summary>
    /// Overwritten by the controller with the selected day before the red-dot canvas reads it.
    /// </summary>
    public int day;
}

public class SevenDayRedValue
{
    public int day;
    /// <summary>
    /// Codes 1 to 4 name the tabs that get a dot.
    /// </summary>
    public List<int> red;
}
