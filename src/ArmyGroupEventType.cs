/// <summary>
/// These are const, so their text is copied into every caller at compile time, and a changed value
/// takes effect only after the callers rebuild. UPDATE_FLAG has the same text as
/// BecomeStrongEventType.UPDATE_FLAG, so the two keys are equal strings.
/// </summary>
public class ArmyGroupEventType
{
    ///<summary>
    ///Open_family_list
    ///</summary>
    public const string OPEN_FAMILY_LIST = "Open_family_list";

    ///<summary>
    ///Get_family_list_succ
    ///</summary>
    public const string GET_FAMILY_LIST_SUCC = "Get_family_list_succ";

    ///<summary>
    ///Get_more_family
    ///</summary>
    public const string GET_MORE_FAMILY = "Get_more_family";

    ///<summary>
    ///Apply_family
    ///</summary>
    public const string APPLY_FAMILY = "Apply_family";

    ///<summary>
    ///Cance_apply_family
    ///</summary>
    public const string CANCE_APPLY_FAMILY = "Cance_apply_family";

    ///<summary>
    ///Open_family_main
    ///</summary>
    public const string OPEN_FAMILY_MAIN = "Open_family_main";

    ///<summary>
    ///Update_inner_desc
    ///</summary>
    public const string UPDATE_INNER_DESCC = "Update_inner_desc";
    
    /// <summary>
    /// Differs from the UPDATE_INNER_DESCC value only by the _succ suffix.
    /// </summary>
    public const string UPDATE_INNER_DESC_SUCC = "Update_inner_desc_succ";

    ///<summary>
    ///Open_family_hall
    ///</summary>
    public const string OPEN_FAMILY_HALL = "Open_family_hall";

    ///<summary>
    ///Family_day_devote
    ///</summary>
    public const string FAMILY_DAY_DEVOTE = "Family_day_devote";

    ///<summary>
    ///Open_building_win
    ///</summary>
    public const string OPEN_BUILDING_WIN = "Open_building_win";

    ///<summary>
    ///Upgrade_building
    ///</summary>
    public const string UPGRADE_BUILDING = "Upgrade_building";

    ///<summary>
    ///Open_store_fine
    ///</summary>
    public const string OPEN_STORE_FINE = "Open_store_fine";

    ///<summary>
    ///Open_store_fine_succ
    ///</summary>
    public const string OPEN_STORE_FINE_SUCC = "Open_store_fine_succ";

    ///<summary>
    ///Buy_family_fine
    ///</summary>
    public const string BUY_FAMILY_FINE = "Buy_family_fine";

    ///<summary>
    ///Open_store_common
    ///</summary>
    public const string OPEN_STORE_COMMON = "Open_store_common";

    /// <summary>
    /// Paired with OPEN_STORE_COMMON, in the same way as the fine store pair above.
    /// </summary>
    public const string OPEN_STORE_COMMON_SUCC = "Open_store_common_succ";

    ///<summary>
    ///Buy_family_common
    ///</summary>
    public const string BUY_FAMILY_COMMON = "Buy_family_common";
    ///<summary>
    ///Call_on_temple
    ///</summary>
    public const string CALL_ON_TEMPLE = "Call_on_temple";

    ///<summary>
    ///Temple_succ
    ///</summary>
    public const string TEMPLE_SUCC = "Temple_succ";

    ///<summary>
    ///Click_manage_button
    ///</summary>
    public const string CLICK_MANAGE_BUTTON = "Click_manage_button";

    ///<summary>
    ///Open_family_member_succ
    ///</summary>
    public const string OPEN_FAMILY_MEMBER_SUCC = "Open_family_member_succ";

    ///<summary>
    ///Click_military_affairs
    ///</summary>
    public const string CLICK_MILITARY_AFFAIRS = "Click_military_affairs";

    ///<summary>
    ///Open_family_audit_succ
    ///</summary>
    public const string OPEN_FAMILY_AUDIT_SUCC = "Open_family_audit_succ";

    ///<summary>
    ///Agreed_to_join_family
    ///</summary>
    public const string AGREED_TO_JOIN_FAMILY = "Agreed_to_join_family";

    ///<summary>
    ///Refused_to_join_family
    ///</summary>
    public const string REFUSED_TO_JOIN_FAMILY = "Refused_to_join_family";

