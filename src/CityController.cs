/*
 * Drives the main city screen. On start it registers its anchors with ModuleManager and rescales
 * and moves the navigation buttons. It wires every navigation button to open the module with the
 * same name, and subscribes to CityModel and GlobalModel notifications that add or remove badges,
 * show or hide buttons and update the reward countdown. The calls in Start must run in order,
 * because InitEvent fills mNavigations and sets mModel and mGlobalModel, which CheckGuide and
 * CheckNavigationFlag then read. While the application is paused it schedules local notifications
 * from XmlNotification entries, and it clears them again on resume.
 */
using System.Collections.Generic;
using UnityEngine;

public class CityController : Controller
{
    public GameObject anchorTop;
    public GameObject anchorBottom;
    public GameObject anchorModule;
    /// <summary>
    /// Open conditions keyed by module name; ShowModule looks up the clicked button's name here to
    /// gate entry by player level.
    /// </summary>
    Dictionary<string, object> mConfig;
    /// <summary>
    /// Buttons that the flag, visibility and enable setters can address by name; filled once in
    /// InitEvent and searched linearly.
    /// </summary>
    List<GameObject> mNavigations;
    CityModel mModel;
    GlobalModel mGlobalModel;
    UILabel mRewardLabel;
    /// <summary>
    /// The More panel that OnClickOther toggles; mOtherButtons is its child that gets scaled by the
    /// tween.
    /// </summary>
    GameObject mOtherNavigations;
    GameObject mOtherButtons;
    UIButton mInviteButton;
    UIButton mGroupWarSignButton;
    UIButton mGroupWarPartyButton;
    /// <summary>
    /// Set when the invite popup is created; once the popup destroys itself the field compares
    /// equal to null again, so the popup can be opened again.
    /// </summary>
    GameObject mInvitePopup;
    HeroShowBtnController mBtnHeroShowActivity;
    /// <summary>
    /// Matched against DayOfWeek.ToString(), so index j stands for weekday j + 1, with Monday as 1
    /// and Sunday as 7, which is the numbering push_everyday is compared with.
    /// </summary>
    string[] mWeek = new string[] { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };
    #region Unity
    /// <summary>
    /// On pause, schedules one local notification per XmlNotification with push_rule 1 (a clock
    /// time read from push_time as hh:mm) or push_rule 2 (push_until_time seconds from now);
    /// entries with any other rule are skipped. On resume every pending notification is cleared.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            List<XmlNotification> list = XmlModel.GetAll<XmlNotification>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].push_rule == 1)
                {
                    string[] times = list[i].push_time.Split(':');
                    // A push_everyday of zero or less uses the hour/minute overload with true; a
                    // positive value names a weekday and gets an exact date.
                    if (list[i].push_everyday <= 0)
                    {
                        NotificationHelper.NotificationMessage(list[i].push_desc, int.Parse(times[0]), int.Parse(times[1]), true);
                    }
                    else
                    {
                        int hh = int.Parse(times[0]);
                        int mm = int.Parse(times[1]);
                        System.DateTime now = System.DateTime.Now;
                        for (int j = 0; j < mWeek.Length; j++)
                        {
                            if (now.DayOfWeek.ToString() == mWeek[j])
                            {
                                // Days from today until the target weekday. Example: today is
                                // Wednesday (j = 2, weekday 3) and push_everyday is 1, so days =
                                // -2, raised to 5, which is next Monday. If the target is today
                                // and hh:mm has already been reached, it moves a full week ahead.
                                int days = list[i].push_everyday - (j + 1);
                                if (days < 0 || (days == 0 && (now.Hour > hh || (now.Hour == hh && now.Minute >= mm))))
                                {
                                    days += 7;
                                }
                                // Built from today's date at hh:mm:00 and shifted by days, so the
                                // seconds of now are dropped.
                                System.DateTime notifcation = new System.DateTime(now.Year, now.Month, now.Day, hh, mm, 0).AddDays(days);
                                NotificationHelper.NotificationMessage(list[i].push_desc, notifcation, false);
                            }
                        }
                    }
                }
                else if (list[i].push_rule == 2)
                {
                    NotificationHelper.NotificationMessage(list[i].push_desc, System.DateTime.Now.AddSeconds(list[i].push_until_time), false);
                }
            }
        }
        else
        {
            NotificationHelper.CleanNotification();
        }
    }
    protected override void Awake()
    {
        base.Awake();
        // Without a login the Main scene load is requested, but the remaining lines of Awake still
        // run after the call.
        if (!Config.IsLogined)
        {
            Application.LoadLevel("Main");
        }
        mIsCorss = false;
        // Clears notifications left from an earlier pause, matching the resume branch of
        // OnApplicationPause.
        NotificationHelper.CleanNotification();
    }

    protected override void Start()
    {
        ModuleManager.City = this.gameObject;
        ModuleManager.CityTop = anchorTop;
        ModuleManager.CityBottom = anchorBottom;
        ModuleManager.Parent = anchorModule.transform;
        mConfig = ModelManager.GetModel<XmlModel>().GetXml("XmlOpenConditions");
        mRewardLabel = UnityHelper.GetLabel(anchorTop, "SubNavigations/OnlineReward/Label");
        mOtherNavigations = UnityHelper.GetObject(anchorBottom, "SubNavigations/More/OtherNavigations");
        // mOtherButtons must be resolved before InitEvent, which collects the buttons beneath it.
        mOtherButtons = UnityHelper.GetObject(mOtherNavigations, "Buttons");
        BroadcastController.Show();
        // Order matters: Layout adjusts the buttons before they are collected, InitEvent assigns
        // mNavigations, mModel and mGlobalModel, and the two checks after it rely on all three.
        Layout();
        InitEvent();
        CheckGuide();
        CheckNavigationFlag();
        // Platform-specific entry hooks; each target sends its own string to ExtraFunction.
        if (Config.Target == PlatformTarget.YaoWanPPS)
        {
            PlatformManager.GetInstance().ExtraFunction("0");
        }
        if (Config.Target == PlatformTarget.LingJing || Config.Target == PlatformTarget.MaiDingLingJing)
        {
            PlatformManager.GetInstance().ExtraFunction("enterServer");
        }
        if (Config.Target == PlatformTarget.Tencent)
        {
            PlatformManager.GetInstance().ExtraFunction("EnterCity");
        }
    }

    protected override void OnDestroy()
    {
        // The null checks cover a controller destroyed before InitEvent subscribed; each
        // RemoveObserver matches one AddObserver in InitEvent.
        if (mModel != null)
        {
            mModel.RemoveObserver("UpdateFlag", OnUpdateFlag);
            mModel.RemoveObserver("UpdateVisible", OnUpdateVisible);
            mModel.RemoveObserver("UpdateEnable", OnUpdateEnable);
            mModel.RemoveObserver("UpdateTime", OnUpdateTime);
            mModel.RemoveObserver("UpdateNew", OnUpdateNewFlag);
            mModel.RemoveObserver("ShowInvite", OnShowInvite);
            mModel.RemoveObserver("HideInvite", OnHideInvite);
            mModel.RemoveObserver("HeroShowActivity", OnHeroShowActivity);
            mModel.RemoveObserver("HeroShowActivityLevel", OnHeroShowActivityLevel);
            mModel = null;
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateHaspay", OnUpdateHaspay);
            mGlobalModel = null;
        }
        base.OnDestroy();
    }
    #endregion

    /// <summary>
    /// Applies the layout in code. Children are shrunk to 0.8, and only those sitting exactly at
    /// known y positions are moved, by exact float comparison, so a child at any other y keeps its
    /// position.
    /// </summary>
    void Layout()
    {
        GameObject topNav = UnityHelper.GetObject(anchorTop, "SubNavigations");
        int childCount = topNav.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = topNav.transform.GetChild(i);
            child.localScale = new Vector3(0.8f, 0.8f, 1f);
            Vector3 position = child.localPosition;
            if (position.y == -120f)
            {
                position.y = -90f;
                child.transform.localPosition = position;
            }
        }
        topNav.transform.localPosition = new Vector3(-240f, -200f, 0f);
        GameObject bottomButtons = UnityHelper.GetObject(anchorBottom, "SubNavigations");
        childCount = bottomButtons.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = bottomButtons.transform.GetChild(i);
            // More, Chat and Mail keep their scale; More is repositioned separately and only its
            // Other child is shrunk.
            if (child.name != "More" && child.name != "Chat" && child.name != "Mail")
            {
                child.localScale = new Vector3(0.8f, 0.8f, 1f);
                Vector3 position = child.localPosition;
                if (position.y == 110f)
                {
                    position.y = 80f;
                    child.transform.localPosition = position;
                }
                else if (position.y == 0f)
                {
                    position.y = -10f;
                    child.transform.localPosition = position;
                }
            }
            if (child.name == "More")
            {
                child.localPosition = new Vector3(0f, -10f, 0f);
                GameObject obj = UnityHelper.GetObject(child, "Other");
                obj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            }
        }
        // Resizes the invite button and its icon and gives it a base position; OnShowInvite and
        // OnHideInvite place it again later.
        UISprite button = UnityHelper.GetSprite(anchorBottom, "InviteButton");
        UISprite icon = UnityHelper.GetSprite(button, "Sprite");
        button.width = 80;
        button.height = 80;
        icon.width = 110;
        icon.height = 110;
        button.transform.localPosition = new Vector3(0f, 415f, 0f);
    }

    /// <summary>
    /// Builds mNavigations from two sources: objects tagged Navigation that carry a UIButton, and
    /// every UIButton under mOtherButtons, inactive ones included. FindGameObjectsWithTag returns
    /// only active objects, so a tagged button that is inactive at this point is not registered.
    /// Each registered button opens the module named after its GameObject through
    /// OnClickNavigation.
    /// </summary>
    void InitEvent()
    {
        mNavigations = new List<GameObject>();
        GameObject[] Navigations = GameObject.FindGameObjectsWithTag("Navigation");
        for (int i = 0; i < Navigations.Length; i++)
        {
            UIButton collider = Navigations[i].GetComponent<UIButton>();
            if (collider != null)
            {
                //Add button to mNavigations.
                mNavigations.Add(Navigations[i]);
                EventDelegate.Add(collider.onClick, OnClickNavigation);
            }
        }
        UIButton[] buttons = mOtherButtons.GetComponentsInChildren<UIButton>(true);
        for (int i = 0; i < buttons.Length; i++)
        {
            // When VIP content is hidden, AbilityRank is deactivated but still registered, so an
            // UpdateVisible for that name can activate it again.
            if (!Config.IsShowVip && buttons[i].name == "AbilityRank")
            {
                buttons[i].gameObject.SetActive(false);
            }

            mNavigations.Add(buttons[i].gameObject);
            EventDelegate.Add(buttons[i].onClick, OnClickNavigation);
        }
        GameObject overlay = UnityHelper.GetObject(mOtherNavigations, "Overlay");
        UIEventListener.Get(overlay).onClick = OnClickOverlay;
        UIButton other = UnityHelper.GetButton(anchorBottom, "SubNavigations/More/Other");
        EventDelegate.Add(other.onClick, OnClickOther);
        mInviteButton = UnityHelper.GetButton(anchorBottom, "InviteButton");
        mGroupWarSignButton = UnityHelper.GetButton(anchorBottom, "GroupWarSignButton");
        mGroupWarPartyButton = UnityHelper.GetButton(anchorBottom, "GroupWarPartyButton");
        EventDelegate.Add(mInviteButton.onClick, OnClickInvite);
        EventDelegate.Add(mGroupWarSignButton.onClick, OnClickGroupWarSign);
        EventDelegate.Add(mGroupWarPartyButton.onClick, OnClickGroupWarParty);
        // Observers attached here are removed in OnDestroy; the model references set here are the
        // ones CheckGuide and CheckNavigationFlag read.
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateHaspay", OnUpdateHaspay);
        mModel = ModelManager.GetModel<CityModel>();
        mModel.AddObserver("UpdateFlag", OnUpdateFlag);
        mModel.AddObserver("UpdateVisible", OnUpdateVisible);
        mModel.AddObserver("UpdateEnable", OnUpdateEnable);
        mModel.AddObserver("UpdateTime", OnUpdateTime);
        mModel.AddObserver("UpdateNew", OnUpdateNewFlag);
        mModel.AddObserver("ShowInvite", OnShowInvite);
        mModel.AddObserver("HideInvite", OnHideInvite);
        mModel.AddObserver("HeroShowActivity", OnHeroShowActivity);
        mModel.AddObserver("HeroShowActivityLevel", OnHeroShowActivityLevel);
        mBtnHeroShowActivity = UnityHelper.Get<HeroShowBtnController>(anchorBottom, "HeroShowActivityButton");
        EventDelegate.Add(mBtnHeroShowActivity.GetComponent<UIButton>().onClick, OnClickHeroShowAcitvity);
        XmlOpenConditions xml = XmlModel.Get<XmlOpenConditions>("HeroShowActivity");
        // Visible when HeroShowActivity has no open condition or the user's level reaches
        // open_point, and only while VIP content is shown; OnHeroShowActivityLevel repeats this
        // test.
        mBtnHeroShowActivity.gameObject.SetActive((xml == null || xml.open_point <= GlobalModel.GetUser().level) && Config.IsShowVip);
    }

    /// <summary>
    /// Runs on the HeroShowActivityLevel notification: re-evaluates the button's visibility for the
    /// current level, then has the model run CheckHeroShowAc.
    /// </summary>
    void OnHeroShowActivityLevel(object data)
    {
        XmlOpenConditions xml = XmlModel.Get<XmlOpenConditions>("HeroShowActivity");
        mBtnHeroShowActivity.gameObject.SetActive((xml == null || xml.open_point <= GlobalModel.GetUser().level)&&Config.IsShowVip);
        mModel.CheckHeroShowAc();
     }

    /// <summary>
    /// Hands the HeroShowActivity payload to the button's Data property without inspecting it.
    /// </summary>
    void OnHeroShowActivity(object data)
    {
        mBtnHeroShowActivity.Data = data;
    }

    void OnClickHeroShowAcitvity()
    {
        ModuleManager.Show("HeroShowActivity");
    }

    /// <summary>
    /// Runs once from Start and picks the entry screens from the user's state. NewBulletinBoard
    /// needs is_newer nonzero while the guide needs it zero, and DiamondBattle needs diamond.ctime
    /// above zero while NewBulletinBoard needs it zero, so only the guide and DiamondBattle can
    /// start together.
    /// </summary>
    void CheckGuide()
    {
        UserValue user = mGlobalModel.User;
        if (user.is_newer != 0 && user.level >= 5 && user.diamond.ctime == 0)
        {
            ModuleManager.Show("NewBulletinBoard");
        }
        // Background music is skipped only at step_point 9000.
        if (user.step_point != 9000)
        {
            AudioManager.GetInstance().PlayMusic("main_bg", true);
        }
        
        if (user.step_point < 22000 && user.is_newer == 0)
        {
            //guide
            GuideModel model = ModelManager.GetModel<GuideModel>();
            model.Execute(user.step_point);
        }
        if (user.diamond.ctime > 0)
        {
            ModuleManager.Show("DiamondBattle");
        }
        // Wires the first-gift button and then applies the current pay state once, because
        // otherwise OnUpdateHaspay runs only when GlobalModel sends UpdateHaspay.
        GameObject firstGift = UnityHelper.GetObject(anchorTop, "SubNavigations/FirstGift");
        UIEventListener.Get(firstGift).onClick = OnClickFirstGift;
        //Show first srpite. shoucong_n-首充  yueka_n-月卡
        OnUpdateHaspay(null);
    }

    /// <summary>
    /// Turns the user's ext_icon counters into badges: a counter above zero sets the flag for its
    /// button, and several counters can feed one button. The array is read up to index 24, so it
    /// needs at least 25 entries. RewardCenter is shown or hidden rather than badged.
    /// </summary>
    void CheckNavigationFlag()
    {
        UserValue user = mGlobalModel.User;
        //Set navigation flag.
        bool hasFriend = user.ext_icon[2] > 0;
        bool hasMail = user.ext_icon[3] > 0;
        bool hasActivity = user.ext_icon[4] > 0 || user.ext_icon[5] > 0 || user.ext_icon[6] > 0 || user.ext_icon[10] > 0 || user.ext_icon[15] > 0 || user.ext_icon[16] > 0;
        bool hasTrain = user.ext_icon[7] > 0 || user.ext_icon[8] > 0 || user.ext_icon[14] > 0 || user.ext_icon[24] > 0;
        bool hasReward = user.ext_icon[9] > 0;
        bool hasMoreActivity = user.ext_icon[11] > 0;
        bool hasDungeon = user.ext_icon[13] > 0;
        // Badged only when family_id is above zero; within that, index 17 or 23 above zero, or
        // index 0 or 22 equal to zero, is enough.
        bool hasArmyGroup = ((user.ext_icon[17] > 0 || user.ext_icon[0] == 0 || user.ext_icon[22] == 0 || user.ext_icon[23] > 0) && user.family_id > 0);
        bool hasStrong = user.ext_icon[18] > 0 || user.ext_icon[19] > 0;
        bool hasExercise = user.ext_icon[20] > 0;
        bool hasServiceGift = user.ext_icon[21] > 0;

        SetNavigationFlag("Friend", hasFriend);
        SetNavigationFlag("Mail", hasMail);
        SetNavigationFlag("Activity", hasActivity);
        SetNavigationFlag("Training", hasTrain);
        SetNavigationVisible("RewardCenter", hasReward);
        SetNavigationFlag("MoreActivity", hasMoreActivity);
        SetNavigationFlag("Dungeon", hasDungeon);
        SetNavigationFlag("ArmyGroup", hasArmyGroup);
        SetNavigationFlag("BecomeStrong", hasStrong);
        SetNavigationFlag("ServiceGift", hasExercise);
        SetNavigationFlag("SevenDay", hasServiceGift);
        // The group-war shortcuts appear only when fsign or clb is exactly 1.
        mGroupWarSignButton.gameObject.SetActive(user.fsign == 1);
        mGroupWarPartyButton.gameObject.SetActive(user.clb == 1);
        //New flag.
        NavigationHelper.CheckHeroRelive();
        NavigationHelper.CheckHeroDebris();
        NavigationHelper.CheckEquipFragment();
        NavigationHelper.CheckTactics();
        NavigationHelper.CheckCollect(mGlobalModel.GetDirectByID(12093));
        //装备不可洗炼状态 
        EquipNotUse.SetEquipNotWash();
    }

    /// <summary>
    /// Returns the first button whose GameObject name matches. An unknown name returns null, and
    /// every setter then does nothing, including not updating the model.
    /// </summary>
    GameObject GetNavigation(string name)
    {
        for (int i = 0; i < mNavigations.Count; i++)
        {
            if (mNavigations[i].name == name)
            {
                return mNavigations[i];
            }
        }
        return null;
    }

    void SetNavigationVisible(string name, bool visible)
    {
        GameObject target = GetNavigation(name);
        if (target != null)
        {
            target.SetActive(visible);
        }
    }

    /// <summary>
    /// Changes only the UIButton's isEnabled; a target without a UIButton is left as it is.
    /// </summary>
    void SetNavigationEnbale(string name, bool enable)
    {
        GameObject target = GetNavigation(name);
        if (target != null)
        {
            UIButton buttom = target.GetComponent<UIButton>();
            if (buttom != null)
            {
                buttom.isEnabled = enable;
            }
        }
    }

    /// <summary>
    /// Records the flag in CityModel, then keeps at most one NumberFlag child under the button.
    /// Setting the flag removes any NewFlag first, so the number badge replaces the new badge. The
    /// count label is written only when the badge is created, so a later call with a different num
    /// leaves the old text; a num of zero or less leaves the label as the prefab has it.
    /// </summary>
    void SetNavigationFlag(string name, bool flag, int num = 0)
    {
        GameObject target = GetNavigation(name);
        if (target != null)
        {
            mModel.SetFlag(name, flag);
            Transform flagTransform = target.transform.Find("NumberFlag");
            if (flag)
            {
                //Remove new flag.
                Transform node = target.transform.Find("NewFlag");
                if (node != null)
                {
                    Destroy(node.gameObject);
                }
                if (flagTransform == null)
                {
                    GameObject prefab = Load("NumberFlag");
                    GameObject instance = Instantiate(prefab) as GameObject;
                    instance.name = "NumberFlag";
                    instance.transform.parent = target.transform;
                    instance.transform.localScale = Vector3.one;
                    // Offset up and to the right of the button and drawn one depth above the
                    // button's sprite so it stays visible; without a sprite on the button the
                    // prefab's depth is kept.
                    instance.transform.localPosition = new Vector3(30f, 20f, 0f);
                    UISprite sprite1 = target.GetComponent<UISprite>();
                    UISprite sprite2 = instance.GetComponent<UISprite>();
                    if (sprite1 != null)
                    {
                        sprite2.depth = sprite1.depth + 1;
                    }
                    if (num > 0)
                    {
                        UILabel label = instance.GetComponentInChildren<UILabel>();
                        label.text = num.ToString();
                        label.gameObject.SetActive(true);
                    }
                }
            }
            else if (flagTransform != null)
            {
                Destroy(flagTransform.gameObject);
            }
        }
    }

    /// <summary>
    /// Uses the same create-once or destroy pattern as SetNavigationFlag for the NewFlag child, but
    /// leaves any existing NumberFlag in place.
    /// </summary>
    void SetNavigationNewFlag(string name, bool flag)
    {
        GameObject target = GetNavigation(name);
        if (target != null)
        {
            mModel.SetNewFlag(name, flag);
            Transform flagTransform = target.transform.Find("NewFlag");
            if (flag)
            {
                if (flagTransform == null)
                {
                    GameObject prefab = Load("NewFlag");
                    GameObject instance = Instantiate(prefab) as GameObject;
                    instance.name = "NewFlag";
                    instance.transform.parent = target.transform;
                    instance.transform.localScale = Vector3.one;
                    instance.transform.localPosition = new Vector3(30f, 20f, 0f);
                    UISprite sprite1 = target.GetComponent<UISprite>();
                    UISprite sprite2 = instance.GetComponent<UISprite>();
                    if (sprite1 != null)
                    {
                        sprite2.depth = sprite1.depth + 1;
                    }
                }
            }
            else if (flagTransform != null)
            {
                Destroy(flagTransform.gameObject);
            }
        }
    }

    /// <summary>
    /// Model notifications carry a CityNavigationValue whose name selects the button; value and
    /// number feed the badge setter.
    /// </summary>
    void OnUpdateFlag(object data)
    {
        CityNavigationValue value = data as CityNavigationValue;
        SetNavigationFlag(value.name, value.value, value.number);
    }

    void OnUpdateNewFlag(object data)
    {
        CityNavigationValue value = data as CityNavigationValue;
        SetNavigationNewFlag(value.name, value.value);
    }

    void OnUpdateVisible(object data)
    {
        CityNavigationValue value = data as CityNavigationValue;
        SetNavigationVisible(value.name, value.value);
    }

    void OnUpdateEnable(object data)
    {
        CityNavigationValue value = data as CityNavigationValue;
        SetNavigationEnbale(value.name, value.value);
    }

    /// <summary>
    /// The payload is an int. A positive value is formatted by TimeHelper as the online reward
    /// countdown; zero or less shows a fixed text instead.
    /// </summary>
    void OnUpdateTime(object data)
    {
        int value = (int)data;
        if (value > 0)
        {
            mRewardLabel.text = TimeHelper.GetString(value);
        }
        else
        {
            mRewardLabel.text = "可領取";
        }
    }

    /// <summary>
    /// Chooses the first-gift button state. It is hidden when VIP content is off, switched to the
    /// yueka_n sprite when the user has paid but mcard is 0, and hidden when both are 1. Any other
    /// combination, such as haspay 0, keeps the current sprite, which OnClickFirstGift reads to
    /// choose the page.
    /// </summary>
    void OnUpdateHaspay(object data)
    {
        UserValue user = mGlobalModel.User;
        UISprite firstGift = UnityHelper.GetSprite(anchorTop, "SubNavigations/FirstGift");
        if (!Config.IsShowVip)
        {
            firstGift.gameObject.SetActive(false);
            return;
        }
        if (user.haspay == 1 && user.mcard == 0)
        {
            firstGift.spriteName = "yueka_n";
        }
        else if (user.haspay == 1 && user.mcard == 1)
        {
            firstGift.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ignored while the popup is open. If a group-war button is active, the invite button moves to
    /// x 50 and the group-war button to x -50, so they sit side by side.
    /// </summary>
    void OnShowInvite(object data)
    {
        if (mInvitePopup == null)
        {
            mInviteButton.gameObject.SetActive(true);
            if (mGroupWarSignButton.gameObject.activeSelf)
            {
                mInviteButton.transform.localPosition = new Vector3(50f, 465f, 0f);
                mGroupWarSignButton.transform.localPosition = new Vector3(-50f, 465f, 0f);
            }
            if (mGroupWarPartyButton.gameObject.activeSelf)
            {
                mInviteButton.transform.localPosition = new Vector3(50f, 465f, 0f);
                mGroupWarPartyButton.transform.localPosition = new Vector3(-50f, 465f, 0f);
            }
        }
    }

    void OnHideInvite(object data)
    {
        // Returns the button to the centre before hiding it, so the next OnShowInvite starts from
        // x 0 when no group-war button is active.
        mInviteButton.transform.localPosition = new Vector3(0f, 465f, 0f);
        mInviteButton.gameObject.SetActive(false);
    }
    #region Events
    /// <summary>
    /// Toggles the More panel with a 0.2 second scale tween on its buttons. Closing shrinks them to
    /// zero and deactivates the panel through a one-shot onFinished delegate, so it does not fire
    /// on later tweens. Opening activates the panel first and resets the scale to zero, so the
    /// panel always grows from nothing.
    /// </summary>
    void OnClickOther()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        if (mOtherNavigations.activeSelf)
        {
            TweenScale tween = TweenScale.Begin(mOtherButtons, 0.2f, Vector3.zero);
            tween.method = UITweener.Method.EaseOut;
            EventDelegate.Add(tween.onFinished, () => 
            {
                mOtherNavigations.SetActive(false);
            }, true);
        }
        else
        {
            mOtherNavigations.SetActive(true);
            mOtherButtons.transform.localScale = Vector3.zero;
            TweenScale tween = TweenScale.Begin(mOtherButtons, 0.2f, Vector3.one);
            tween.method = UITweener.Method.EaseOut;
        }
    }

    /// <summary>
    /// Creates the popup only once; after the popup destroys itself the field is null again and
    /// another click recreates it.
    /// </summary>
    void OnClickInvite()
    {
        if (mInvitePopup == null)
        {
            GameObject prefab = Load("CityInvitePopup");
            mInvitePopup = NGUITools.AddChild(gameObject, prefab);
        }
    }
    
    /// <summary>
    /// Recentres and hides the sign button, then opens ArmyGroup with ShowType 6.
    /// </summary>
    void OnClickGroupWarSign()
    {
        mGroupWarSignButton.transform.localPosition = new Vector3(0f, 465f, 0f);
        mGroupWarSignButton.gameObject.SetActive(false);
        ArmyGroupModel.ShowType = 6;
        ModuleManager.Show("ArmyGroup");
    }

    /// <summary>
    /// Same as the sign button, but also sets GroupWarModel.OPEN_TYPE to 1 before opening
    /// ArmyGroup.
    /// </summary>
    void OnClickGroupWarParty()
    {
        mGroupWarPartyButton.transform.localPosition = new Vector3(0f, 465f, 0f);
        mGroupWarPartyButton.gameObject.SetActive(false);
        ArmyGroupModel.ShowType = 6;
        GroupWarModel.OPEN_TYPE = 1;
        ModuleManager.Show("ArmyGroup");
    }

    /// <summary>
    /// Any sprite other than shoucong_n, yueka_n included, opens the MonthCard page; defaultModule
    /// is set before Show so MoreActivity opens on that page.
    /// </summary>
    void OnClickFirstGift(GameObject go)
    {
        UISprite s = go.GetComponent<UISprite>();
        if (s.spriteName == "shoucong_n")
        {
            MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
            model.defaultModule = "FirstCharge";
            ModuleManager.Show("MoreActivity");
        }
        else
        {
            MoreActivityModel model = ModelManager.GetModel<MoreActivityModel>();
            model.defaultModule = "MonthCard";
            ModuleManager.Show("MoreActivity");
        }
    }

    /// <summary>
    /// The overlay is a child of the More panel and can only be clicked while the panel is active,
    /// so this toggle always closes it.
    /// </summary>
    void OnClickOverlay(GameObject go)
    {
        OnClickOther();
    }

    /// <summary>
    /// The button name is read from UIButton.current during the click and kept in a local, because
    /// the alert callback runs later. When TreasureMap is the current module the switch has to be
    /// confirmed: only answer 1 calls TreasureMapModel.DoClose and continues, and any other answer
    /// stays put.
    /// </summary>
    void OnClickNavigation()
    {
        string module = UIButton.current.name;
        GameObject current = ModuleManager.Current;
        if (current != null && current.name == "TreasureMap")
        {
            Alert.Show("是否放棄組隊並離開當前介面？", "提示", 3u, null, (uint detail) =>
            {
                if (detail == 1u)
                {
                    TreasureMapModel model = ModelManager.GetModel<TreasureMapModel>();
                    model.DoClose();
                    ShowModule(module);
                }
            });
            return;
        }
        ShowModule(module);
    }

    /// <summary>
    /// Modules without an entry in mConfig open at any level. Example: with open_point 20, level 15
    /// shows point_out and stops, while level 20 passes. Passing also closes the More panel and
    /// four popups before ModuleManager.Show.
    /// </summary>
    void ShowModule(string module)
    {
        if (mConfig.ContainsKey(module))
        {
            XmlOpenConditions conditions = mConfig[module] as XmlOpenConditions;
            if (conditions.open_point > GlobalModel.GetUser().level)
            {
                LabelAlert.Show(conditions.point_out);
                return;
            }
        }
        AudioManager.GetInstance().PlaySound("icon_button");
        mOtherNavigations.SetActive(false);
        HeroStrengthenPopup.Hide();
        HeroRelivePopup.Hide();
        TreasureStrengthenPopup.Hide();
        TreasureRefinePopup.Hide();
        ModuleManager.Show(module);
    }
    #endregion
}
