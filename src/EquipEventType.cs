public class EquipEventType
{
    public const string SET_ARM = "Set_arm";    // 设置武器

    public const string UP_ITEM_LEVEL = "Up_item_level";	// 上升等级

    /// <summary>
    /// Has a string separate from UP_ITEM_LEVEL, so listeners can react to automatic level-ups on
    /// their own.
    /// </summary>
    public const string AUTO_UP_ITEM_LEVEL = "Auto_up_item_level";	// 自动上升等级

    /// <summary>
    /// The string reads Get_tfragment_list, so literal comparisons need that exact text.
    /// </summary>
    public const string GET_FRAGMENT_LIST = "Get_tfragment_list";        // 获取碎片列表

    public const string GET_DRESS_LIST = "Get_dress_list";		//获取宝衣列表

    public const string WASH = "Wash";		//洗练

    public const string REPLACE_WASH = "Replace_wash";		//替换洗练

    public const string BUY_BAG_SUCC = "Buy_bag_succ";		//购买装备背包成功

    public const string SELL_ITEM_SUCC = "Sell_item_succ";		//售卖物品成功

    public const string SHOW_EQUIP_ITEM = "Show_equip_item";		//显示装备物品

    public const string SHOW_FRAGMENT_ITEM = "Show_fragment_item";       // 显示碎片物品

    public const string SHOW_DRESS_ITEM = "Show_dress_item";  //显示宝衣物品

    public const string OPEN_STRENGTHEN_WIN = "Open_strengthen_win"; 	// 显示强化界面

    public const string OPEN_SUCCINCT_WIN = "Open_succinct_win"; 	// 显示分解界面

    public const string FRAG_COMPOSITE = "Frag_composite";  		// 碎片合成

    public const string CLICK_CHECK = "Click_check";  		// 点击勾选

    public const string SELECT_STAR = "Select_star";  		// 选择分解装备的品质

}
