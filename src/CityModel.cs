/*
 * Keeps the city screen's navigation badges current, using server replies and local clock timers.
 * The constructor subscribes to user level, VIP and invite events and registers socket reply
 * handlers, then calls CheckRedDot to send the first round of requests. Each reply handler reads
 * its list or counters and calls UpdateFlag or UpdateVisible, which publish CityNavigationValue
 * notifications for the view. Shop, secret store and online reward replies arm delayed calls or
 * timers that send the same request again or count down, which keeps those badges refreshing. The
 * service gift badge is settled across two replies that share mLstService and mServiceFlagNum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class CityModel : Model
{
    private SocketManager mSocketManager;
    private GlobalModel mGlobalModel;

    /// <summary>
    /// Badge state by name, read by GetFlag and UpdateFlag and written only by SetFlag; a name that
    /// is not present reads as off.
    /// </summary>
    private Dictionary<string, bool> mFlagMap;
    /// <summary>
    /// A separate name-to-state map for "new" markers, written by SetNewFlag and read by
    /// GetNewFlag.
    /// </summary>
    private Dictionary<string, bool> mNewMap;

    /// <summary>
    /// Seconds left on the online reward, reloaded from each online reward reply and decremented
    /// once per UpdateOnlineReward tick.
    /// </summary>
    private int mOnlineRewardCD;

    /// <summary>
    /// Entries from the service gift reply followed by those from the (24, 27) reply; together they
    /// decide whether the ServiceGift button is hidden.
    /// </summary>
    private List<ServiceGiftVO> mLstService;
    /// <summary>
    /// Running count of entries with flag 1 across both replies; it is compared with
    /// mLstService.Count.
    /// </summary>
    private int mServiceFlagNum;

    /// <summary>
    /// Pending team invites, created on the first invite event and exposed through Invites.
    /// </summary>
    private ListCollection mInvites;

    /// <summary>
    /// VIP level last reported to the platform, so that a level-up report can include the level it
    /// came from.
    /// </summary>
    private int mOldVipLevel;

    public CityModel()
    {
        // Observers and socket handlers are attached before CheckRedDot runs, so the replies to
        // its first requests find a handler.
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UserLevelup", OnLevelup);
        mGlobalModel.AddObserver("VipLevelup", OnVipLevelup);
        mGlobalModel.AddObserver("InviteTeam", OnInviteTeam);

        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback(22, 1, ShopCallback, true);
        mSocketManager.RegisterCallback(22, 5, SecretStoreCallback, true);
        mSocketManager.RegisterCallback(23, 1, OnlineRewardCallback, true);
        mSocketManager.RegisterCallback(24, 3, SignCallback, true);
        mSocketManager.RegisterCallback(24, 5, ServiceGiftCallback, true);
        mSocketManager.RegisterCallback(24, 9, LevelGiftCallback, true);
        mSocketManager.RegisterCallback(25, 2, VipGiftCallback, true);
        mSocketManager.RegisterCallback(32, 7, GetSevenDayInfoCallback, true);
        mSocketManager.RegisterCallback(24, 27, LuxuryInfoCallback, true);
        mSocketManager.RegisterCallback(38, 10, GetInviteTimesCallback, true);

        mSocketManager.RegisterCallback(23, 3, HeroShowAcitvityCallback, true);

        mSocketManager.RegisterCallback(24, 32, GetFestivalInfoCallback, true);


        mFlagMap = new Dictionary<string, bool>();
        mNewMap = new Dictionary<string, bool>();

        if (Config.Target == PlatformTarget.BravaVan)
        {
            // Only this platform target tracks the previous VIP level, and only this target uses
            // it in OnVipLevelup.
            mOldVipLevel = GlobalModel.GetUser().vip_lv;
        }

        CheckRedDot();
    }

    private void GetFestivalInfoCallback(ASObject response, ASObject request)
    {
        ActionResult resultValue = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        // Only a result of 0 hides the festival button; any other result leaves it as it is.
        if (resultValue.result == 0)
        {
            UpdateVisible("FestivalActivity", false);
        }
    }

    private void HeroShowAcitvityCallback(ASObject response, ASObject request)
    {
        ActionResult resultValue = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (ActionResult.Check(resultValue, false))
        {
            HeroShowActivityRewardVO heroShowActivityRewardVO = new HeroShowActivityRewardVO();
            HeroShowOnlineVO hsVO = ObjectHelper.Get<HeroShowOnlineVO>(response);
            // Builds the reward list by matching each hero show config row against the active
            // activities on realid to id and huodongid to seri. Each gift string holds '|'
            // separated entries of bid:id:num. For example, "1:2:3|4:5:6" gives two
            // ResourceValues, (1,2,3) and (4,5,6). A row that matches several activities adds its
            // rewards once for each match.
            List<XmlHuodongHeroShow> listHeroShow = XmlModel.GetAll<XmlHuodongHeroShow>();
            List<MoreActivityActiveValue> listActivityShow = mGlobalModel.ActivityCollect;
            List<ResourceValue> listRes = new List<ResourceValue>();
            for (int l = 0; l < listHeroShow.Count; l++)
            {
                for (int i = 0; i < listActivityShow.Count; i++)
                {
                    if (listHeroShow[l].realid == listActivityShow[i].id && listHeroShow[l].huodongid == listActivityShow[i].seri && listHeroShow[l].gift != string.Empty)
                    {
                        string[] tmp = listHeroShow[l].gift.Split('|');
                        for (int j = 0; j < tmp.Length; j++)
                        {
                            string[] array = tmp[j].Split(':');
                            ResourceValue value = new ResourceValue();
                            value.bid = int.Parse(array[0]);
                            value.id = int.Parse(array[1]);
                            value.num = int.Parse(array[2]);
                            listRes.Add(value);
                        }
                    }
                }
            }
            heroShowActivityRewardVO.heroShowOnlineVO = hsVO;
            heroShowActivityRewardVO.listRes = listRes;
            NotifyAnObserver("HeroShowActivity", heroShowActivityRewardVO);
        }
    }

    private void LuxuryInfoCallback(ASObject response, ASObject request)
    {
        ActionResult resultValue = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (resultValue.result == 1)
        {
            // Only requests built with the "type" key, such as ServerGiftObj, are processed; any
            // other request's reply is dropped.
            if (!request.ContainsKey("type"))
            {
                return;
            }
            //用来判断是否全部领取奖励
            List<ServiceGiftVO> lst = ObjectHelper.Get<List<ServiceGiftVO>>(response["dayAwardList"]);
            GlobalModel.GetUser().service_gift = 1;
            UpdateVisible("ServiceGift", true);
            for (int i = 0; i < lst.Count; i++)
            {
                // Entries are appended to the list ServiceGiftCallback built, so this handler
                // relies on that reply having arrived first and created mLstService.
                mLstService.Add(lst[i]);
            }
            for (int i = 0; i < lst.Count; i++)
            {
                if (lst[i].flag == 2)
                {
                    // A flag 2 entry turns the badge on and stops at once, without counting the
                    // remaining entries.
                    UpdateFlag("ServiceGift", true);
                    return;
                }
                else if (lst[i].flag == 1)
                {
                    mServiceFlagNum++;
                }

            }
            // Counts carry over from ServiceGiftCallback. For example, 3 flag 1 service entries
            // plus 2 flag 1 entries here gives 5 of 5, so the button is hidden and service_gift
            // drops to 0; with one entry not at flag 1 the badge is only cleared.
            if (mServiceFlagNum == mLstService.Count)
            {
                GlobalModel.GetUser().service_gift = 0;
                UpdateVisible("ServiceGift", false);
            }
            else
            {
                UpdateFlag("ServiceGift", false);
            }
        }
    }

    private void GetSevenDayInfoCallback(ASObject response, ASObject request)
    {
        ActionResult resultValue = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (resultValue.result == 0)
        {
            UpdateVisible("SevenDay", false);
        }
    }

    private void ShopCallback(ASObject response, ASObject request)
    {
        ActionResult resultValue = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (resultValue.result == 1)
        {
            List<ShopValue> shopValueList = ObjectHelper.Get<List<ShopValue>>(response["shopList"]);
            // The badge follows the soonest shop downtime. Downtimes of 300 and 120 give 120,
            // which arms UpdateShop. An empty list leaves int.MaxValue, so a timer is still armed,
            // and any downtime of zero or less turns the badge on instead.
            int time = int.MaxValue;
            for (int i = 0; i < shopValueList.Count; i++)
            {
                time = Math.Min(shopValueList[i].downtime, time);
            }

            if (time > 0)
            {
                UpdateFlag("Shop", false);
                // Any pending refresh is removed before a new one is armed, so repeated replies
                // keep a single UpdateShop call. That call sends (22, 1) again and brings the
                // reply back here.
                UpdateManager.GetInstance().RemoveDelayCall(UpdateShop);
                UpdateManager.GetInstance().DelayCall(UpdateShop, time, null);
            }
            else
            {
                UpdateFlag("Shop", true);
            }
        }
    }

    private void SecretStoreCallback(ASObject response, ASObject request)
    {
        ActionResult resultValue = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (resultValue.result == 1)
        {
            int count = (int)response["fcount"];
            // With no free count left, the badge is cleared and the store is polled again after
            // ctime through UpdateSecretStore; any positive fcount lights the badge.
            if (count <= 0)
            {
                int time = (int)response["ctime"];
                UpdateFlag("SecretStore", false);
                UpdateManager.GetInstance().RemoveDelayCall(UpdateSecretStore);
                UpdateManager.GetInstance().DelayCall(UpdateSecretStore, time, null);
            }
            else
            {
                UpdateFlag("SecretStore", true);
            }
        }
    }

    private void OnlineRewardCallback(ASObject response, ASObject request)
    {
        ActionResult resultValue = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (resultValue.result == 1)
        {
            ASObject obj = response["awardList"] as ASObject;
            int action = (int)obj["action"];
            mOnlineRewardCD = (int)obj["reward_cd"];
            // Action 2 hides the button, action 1 means the reward can be taken now and shows 0,
            // and any other action starts a countdown of mOnlineRewardCD ticks through
            // UpdateOnlineReward.
            if (action == 2)
            {
                UpdateVisible("OnlineReward", false);
            }
            else if (action == 1)
            {
                UpdateFlag("OnlineReward", true);
                UpdateRewardTime(0);
            }
            else
            {
                // The previous countdown handler is removed first, so a repeated reply does not
                // decrement twice per tick.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateOnlineReward);
                UpdateManager.GetInstance().AddTimerHandler(UpdateOnlineReward, 1, mOnlineRewardCD);
            }
        }
    }

    private void SignCallback(ASObject response, ASObject request)
    {
        ActionResult resultValue = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (resultValue.result == 1)
        {
            List<ServiceGiftVO> lst = ObjectHelper.Get<List<ServiceGiftVO>>(response["dayAwardList"]);
            // An empty day list hides the button. Otherwise any flag 2 entry lights the badge and
            // a list with none clears it. LevelGiftCallback applies the same rule to the level
            // list.
            if (lst.Count == 0)
            {
                UpdateVisible("Sign", false);
                return;
            }
            for (int i = 0; i < lst.Count; i++)
            {
                if (lst[i].flag == 2)
                {
                    UpdateFlag("Sign", true);
                    return;
                }
            }


            UpdateFlag("Sign", false);
        }
    }

    private void ServiceGiftCallback(ASObject response, ASObject request)
    {
        if (!request.ContainsKey("type"))
        {
            return;
        }
        ActionResult resultValue = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (resultValue.result == 1)
        {
            List<ServiceGiftVO> lst = ObjectHelper.Get<List<ServiceGiftVO>>(response["dayAwardList"]);
            GlobalModel.GetUser().service_gift = 1;
            UpdateVisible("ServiceGift", true);
            // The list is rebuilt on each response, and mServiceFlagNum is reset with it.
            mLstService = new List<ServiceGiftVO>();
            mServiceFlagNum = 0;
            for (int i = 0; i < lst.Count; i++)
            {
                mLstService.Add(lst[i]);
            }

            for (int i = 0; i < lst.Count; i++)
            {
                if (lst[i].flag == 2)
                {
                    UpdateFlag("ServiceGift", true);
                    return;
                }
                else if (lst[i].flag == 1)
                {
                    mServiceFlagNum++;
                }

            }

            UpdateFlag("ServiceGift", false);
            // The (24, 27) request is sent only when no entry has flag 2. It carries the same
            // "type" payload, so LuxuryInfoCallback accepts its reply.
            mSocketManager.PushMessage(24, 27, ServerGiftObj());
        }
    }

    private void LevelGiftCallback(ASObject response, ASObject request)
    {
        ActionResult resultValue = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (resultValue.result == 1)
        {
            List<LevelGiftVO> lst = ObjectHelper.Get<List<LevelGiftVO>>(response["levelAwardList"]);
            if (lst.Count == 0)
            {
                UpdateVisible("LevelGift", false);
                return;
            }
            for (int i = 0; i < lst.Count; i++)
            {
                if (lst[i].flag == 2)
                {
                    UpdateFlag("LevelGift", true);
                    return;
                }
            }


            UpdateFlag("LevelGift", false);
        }
    }

    private void VipGiftCallback(ASObject response, ASObject request)
    {
        // The handler unregisters itself, so only one reply per registration is handled.
        // OnVipLevelup registers it again before each new request.
        mSocketManager.RemoveCallback(25, 2, VipGiftCallback);
        ActionResult resultValue = ObjectHelper.Get<ActionResult>(response["actionResult"]);
        if (resultValue.result == 1)
        {
            // A can_buy of 1 marks a new VIP gift on ShopModel and lights the Shop badge; any
            // other value changes nothing.
            int vipGift = (int)response["can_buy"];
            if (vipGift == 1)
            {
                ShopModel shopModel = ModelManager.GetModel<ShopModel>();
                shopModel.NewVipGift = true;
                UpdateFlag("Shop", true);
            }
        }
    }

    private void GetInviteTimesCallback(ASObject response, ASObject request)
    {
        // On success the whole response is passed to observers of "GetInviteTimesSucceed";
        // DoGetInviteTimes sends the matching request.
        if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
        {
            NotifyAnObserver("GetInviteTimesSucceed", response);
        }
    }

    private void OnLevelup(object data)
    {
        // Each group of platform targets gets its own ExtraFunction argument on level-up, and
        // other targets get no platform call.
        if (Config.Target == PlatformTarget.DralaNix || Config.Target == PlatformTarget.BelbeDorDralaNix)
        {
            PlatformManager.GetInstance().ExtraFunction("levelUp");
        }
        else if (Config.Target == PlatformTarget.BravaVan)
        {
            PlatformManager.GetInstance().ExtraFunction("levelUp");
        }
        else if (Config.Target == PlatformTarget.IDSAppStore || Config.Target == PlatformTarget.IDSSNJXAppStore || Config.Target == PlatformTarget.IDSJKDLDAppStore
            || Config.Target == PlatformTarget.IDSSNJXOLAppStore)
        {
            PlatformManager.GetInstance().ExtraFunction("1003");
        }
        else if (Config.Target == PlatformTarget.AiPai)
        {
            PlatformManager.GetInstance().ExtraFunction("LevelUpMission");
        }
        BattleModel battleModel = ModelManager.GetModel<BattleModel>();
        if (!battleModel.IsBattle)
        {
            // The level-up popup is skipped during battle. Outside battle, CheckGuide runs from
            // the popup's callback, so a guide can start for the new level.
            LevelupPopup.Show(() =>
            {
                CheckGuide();
            });
        }

        // Asks for the level gift list again; LevelGiftCallback handles the reply and updates the
        // LevelGift badge.
        mSocketManager.PushMessage(24, 9, null);

        UserValue user = GlobalModel.GetUser();
        // Compares the hero count returned for -1 with the count for the previous level; any
        // difference lights the Formation badge. The partner counts below follow the same rule and
        // also mark a new partner on FormationModel.
        int num = user.GetLineupHeroCount(-1);
        int num2 = user.GetLineupHeroCount(user.level - 1);
        if (num2 != num)
        {
            UpdateFlag("Formation", true);
        }
        num = user.GetLineupPartnerCount(-1);
        num2 = user.GetLineupPartnerCount(user.level - 1);
        if (num2 != num)
        {
            FormationModel formationModel = ModelManager.GetModel<FormationModel>();
            formationModel.isNewPartner = true;
            UpdateFlag("Formation", true);
        }

        XmlOpenConditions xmlArray = XmlModel.Get<XmlOpenConditions>("Tactics");
        if (xmlArray != null)
        {
            // The (31, 1) request is sent only on the exact level where the "Tactics" open
            // condition is reached.
            if (xmlArray.open_point == user.level)
            {
                mSocketManager.PushMessage(31, 1, null);
            }
        }

        NotifyAnObserver("HeroShowActivityLevel", null);
    }

    private void OnVipLevelup(object data)
    {
        // Registers the VIP gift handler again, because VipGiftCallback removed it after its last
        // reply.
        mSocketManager.RegisterCallback(25, 2, VipGiftCallback, true);
        mSocketManager.PushMessage(25, 2, null);
        if (Config.Target == PlatformTarget.BravaVan)
        {
            // Reports the level held before this level-up and then stores the new one. For
            // example, going from 3 to 4 sends "vipLevelUp,3" and leaves mOldVipLevel at 4.
            PlatformManager.GetInstance().ExtraFunction("vipLevelUp," + mOldVipLevel);
            mOldVipLevel = GlobalModel.GetUser().vip_lv;
        }
    }

    private void OnInviteTeam(object data)
    {
        if (mInvites == null)
        {
            mInvites = new ListCollection();
        }

        // The oldest invite is dropped only when more than 10 are held. With 11 held, one is
        // removed and the new one added, so the list stays at 11.
        if (mInvites.Count > 10)
        {
            mInvites.RemoveAt(0);
        }

        // An invite equal to one already held is ignored, and no "ShowInvite" notification is sent
        // for it.
        for (int i = 0; i < mInvites.Count; i++)
        {
            if (mInvites[i].Equals(data as CityInviteValue))
            {
                return;
            }
        }

        mInvites.Add(data);
        NotifyAnObserver("ShowInvite", null);
    }

    private void OnTime12()
    {
        UpdateFlag("MoreActivity", true);
    }

    private void OnTime18()
    {
        UpdateFlag("MoreActivity", true);
    }

    /// <summary>
    /// Runs at midnight. It lights the daily badges and sets ArmyGroup only when the user has a
    /// family. It also resets ext_icon[0], lights Activity on Saturdays and asks for hero show
    /// activity data.
    /// </summary>
    private void OnTime24()
    {
        UpdateFlag("ServiceGift", true);
        UpdateFlag("Sign", true);
        bool check = (GlobalModel.GetUser().family_id > 0);
        UpdateFlag("ArmyGroup", check);

        GlobalModel.GetUser().ext_icon[0] = 0;

        if (DateTime.Now.DayOfWeek.ToString() == "Saturday")
        {
            UpdateFlag("Activity", true);
        }

        CheckHeroShowAc();
    }

    private void UpdateShop(object data)
    {
        mSocketManager.PushMessage(22, 1, null);
    }

    private void UpdateSecretStore(object data)
    {
        mSocketManager.PushMessage(22, 5, null);
    }

    private void UpdateOnlineReward()
    {
        // The remaining seconds are published after each decrement. For example, a cooldown of 60
        // publishes 59, 58 and so on through "UpdateTime".
        mOnlineRewardCD--;
        UpdateRewardTime(mOnlineRewardCD);
    }

    public void DoGetInviteTimes()
    {
        mSocketManager.PushMessage(38, 10, null);
    }

    public void SetFlag(string name, bool value)
    {
        // Sets or adds the entry. SetFlag is the only method that changes mFlagMap, so UpdateFlag
        // compares against the state given here.
        if (mFlagMap.ContainsKey(name))
        {
            mFlagMap[name] = value;
        }
        else
        {
            mFlagMap.Add(name, value);
        }
    }

    public bool GetFlag(string name)
    {
        if (mFlagMap.ContainsKey(name))
        {
            return mFlagMap[name];
        }
        return false;
    }

    public void SetNewFlag(string name, bool value)
    {
        if (mNewMap.ContainsKey(name))
        {
            mNewMap[name] = value;
        }
        else
        {
            mNewMap.Add(name, value);
        }
    }

    public bool GetNewFlag(string name)
    {
        if (mNewMap.ContainsKey(name))
        {
            return mNewMap[name];
        }
        return false;
    }

    public void CheckRedDot()
    {
        // Asks for every badge source at once; each reply comes back to the handler registered in
        // the constructor.
        mSocketManager.PushMessage(1, 88, null);
        mSocketManager.PushMessage(22, 1, null);
        mSocketManager.PushMessage(22, 5, null);
        mSocketManager.PushMessage(23, 1, null);
        mSocketManager.PushMessage(24, 3, null);
        // The gift and seven day requests carry payloads with "type", which the service gift and
        // luxury handlers check for.
        mSocketManager.PushMessage(24, 5, ServerGiftObj());
        mSocketManager.PushMessage(24, 9, null);
        mSocketManager.PushMessage(25, 2, null);
        mSocketManager.PushMessage(32, 7, SevenDayObj());
        mSocketManager.PushMessage(23, 3, null);
        mSocketManager.PushMessage(24, 32, SevenDayObj());

        DateTime dt = DateTime.Now;
        // Times are in seconds since midnight. At 14:00:00, now is 50400; the noon target becomes
        // 36 hours, so OnTime12 waits 79200 (the next noon), and OnTime24 waits 86400 - 50400 =
        // 36000 (midnight).
        int now = dt.Hour * 3600 + dt.Minute * 60 + dt.Second;
        // Once the hour has passed, the next day's target is used by adding 24 hours, which keeps
        // each delay positive.
        int time12 = dt.Hour >= 12 ? 3600 * 36 : 3600 * 12;
        int time18 = dt.Hour >= 18 ? 3600 * 42 : 3600 * 18;
        int time24 = 3600 * 24;

        UpdateManager.GetInstance().DelayCall(OnTime12, time12 - now);
        UpdateManager.GetInstance().DelayCall(OnTime18, time18 - now);
        UpdateManager.GetInstance().DelayCall(OnTime24, time24 - now);
    }

    public void CheckHeroShowAc()
    {
        mSocketManager.PushMessage(23, 3, null);
    }

    /// <summary>
    /// Payload sent with both the (32, 7) and (24, 32) requests.
    /// </summary>
    private ASObject SevenDayObj()
    {
        ASObject obj = new ASObject();
        obj["type"] = 1; //领取
        obj["day"] = 1;   //天数
        return obj;
    }

    /// <summary>
    /// Payload for the (24, 5) and (24, 27) requests; its "type" key is what lets their replies
    /// pass the ContainsKey check.
    /// </summary>
    private ASObject ServerGiftObj()
    {
        ASObject obj = new ASObject();
        obj["type"] = 1; //领取
        return obj;
    }

    public bool CheckGuide()
    {
        UserValue user = GlobalModel.GetUser();
        List<XmlOpenConditions> xmlList = XmlModel.GetAll<XmlOpenConditions>();
        // Starts the guide for the first open condition that matches the current level and has a
        // nonzero guide_step, and returns true; it returns false if none matches.
        for (int i = 0; i < xmlList.Count; i++)
        {
            if (xmlList[i].open_point == user.level && xmlList[i].guide_step != 0)
            {
                GuideModel guideModel = ModelManager.GetModel<GuideModel>();
                guideModel.Execute(xmlList[i]);
                return true;
            }
        }
        return false;
    }

    public void UpdateRewardTime(int time)
    {
        NotifyAnObserver("UpdateTime", time);
    }

    /// <summary>
    /// Wraps the name and state in a CityNavigationValue for "UpdateVisible" observers;
    /// UpdateEnable does the same for "UpdateEnable".
    /// </summary>
    public void UpdateVisible(string name, bool visible)
    {
        CityNavigationValue value = new CityNavigationValue();
        value.name = name;
        value.value = visible;
        NotifyAnObserver("UpdateVisible", value);
    }

    public void UpdateEnable(string name, bool enable)
    {
        CityNavigationValue value = new CityNavigationValue();
        value.name = name;
        value.value = enable;
        NotifyAnObserver("UpdateEnable", value);
    }

    public void UpdateFlag(string name, bool value, int num = 0)
    {
        // Notifies only when the stored state differs. Turning a badge off needs a stored true,
        // and turning it on needs a missing or false entry. For example, after SetFlag("Shop",
        // true), UpdateFlag("Shop", true) sends nothing.
        if ((!value && mFlagMap.ContainsKey(name) && mFlagMap[name]) ||
            (value && (!mFlagMap.ContainsKey(name) || !mFlagMap[name])))
        {
            CityNavigationValue cnValue = new CityNavigationValue();
            cnValue.name = name;
            cnValue.value = value;
            cnValue.number = num;
            NotifyAnObserver("UpdateFlag", cnValue);
        }
    }

    public void UpdateNewFlag(string name, bool value)
    {
        // A false value is always sent. A true value is skipped only when mFlagMap holds true for
        // that name, the same check UpdateFlag uses.
        if ((!value || (value && (!mFlagMap.ContainsKey(name) || !mFlagMap[name]))))
        {
            CityNavigationValue cnValue = new CityNavigationValue();
            cnValue.name = name;
            cnValue.value = value;
            NotifyAnObserver("UpdateNew", cnValue);
        }
    }

    public ListCollection Invites
    {
        get { return mInvites; }
    }

    public override void Destroy()
    {
        // Detaches the three GlobalModel observers added in the constructor before the base
        // cleanup runs.
        mGlobalModel.RemoveObserver("UserLevelup", OnLevelup);
        mGlobalModel.RemoveObserver("VipLevelup", OnVipLevelup);
        mGlobalModel.RemoveObserver("InviteTeam", OnInviteTeam);
        mGlobalModel = null;

        base.Destroy();
    }
}