    ///<summary>
    ///All_refused_to_join_family
    ///</summary>
    public const string ALL_REFUSED_TO_JOIN_FAMILY = "All_refused_to_join_family";

    ///<summary>
    ///Change_leader_succ
    ///</summary>
    public const string CHANGE_LEADER_SUCC = "Change_leader_succ";

    ///<summary>
    ///Open_dynamic_succ
    ///</summary>
    public const string OPEN_DYNAMIC_SUCC = "Open_dynamic_succ";

    ///<summary>
    ///Get_fuben_succ
    ///</summary>
    public const string GET_FUBEN_SUCC = "Get_fuben_succ";

    ///<summary>
    ///Open_copy_team_win
    ///</summary>
    public const string OPEN_COPY_TEAM_WIN = "Open_copy_team_win";

    ///<summary>
    ///Refresh_copy_team_win
    ///</summary>
    public const string REFRESH_COPY_TEAM_WIN = "Refresh_copy_team_win";

    ///<summary>
    ///Get_copy_team
    ///</summary>
    public const string GET_COPY_TEAM = "Get_copy_team";

    ///<summary>
    ///Open_copy_explain_win
    ///</summary>
    public const string OPEN_COPY_EXPLAIN_WIN = "Open_copy_explain_win";

    ///<summary>
    ///Open_copy_reward_win
    ///</summary>
    public const string OPEN_COPY_REWARD_WIN = "Open_copy_reward_win";

    ///<summary>
    ///Create_copy_team
    ///</summary>
    public const string CREATE_COPY_TEAM = "Create_copy_team";

    ///<summary>
    ///Join_copy_team
    ///</summary>
    public const string JOIN_COPY_TEAM = "Join_copy_team";

    ///<summary>
    ///Out_copy_team
    ///</summary>
    public const string OUT_COPY_TEAM = "Out_copy_team";

    ///<summary>
    ///Dissolution_copy_team
    ///</summary>
    public const string DISSOLUTION_COPY_TEAM = "Dissolution_copy_team";

    ///<summary>
    ///Copy_team_go_fight
    ///</summary>
    public const string COPY_TEAM_GO_FIGHT = "Copy_team_go_fight";

    ///<summary>
    ///Get_fight_data_succ
    ///</summary>
    public const string GET_FIGHT_DATA_SUCC = "Get_fight_data_succ";

    ///<summary>
    ///Update_flag
    ///</summary>
    public const string UPDATE_FLAG = "Update_flag";


    ///<summary>
    ///Click_activity_button
    ///</summary>
    public const string CLICK_ACTIVITY_BUTTON = "Click_activity_button";

    ///<summary>
    ///军团神兽
    ///</summary>
    public const string GET_DRAGON_LIST = "Get_dragon_list";

    ///<summary>
    ///仓库
    ///</summary>
    public const string GET_STORE_HOUSE = "Get_store_house";
    /// <summary>
    /// Warehouse allocation keys. JOIN_ALLOCATION and JOIN_ALLOCATION_NUM are separate strings and
    /// cannot be swapped for each other.
    /// </summary>
    public const string OPEN_WAREHOUSE_ALLOCATION = "Open_warehouse_allocation";
    public const string JOIN_ALLOCATION = "Join_allocation";
    public const string JOIN_ALLOCATION_NUM = "Join_allocation_num";
    public const string CANCEL_ALLOCATION = "Cancel_allocation";
    public const string GET_GIVE_DATA = "Get_give_data";
    public const string GET_ACTIVITY_TYPE = "Get_activity_type";

    /// <summary>
    /// 军团阵法
    /// </summary>
    public const string SELECT_ARMY_PATTERN_PART_ITEM = "Select_army_pattern_part_item";
    /// <summary>
    /// "Init_Army_Pattern_success" and FAMILY_BUILD_UP_LEVEL_SUCCESS below use different casing
    /// from the other keys. String equality is case-sensitive, so copy them exactly or use the
    /// constants.
    /// </summary>
    public const string INIT_ARMY_PATTERN_SUCCESS = "Init_Army_Pattern_success";

    /// <summary>
    ///家族组建升级
    /// </summary>
    public const string FAMILY_BUILD_UP_LEVEL_SUCCESS = "family_build_up_level_success";
}
