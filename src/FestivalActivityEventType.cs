/// <summary>
/// Holds string constants: event names raised by the festival and seven-day screens, and three
/// template ids that renderers compare with templeId to pick a sprite suffix.
/// </summary>
public class FestivalActivityEventType
{
    public static string GET_SEVEN_DAY_INFO_RESULT = "get_seven_day_info_result";

    public static string GET_SEVEN_FESTIVAL_RED_RESULT = "get_seven_festival_red_result";
    public static string GET_SEVEN_FESTIVAL_AWARD_RESULT = "get_seven_festival_award_result";

    public static string XY_SEVEN_A1 = "a1";
    public static string XY_SEVEN_A2 = "b2";
    public static string XY_SEVEN_A3 = "c3";

    public static string ON_CHANGE_TAB = "on_change_tab";
    public static string ON_CLICK_ITEM = "on_click_item";
}
