/*
 * Defines the string event ids that views pass to onTrigger and that handlers compare against, so
 * a sender and a receiver match only by equal string value.
 */
using UnityEngine;

/// <summary>
/// The fields are static but not readonly, so an assignment anywhere changes the id for every
/// sender and listener.
/// </summary>
public class AttributeGameEventType {
    public static string OPEN_ATTRIBUTE_VIEW_RESULE = "open_attribute_view_resule";//责任链返回的onTri的事件id
    public static string OPEN_BATTLE_VIEW_RESULT = "open_battle_view_result";//作为打开战斗面板的event
    public static string OPEN_ATTRIBUTE_NATURE_RESULT = "open_attribute_nature_result";//开启鉴识心得面板
    public static string ON_CLICK_ATTRIBUTE_ITEM = "on_click_attribute_item";//点击地图块事件
    public static string ON_CLICK_ATTRIBUTE_FIGHT = "on_click_attribute_fight";//点击“挑战”的事件id
    public static string ON_CLICK_ATTRIBUTE_NATURE = "on_click_attribute_nature";//点击“鉴识心得”的事件id
    public static string ON_CLICK_ATTRIBUTE_BOX = "on_click_attribute_box";//点击“礼物盒”的事件id
    public static string ON_CLICK_ATTRIBUTE_SHOP = "on_click_attribute_shop";//点击“装备优惠”的事件id
    public static string ON_CLICK_ATTRIBUTE_EXPLAIN = "on_click_attribute_explain";//点击“玩法说明”的事件id
    /// <summary>
    /// AttributeGameView sends this id with its current view data as the payload.
    /// </summary>
    public static string ON_CLICK_ATTRIBUTE_RESET = "on_click_attribute_reset";
    public static string ADD_ATTRIBUTE_RESULT = "add_attribute_result";//提交鉴识心得之后的返回刷新信息
    public static string ON_CLICK_ATTRIBUTE_NATURE_CLOSE = "on_click_attribute_nature_close";//关闭鉴识心得

}
