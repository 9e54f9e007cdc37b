/// <summary>
/// String keys shared by the dragon boss screen. The model uses them as notification names for its
/// results, and the canvases and item renderers pass them up as trigger types that the controller
/// compares against.
/// </summary>
public class NewDragonBossBattlEventType
{
    public static string GET_FAMILY_BOSSINFO_RESULT = "get_family_bossinfo";
    public static string BEGIN_FAMILY_DRAGONFIGHT_RESULT = "begin_family_dragonfight_result";
    //获取危险排行榜返回
    public static string GET_DRAGON_TOPTEN_RESULE = "get_dragon_topten_resule";
    public static string GET_DRAGONDATA_RESULT = "get_dragondata_result";
    public static string BUY_DRAGONPROC_RESULT = "buy_dragonproc_result";

    //-----------------------
    public static string CLICK_ATTACK = "click_attack";
    public static string CLICK_REWARD = "click_reward";

    public static string CLICK_SELECT_ITEM = "click_select_item";

    public static string CLICK_DANGER = "click_danger";
    public static string CLICK_ADD = "click_add";
    public static string CLICK_HELP = "click_help";
}
