/*
 * Builds a fixed table of activity buttons, asks the server over socket message 24/12 which of
 * them are live, and turns the reply into the list of buttons to display. The constructor
 * registers AwesomeActivityActiveCallback for that message and fills mActivitylist through
 * InitModel. DoAwesomeActivityActive sends the request. The callback matches each returned entry
 * against the local buttons and the XmlHuodongHeroShow table, and updates each matched button's
 * status and icon in place. It then stores the raw entries in GlobalModel, sets the "MoreActivity"
 * flag on CityModel and notifies observers with the filtered list, while GetActivityData reads the
 * same button objects by module name.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoreActivityModel : Model
{
    public string defaultModule;
    private SocketManager mSocketManager;
    /// <summary>
    /// Built once by InitModel. Its objects are changed by the callback and handed out both in the
    /// notified list and by GetActivityData, so every holder sees the same status and icon values.
    /// </summary>
    private List<MoreActivityBtnValue> mActivitylist;
    public int selectID = -1;
    /// <summary>
    /// Stays 0 until the first successful reply has been processed, then 1 from then on. Only while
    /// it is 0 does a match force a button's status to 1.
    /// </summary>
    private int mFlag = 0;


    /// <summary>
    /// Registers for replies on message 24/12 and builds the button table. mFlag starts at 0, so
    /// the first reply treats every matched button as new.
    /// </summary>
    public MoreActivityModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(24, 12, AwesomeActivityActiveCallback, true);
        mFlag = 0;
		InitModel();
    }

    /// <summary>
    /// Handles the reply to message 24/12. The request's "show" value, cast to string, selects
    /// which XmlHuodongHeroShow rows count.
    /// </summary>
    private void AwesomeActivityActiveCallback(ASObject response, ASObject request)
    {
        ActionResult actionResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (actionResult.result == 1)
        {
            List<MoreActivityActiveValue> activeList = new List<MoreActivityActiveValue>();
            // Every entry from the server is kept in GlobalModel.ActivityCollect, whether or not
            // it matches a local button.
            ObjectHelper.SetValue(activeList, response["active"]);
            GlobalModel gameModel = ModelManager.GetModel<GlobalModel>();
            gameModel.ActivityCollect = activeList;
            // Collects matched buttons whose active value is non-zero, in the order the server
            // listed the entries, not the InitModel order.
            ListCollection mActivityList = new ListCollection();
            bool isActivityActive = false;
            string module_show = (string)request["show"];
            // For each server entry every local button is tested. Button ids in InitModel are
            // distinct, so one entry updates at most one button.
            for (int i=0;i<activeList.Count;i++)
            {
                for (int j = 0; j < mActivitylist.Count; j++)
                {
                    List<XmlHuodongHeroShow> huodongshow = XmlModel.GetAll<XmlHuodongHeroShow>();
                    for (int n = 0; n < huodongshow.Count; n++)
                    {
                        // A match needs the button id to equal the entry id and some row with
                        // huodongid equal to the entry's seri, realid equal to the entry id and
                        // show equal to the requested value. Example: entry id 18 with seri 3
                        // matches the id 18 button only if a row has huodongid 3, realid 18 and
                        // the requested show.
                        if (mActivitylist[j].id == activeList[i].id && huodongshow[n].huodongid == activeList[i].seri && huodongshow[n].show == module_show && huodongshow[n].realid == activeList[i].id)
                        {
                            // On the first reply every matched button starts with status 1, which
                            // UIMoreActivityBtnItemRenderer draws as a red dot. On later replies
                            // status keeps its previous value, such as the 0 set when the button
                            // was clicked, unless a rule below changes it.
                            if(mFlag == 0)
                            {
                                mActivitylist[j].status = 1;
                            }
                            // If an XmlRedpoint row exists for the id with login_red 0, status
                            // mirrors the server's active value and overrides the first-reply 1.
                            // For example, active 0 then gives status 0 and no dot.
                            XmlRedpoint xmlRedpoint = XmlModel.Get<XmlRedpoint>(activeList[i].id);
                            if (xmlRedpoint != null)
                            {
                                if (xmlRedpoint.login_red == 0)//if login not get reward
                                {
                                    mActivitylist[j].status = activeList[i].active;
                                }                               
                            }
                            // Active 1 always sets status 1, so the dot comes back even after a
                            // click cleared it.
                            if (activeList[i].active == 1)
                            {
                                mActivitylist[j].status = activeList[i].active;
                            }
                            // Entries with active 0 still update the button but leave it out of
                            // the displayed list. For example, on the first reply with no
                            // XmlRedpoint row and active 0, status becomes 1 yet the button is not
                            // listed.
                            if (activeList[i].active != 0)
                            {
                                mActivityList.Add(mActivitylist[j]);
                            }
                            // Only active 1 raises the city flag. An entry with active 2 is listed
                            // but leaves isActivityActive false.
                            if (activeList[i].active == 1)
                            {
                                isActivityActive = true;
                            }
                            // A positive ctype replaces the icon with a numbered one, e.g. ctype 7
                            // gives "7_Icon". The new icon stays on the shared button for later
                            // replies and for GetActivityData.
                            if (activeList[i].ctype > 0)
                            {
                                mActivitylist[j].activityIcon = BtnValueName(activeList[i].ctype);
                            }
                            // Leaves only the hero-show loop, so a button is added at most once
                            // per server entry while the loop over buttons goes on.
                            break;
                        }
                    }
                }
            }
            // Set only after all entries, so every match in the first reply gets the forced status
            // 1.
            if (mFlag == 0)
            {
                mFlag = 1;
            }
            CityModel cityModel = ModelManager.GetModel<CityModel>();
            // True only if some matched entry had active 1; unmatched entries never affect it.
            cityModel.UpdateFlag("MoreActivity", isActivityActive, 0);
            // Observers get only the filtered list, and an empty list is still sent when nothing
            // matched.
            NotifyAnObserver("Init_more_activity_succ", mActivityList);
        }
        else
        {
            // Shows the server's message and leaves the buttons, GlobalModel and the city flag
            // unchanged.
            Alert.Show(actionResult.msg, string.Empty, 1u, null, null);
        }
    }

    /// <summary>
    /// Returns the first button in InitModel order whose moduleName equals module, or null if none
    /// does. Several ids share a module name, so "AccPay" always yields the id 4 entry, never ids
    /// 39–42 or 64–68.
    /// </summary>
    public MoreActivityBtnValue GetActivityData(string module)
    {
        if (mActivitylist == null)
        {
            return null;
        }
        for (int i = 0; i < mActivitylist.Count; i++)
        {
            MoreActivityBtnValue btnValue = mActivitylist[i];
            if (btnValue.moduleName == module)
            {
                return btnValue;
            }
        }
        return null;
    }

    /// <summary>
    /// Sends args as the 24/12 request. args should carry a string under "show", which the callback
    /// reads from the request.
    /// </summary>
    public void DoAwesomeActivityActive(ASObject args)
    {
        mSocketManager.PushMessage(24, 12, args);
    }

    /// <summary>
    /// id is the key matched against server entries and XmlRedpoint rows, moduleName is what
    /// GetActivityData searches, and activityIcon is the sprite shown until a ctype replaces it.
    /// Each id gets its own object even when name, module and icon repeat, because the callback
    /// changes status and icon per id.
    /// </summary>
    private void InitModel()
    {
        mActivitylist = new List<MoreActivityBtnValue>();
        MoreActivityBtnValue btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "吃果果";
        btnvalue.moduleName = "EatFruit";
        btnvalue.activityIcon = "Eat_fruit_Icon";
        btnvalue.id = 1;      
        mActivitylist.Add(btnvalue);

        //首儲
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "首儲";
        btnvalue.moduleName = "FirstCharge";
        btnvalue.activityIcon = "FirstChargeIcon";
        btnvalue.id = 2;
        mActivitylist.Add(btnvalue);

        //成长计划
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "成長計劃";
        btnvalue.moduleName = "GrowthProject";
        btnvalue.activityIcon = "Growth_Plan_Icon";
        btnvalue.id = 3;
        mActivitylist.Add(btnvalue);

        //储值反馈
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值反饋";
        btnvalue.moduleName = "AccPay";
        btnvalue.activityIcon = "Acc_Pay_Icon";
        btnvalue.id = 4;
        mActivitylist.Add(btnvalue);

        // Ids 39 to 42 copy the id 4 entry. Each is matched on its own, so several AccPay buttons
        // can be listed at once.
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值反饋";
        btnvalue.moduleName = "AccPay";
        btnvalue.activityIcon = "Acc_Pay_Icon";
        btnvalue.id = 39;
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值反饋";
        btnvalue.moduleName = "AccPay";
        btnvalue.activityIcon = "Acc_Pay_Icon";
        btnvalue.id = 40;
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值反饋";
        btnvalue.moduleName = "AccPay";
        btnvalue.activityIcon = "Acc_Pay_Icon";
        btnvalue.id = 41;
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值反饋";
        btnvalue.moduleName = "AccPay";
        btnvalue.activityIcon = "Acc_Pay_Icon";
        btnvalue.id = 42;
        mActivitylist.Add(btnvalue);
		//累儲有禮
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "累儲有獎";
        btnvalue.moduleName = "AccPay";
        btnvalue.activityIcon = "tiredCharge_icon";
        btnvalue.id = 64;
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "累儲有獎";
        btnvalue.moduleName = "AccPay";
        btnvalue.activityIcon = "tiredCharge_icon";
        btnvalue.id = 65;
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "累儲有獎";
        btnvalue.moduleName = "AccPay";
        btnvalue.activityIcon = "tiredCharge_icon";
        btnvalue.id = 66;
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "累儲有獎";
        btnvalue.moduleName = "AccPay";
        btnvalue.activityIcon = "tiredCharge_icon";
        btnvalue.id = 67;
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "累儲有獎";
        btnvalue.moduleName = "AccPay";
        btnvalue.activityIcon = "tiredCharge_icon";
        btnvalue.id = 68;
        mActivitylist.Add(btnvalue);

        //消费反利
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "消費返利";
        btnvalue.moduleName = "AccConsume";
        btnvalue.activityIcon = "Acc_Consume_Icon";
        btnvalue.id = 5;     
        mActivitylist.Add(btnvalue);

        //储值返利
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值放送";
        btnvalue.moduleName = "RechargeRelax";
        btnvalue.activityIcon = "Recharge_Relax_Icon";
        btnvalue.id = 6;     
        mActivitylist.Add(btnvalue);

        //储值放送
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值放送";
        btnvalue.moduleName = "RechargeRelax";
        btnvalue.activityIcon = "Recharge_Relax_Icon";
        btnvalue.id = 43;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值放送";
        btnvalue.moduleName = "RechargeRelax";
        btnvalue.activityIcon = "Recharge_Relax_Icon";
        btnvalue.id = 44;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值放送";
        btnvalue.moduleName = "RechargeRelax";
        btnvalue.activityIcon = "Recharge_Relax_Icon";
        btnvalue.id = 45;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值放送";
        btnvalue.moduleName = "RechargeRelax";
        btnvalue.activityIcon = "Recharge_Relax_Icon";
        btnvalue.id = 46;
        mActivitylist.Add(btnvalue);

        //日储豪礼
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "日儲豪禮";
        btnvalue.moduleName = "RechargeRelax";
        btnvalue.activityIcon = "dayCeremony_icon";
        btnvalue.id = 74;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "日儲豪禮";
        btnvalue.moduleName = "RechargeRelax";
        btnvalue.activityIcon = "dayCeremony_icon";
        btnvalue.id = 75;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "日儲豪禮";
        btnvalue.moduleName = "RechargeRelax";
        btnvalue.activityIcon = "dayCeremony_icon";
        btnvalue.id = 76;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "日儲豪禮";
        btnvalue.moduleName = "RechargeRelax";
        btnvalue.activityIcon = "dayCeremony_icon";
        btnvalue.id = 77;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "日儲豪禮";
        btnvalue.moduleName = "RechargeRelax";
        btnvalue.activityIcon = "dayCeremony_icon";
        btnvalue.id = 78;     
        mActivitylist.Add(btnvalue);

        //招财进宝
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "招財進寶";
        btnvalue.moduleName = "Wishing";
        btnvalue.activityIcon = "Wishing_Icon";
        btnvalue.id = 9;     
        mActivitylist.Add(btnvalue);

        //招财进宝
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "招財進寶";
        btnvalue.moduleName = "Wishing";
        btnvalue.activityIcon = "Wishing_Icon";
        btnvalue.id = 59;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "招財進寶";
        btnvalue.moduleName = "Wishing";
        btnvalue.activityIcon = "Wishing_Icon";
        btnvalue.id = 60;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "招財進寶";
        btnvalue.moduleName = "Wishing";
        btnvalue.activityIcon = "Wishing_Icon";
        btnvalue.id = 61;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "招財進寶";
        btnvalue.moduleName = "Wishing";
        btnvalue.activityIcon = "Wishing_Icon";
        btnvalue.id = 62;     
        mActivitylist.Add(btnvalue);

        //限时神将
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "限時神將";
        btnvalue.moduleName = "LimitHero";
        btnvalue.activityIcon = "LimitHeroIcon";
        btnvalue.id = 8;     
        mActivitylist.Add(btnvalue);

        //月卡
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "月卡";
        btnvalue.moduleName = "MonthCard";
        btnvalue.activityIcon = "MonthCard_Icon";
        btnvalue.id = 18;     
        mActivitylist.Add(btnvalue);

        //Vip福利
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "VIP福利";
        btnvalue.moduleName = "VipWelfare";
        btnvalue.activityIcon = "VIP_Welfare_Icon";
        btnvalue.id = 19;     
        mActivitylist.Add(btnvalue);

        //蟠桃园双倍
        btnvalue = new MoreActivityBtnValue();
        // The WelfareActivity entries, ids 10–14, 20 and 21, each have a different icon under one
        // module name.
        btnvalue.activityName = "蟠桃園限時雙倍獎勵";
        btnvalue.moduleName = "WelfareActivity";
        btnvalue.activityIcon = "peach_x2";
        btnvalue.id = 10;     
        mActivitylist.Add(btnvalue);

        //竞技场双倍
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "競技場雙倍獎勵";
        btnvalue.moduleName = "WelfareActivity";
        btnvalue.activityIcon = "arena_x2";
        btnvalue.id = 11;     
        mActivitylist.Add(btnvalue);

        //经验宝物双倍
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "經驗寶物雙倍挑戰次數";
        btnvalue.moduleName = "WelfareActivity";
        btnvalue.activityIcon = "treasure_exp_x2";
        btnvalue.id = 12;     
        mActivitylist.Add(btnvalue);

        //新版本活动
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "最新活動";
        btnvalue.moduleName = "WelfareActivity";
        btnvalue.activityIcon = "new";
        btnvalue.id = 13;     
        mActivitylist.Add(btnvalue);

        //锁妖塔
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "鎖妖塔通關獎勵";
        btnvalue.moduleName = "WelfareActivity";
        btnvalue.activityIcon = "tower_x2";
        btnvalue.id = 14;     
        mActivitylist.Add(btnvalue);

        //侍魂宝物双倍
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "經驗人蔘雙倍挑戰次數";
        btnvalue.moduleName = "WelfareActivity";
        btnvalue.activityIcon = "hero_exp_x2";
        btnvalue.id = 20;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "財神挑戰次數翻倍";
        btnvalue.moduleName = "WelfareActivity";
        btnvalue.activityIcon = "money_x2";
        btnvalue.id = 21;     
        mActivitylist.Add(btnvalue);

        //新抽将有礼
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "抽將有禮";
        btnvalue.moduleName = "HeroPresents";
        btnvalue.activityIcon = "2_Icon";
        btnvalue.id = 15;     
        mActivitylist.Add(btnvalue);

        //开创伤有礼
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "開箱有禮";
        btnvalue.moduleName = "BoxPresents";
        btnvalue.activityIcon = "1_Icon";
        btnvalue.id = 16;     
        mActivitylist.Add(btnvalue);

        //豪华抽奖
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "豪華抽獎";
        btnvalue.moduleName = "LuxuryDraw";
        btnvalue.activityIcon = "LuxuryDraw_Icon";
        btnvalue.id = 22;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "豪華抽獎";
        btnvalue.moduleName = "LuxuryDraw";
        btnvalue.activityIcon = "LuxuryDraw_Icon";
        btnvalue.id = 47;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "豪華抽獎";
        btnvalue.moduleName = "LuxuryDraw";
        btnvalue.activityIcon = "LuxuryDraw_Icon";
        btnvalue.id = 48;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "豪華抽獎";
        btnvalue.moduleName = "LuxuryDraw";
        btnvalue.activityIcon = "LuxuryDraw_Icon";
        btnvalue.id = 49;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "豪華抽獎";
        btnvalue.moduleName = "LuxuryDraw";
        btnvalue.activityIcon = "LuxuryDraw_Icon";
        btnvalue.id = 50;     
        mActivitylist.Add(btnvalue);

        //有福同享
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "有福同享";
        btnvalue.moduleName = "ShareBliss";
        btnvalue.activityIcon = "share_bliss_Icon";
        btnvalue.id = 25;     
        mActivitylist.Add(btnvalue);

        //幸运转盘
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "幸運轉盤";
        btnvalue.moduleName = "LuckyPlate";
        btnvalue.activityIcon = "zhuanpan_Icon";
        btnvalue.id = 24;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "幸運轉盤";
        btnvalue.moduleName = "LuckyPlate";
        btnvalue.activityIcon = "zhuanpan_Icon";
        btnvalue.id = 51;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "幸運轉盤";
        btnvalue.moduleName = "LuckyPlate";
        btnvalue.activityIcon = "zhuanpan_Icon";
        btnvalue.id = 52;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "幸運轉盤";
        btnvalue.moduleName = "LuckyPlate";
        btnvalue.activityIcon = "zhuanpan_Icon";
        btnvalue.id = 53;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "幸運轉盤";
        btnvalue.moduleName = "LuckyPlate";
        btnvalue.activityIcon = "zhuanpan_Icon";
        btnvalue.id = 54;     
        mActivitylist.Add(btnvalue);

        //连一签到
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "簽到";
        btnvalue.moduleName = "Sign";
        btnvalue.activityIcon = "lianxu_Icon";
        btnvalue.id = 30;     
        mActivitylist.Add(btnvalue);

        //通用活动1
        btnvalue = new MoreActivityBtnValue();
        // The three CommonActivity entries reuse "lianxu_Icon" until a server ctype replaces it.
        btnvalue.activityName = "通用活動1";
        btnvalue.moduleName = "CommonActivity";
        btnvalue.activityIcon = "lianxu_Icon";
        btnvalue.id = 26;     
        mActivitylist.Add(btnvalue);

        //通用活动2
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "通用活動2";
        btnvalue.moduleName = "CommonActivity";
        btnvalue.activityIcon = "lianxu_Icon";
        btnvalue.id = 27;     
        mActivitylist.Add(btnvalue);

        //通用活动3
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "通用活動3";
        btnvalue.moduleName = "CommonActivity";
        btnvalue.activityIcon = "lianxu_Icon";
        btnvalue.id = 28;     
        mActivitylist.Add(btnvalue);

        //杂货店
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "雜貨店";
        btnvalue.moduleName = "SundriesShop";
        btnvalue.activityIcon = "zahuodian_Icon";
        btnvalue.id = 29;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "雜貨店";
        btnvalue.moduleName = "SundriesShop";
        btnvalue.activityIcon = "zahuodian_Icon";
        btnvalue.id = 55;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "雜貨店";
        btnvalue.moduleName = "SundriesShop";
        btnvalue.activityIcon = "zahuodian_Icon";
        btnvalue.id = 56;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "雜貨店";
        btnvalue.moduleName = "SundriesShop";
        btnvalue.activityIcon = "zahuodian_Icon";
        btnvalue.id = 57;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "雜貨店";
        btnvalue.moduleName = "SundriesShop";
        btnvalue.activityIcon = "zahuodian_Icon";
        btnvalue.id = 58;     
        mActivitylist.Add(btnvalue);

        //开箱有礼
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "幸運開箱";
        btnvalue.moduleName = "BoxActivity";
        btnvalue.activityIcon = "BoxActivity_Icon";
        btnvalue.id = 31;     
        mActivitylist.Add(btnvalue);

        //储值有礼
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值有禮";
        btnvalue.moduleName = "AccPayGift";
        btnvalue.activityIcon = "AccPayGift_icon";
        btnvalue.id = 32;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值有禮";
        btnvalue.moduleName = "AccPayGift";
        btnvalue.activityIcon = "AccPayGift_icon";
        btnvalue.id = 33;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值有禮";
        btnvalue.moduleName = "AccPayGift";
        btnvalue.activityIcon = "AccPayGift_icon";
        btnvalue.id = 34;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值有禮";
        btnvalue.moduleName = "AccPayGift";
        btnvalue.activityIcon = "AccPayGift_icon";
        btnvalue.id = 35;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "儲值有禮";
        btnvalue.moduleName = "AccPayGift";
        btnvalue.activityIcon = "AccPayGift_icon";
        btnvalue.id = 36;     
        mActivitylist.Add(btnvalue);

        //每日累储
        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "每日累儲";
        btnvalue.moduleName = "AccPayGift";
        btnvalue.activityIcon = "dailyTired charge_icon";
        btnvalue.id = 69;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "每日累儲";
        btnvalue.moduleName = "AccPayGift";
        btnvalue.activityIcon = "dailyTired charge_icon";
        btnvalue.id = 70;
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "每日累儲";
        btnvalue.moduleName = "AccPayGift";
        btnvalue.activityIcon = "dailyTired charge_icon";
        btnvalue.id = 71;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "每日累儲";
        btnvalue.moduleName = "AccPayGift";
        btnvalue.activityIcon = "dailyTired charge_icon";
        btnvalue.id = 72;     
        mActivitylist.Add(btnvalue);

        btnvalue = new MoreActivityBtnValue();
        btnvalue.activityName = "每日累儲";
        btnvalue.moduleName = "AccPayGift";
        btnvalue.activityIcon = "dailyTired charge_icon";
        btnvalue.id = 73;     
        mActivitylist.Add(btnvalue);
    }

    /// <summary>
    /// Builds a sprite name from a number: ctype 12 gives "12_Icon". The callback calls it only for
    /// ctype above 0.
    /// </summary>
    private string BtnValueName(int ctype)
    {
        string resultString = ctype.ToString() + "_Icon";
        return resultString;
    }


}
