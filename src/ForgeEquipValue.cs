/*
 * Data shapes for forging. ForgeEquipBaseValue carries the action result and item_evolve, which
 * holds ids, evolve level and experience, stat bonuses and returned materials.
 * ForgeEquipAttributeValue carries two "key,amount" strings for the attribute row renderer.
 * ForgeEquipEventType holds the event names the model and list rows send.
 */
using System;
using System.Collections.Generic;

//        ===================基础数据信息==================
//强化等级
public class ForgeEquipItemEvolveValue
{
    public Int32 etid,	//当前装备的唯一id
                    item_id,//item_arm表里的id
                    evolve_lv,//进化等级
                    evolve_exp;//进化经验
    public ForgeEquipEvolveAddValue evolve_show;

    public Int32 random;//随机加成进化等级
    /// <summary>
    /// Returned materials. The effect popup lists only entries with num above zero, and shows
    /// "None" when none remain.
    /// </summary>
    public List<ForgeEquipReturnMaterialItemValue> award;
}

//返还材料
public class ForgeEquipReturnMaterialItemValue
{
    /// <summary>
    /// The effect popup copies type into ResourceValue.bid.
    /// </summary>
    public Int32 type, //类型1装备；2宝物；3配件；4道具；5战阵；6官衔；7英雄卡；8魂师；9资源；10创始英灵
                id,//type 对应物品的唯一id
                num;//数量
}

//强化装备信息（与item_arm id 关联）
public class ForgeEquipEvolveAddValue
{
    public Int32 hp_area,
                    attack_area,
                    phy_attack,
                    mag_attack,
                    def_area,
                    phy_def,
                    mag_def,
                    final_hurt,
                    final_avoid;
}

// 基础信息
public class ForgeEquipBaseValue
{
    public ActionResult actionResult;
    public ForgeEquipItemEvolveValue item_evolve;
}

//======================处理数据信息================
//装备的强化的数据 界面需要自定义方法拼接
public class ForgeEquipAttributeValue
{
    /// <summary>
    /// Each string is "key,amount"; a null rightAttribute leaves the row's right half empty.
    /// </summary>
    public string leftAttribute;
    public string rightAttribute;
}


public class ForgeEquipEventType
{
    public const String INIT_SUCCEED = "InitSucceed";
    public const String CHOOSE_FORGE_EQUIP = "ChooseForgeEquip";
    public const String FORGE_EQUIP_SUCCEED = "ForgeEquipSucceed";
}
