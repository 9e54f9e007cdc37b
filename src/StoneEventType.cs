/// <summary>
/// Event names passed between the stone model, its popups and the stone controllers. Popups report
/// CLOSE_POPUP or PUT_ON_STONE through their trigger, and model observers receive the success
/// events.
/// </summary>
public class StoneEventType
{
    public const string SHOW_IDENTIFY_STONE = "ShowIdentifyStone";
    public const string SHOW_LIST_POPUP = "ShowListPopup"; // 显示放入符石列表单
    public const string CLOSE_POPUP = "ClosePopup"; // 关闭列表单
    public const string DO_INSERT_STONE = "DoInsertStone"; // 请求镶嵌符石
    public const string PUT_ON_STONE = "PutOnStone"; // 放入符石
    public const string INSERT_SUCCEED = "InsertSucceed"; // 镶嵌成功
    public const string IDENTIFY_SUCCEED = "IdentifySucceed"; // 鉴定成功
    public const string SMELT_SUCCEED = "SmeltSucceed"; // 熔炼成功
    public const string SELL_SUCCEED = "SellSucceed"; // 出售成功
}
