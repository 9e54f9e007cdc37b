/// <summary>
/// Event names for the growth plan chests.
/// </summary>
public class GrowthProjectEventType
{
    public const string GROW_OPEN_TREASURE_SUCCEED = "grow_open_treasure_succeed";      // 打开宝箱成功

    public const string GET_GROW_TREASURE_SUCCEED = "get_grow_treasure_succeed";        // 获取宝箱成功

    public const string CLICK_GET = "click_get";        // 点击一键领取
}
