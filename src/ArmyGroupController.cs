/*
 * Drives the family (army group) screens: it routes button events from the navigation bar, the
 * family windows and the management popups into model requests, and shows the matching window when
 * the model answers through named observer notifications. Start registers every handler and
 * observer and sends the first request, the family list when the user has no family or the own
 * family otherwise; OnDestroy removes those observers again. Nearly every display path first calls
 * CloseAllFamilyWin, so only one family window (or one loaded activity module) is open at a time.
 * The user's family id and place are cached so that user updates cause work only when membership
 * or rank changes.
 */
using UnityEngine;
using System.Collections;

public class ArmyGroupController : MonoBehaviour
{
    public ArmyGroupListWin armyGroupListWin;
    public ArmyGroupMainWin armyGroupMainWin;
    public ArmyNavigations armyNavigations;
    public ArmyHallWin armyHallWin;
    public ArmyShopWin armyShopWin;
    public ArmyYasukuniWin armyYasukuniWin;
    public ArmyMemberWin armyMemberWin;
    public ArmyDynamicWin armyDynamicWin;
    public ArmyCopyWin armyCopyWin;
    public ArmyActivityWin armyActivityWin;
    public ArmyWarehouse armyWarehouse;
    public ArmyPatternDesignWin armyPatternDesignWin;

    /// <summary>
    /// Shared family model; requests go out through it and its notifications come back to the On*
    /// handlers registered in Start.
    /// </summary>
    private ArmyGroupModel mModel;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Activity module instantiated by armyNavigations.OnShow with a module name; kept so
    /// CloseAllFamilyWin can destroy it.
    /// </summary>
    private GameObject mActModule;

    /// <summary>
    /// Member picked for a transfer or kick, held while the confirmation alert is open and read by
    /// OnZhuangRang or OnTichu.
    /// </summary>
    private int mSelectUserId = 0;
    /// <summary>
    /// Family id and place as last seen; OnUpdateUser compares the user's current values against
    /// these to detect a change.
    /// </summary>
    private int mOldFamilyId = 0;
    private int mOldFamilyPlace = 0;

    /// <summary>
    /// Teach info taken from the building click event; it is attached to the hall, shop or dungeon
    /// data when the model's reply arrives, so the click must come before that reply.
    /// </summary>
    protected FamilyTeachInfoValue mSelectTeachInfo;

    #region 管理功能

    /// <summary>
    /// Display labels paired by index with mStrType; both arrays must keep the same order and
    /// length because menus index them with the same number.
    /// </summary>
    protected string[] mManageNames = { "家族宣言", "成員稽核", "解散家族", "切磋", "加好友", "任命副族長", "撤銷副族長", "轉讓族長", "踢出家族", "私聊", "退出家族", "家族倉庫", };
    /// <summary>
    /// Each entry is a case string in OnEventHandler, so a menu button built from index i is
    /// handled by the case named mStrType[i].
    /// </summary>
    protected string[] mStrType = { "XuanYan", "ShenHe", "JieSan", "QieCuo", "JiaHaoYou", "RenMing", "CheXiao", "ZhuangRang", "TiChu", "SiLiao", "TuiChu", "Cangku", };

    #endregion 管理功能

    /// <summary>
    /// Wires event and close handlers, subscribes to model notifications, and then sends the first
    /// request whose reply opens the first window.
    /// </summary>
    private void Start()
    {
        armyNavigations.eventHandler = OnEventHandler;          //控制模块代理

        armyGroupMainWin.eventHandler = OnEventHandler;         //家族主界面事件代理
        armyShopWin.eventHandler = OnEventHandler;              //家族商店事件代理
        armyYasukuniWin.eventHandler = OnEventHandler;          //家族招魂事件代理
        armyMemberWin.eventHandler = OnEventHandler;            //家族成员事件代理
        armyActivityWin.eventHandler = OnEventHandler;          //家族活动事件代理
        armyWarehouse.eventHandler = OnEventHandler;            //仓库事件代理


        mModel = ModelManager.GetModel<ArmyGroupModel>();       //设置数据模型
        mModel.AddObserver("Get_family_list_succ", OnFamilyList);
        mModel.AddObserver("Open_family_main", OnOpenFamilyMain);
        mModel.AddObserver("Open_family_hall", OnOpenFamilyHall);
        mModel.AddObserver("Open_store_fine_succ", OnOpenStoreFine);
        mModel.AddObserver("Open_store_common_succ", OnOpenStoreCommon);
        mModel.AddObserver("Change_leader_succ", OnChangeLeader);
        mModel.AddObserver("Open_dynamic_succ", OnDynamic);
        mModel.AddObserver("Get_fuben_succ", OnOpenFuben);
        mModel.AddObserver("Temple_succ", OnTempleSucc);
        mModel.AddObserver("Update_flag", OnUpdateFlag);
        mModel.AddObserver("Get_dragon_list", OnGetDragonList);
        mModel.AddObserver("Get_store_house", OnGetStoreHouse);
        mModel.AddObserver("Init_Army_Pattern_success", OnInitArmyPatternSuccess);


        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateUserAfter", OnUpdateUser);

        // Closing any of these windows returns to the main family window and reloads the own
        // family through WinUniversalCloseHandler.
        armyGroupListWin.CloseHandler = WinUniversalCloseHandler;
        armyHallWin.CloseHandler = WinUniversalCloseHandler;
        armyShopWin.CloseHandler = WinUniversalCloseHandler;
        armyYasukuniWin.CloseHandler = WinUniversalCloseHandler;
        armyMemberWin.CloseHandler = WinUniversalCloseHandler;
        armyDynamicWin.CloseHandler = WinUniversalCloseHandler;
        armyCopyWin.CloseHandler = WinUniversalCloseHandler;
        armyActivityWin.CloseHandler = WinUniversalCloseHandler;

        // A family id of 0 means no family, so the list starts at page 1; otherwise the own family
        // is opened.
        mModel.CreateFamilyList();
        if (GlobalModel.GetUser().family_id == 0)
        {
            mModel.page = 1;
            mModel.OnGetFamilyList(mModel.page);
        }
        else
        {
            // Only place 1 (the leader, per the comments below) also requests the apply list.
            if (GlobalModel.GetUser().family_place == 1)
                mModel.OnGetApplyList();
            mModel.OnOpenSelfFamily();
        }

        // Seeded here so the first user update that leaves id and place unchanged is ignored by
        // OnUpdateUser.
        mOldFamilyId = GlobalModel.GetUser().family_id;
        mOldFamilyPlace = GlobalModel.GetUser().family_place;

        // A set buildFamily flag raises the "Pattern" navigation flag with state 1; the "Pattern"
        // event clears it with state 0.
        if (mModel.buildFamily)
        {
            ArmyNavigationUpdateFlagValue tempFlag = new ArmyNavigationUpdateFlagValue();
            tempFlag.type = "Pattern";
            tempFlag.state = 1;
            mModel.UpdateFlag(tempFlag);    
        }

    }   

    private void Update()
    {

    }
    //族长列表 
    private void OnFamilyList(object data)
    {
        FamilyValue value = data as FamilyValue;

        CloseAllFamilyWin();
        armyNavigations.OnShow(armyGroupListWin);                                        //加载列表界面
        armyGroupListWin.Data = value;
    }
    //族长主界面.
    private void OnOpenFamilyMain(object data)
    {
        CloseAllFamilyWin();
        armyNavigations.OnShow(armyGroupMainWin);
        armyGroupMainWin.Data = mModel.MyFamilyData;

        // OpenStart runs 0.1 seconds later, after the main window has received its data.
        UpdateManager.GetInstance().DelayCall(OpenStart, 0.1f);
    }
    //Open window from other area.
    private void OpenStart()
    {
        // ShowType 1 to 5 opens building 200001 to 200005 in the main window, 6 loads the
        // "GroupWar" module as the activity module, and 0 or any other value opens nothing.
        switch (ArmyGroupModel.ShowType)
        {
            case 0:
                //Nothing happen.
                break;
            case 1:
                armyGroupMainWin.OpenBuildID(200001);
                break;
            case 2:
                armyGroupMainWin.OpenBuildID(200002);
                break;
            case 3:
                armyGroupMainWin.OpenBuildID(200003);
                break;
            case 4:
                armyGroupMainWin.OpenBuildID(200004);
                break;
            case 5:
                armyGroupMainWin.OpenBuildID(200005);
                break;
            case 6:
                mActModule = armyNavigations.OnShow("GroupWar", transform);
                break;
        }
        // Reset so the request is served only once; later opens of the main window do nothing
        // extra.
        ArmyGroupModel.ShowType = 0;
    }
    //族长大堂界面 
    private void OnOpenFamilyHall(object data)
    {
        FamilyHallValue tempValue = data as FamilyHallValue;
        // Stores the hall status in ext_icon slot 22 and refreshes the 200001 button before the
        // hall is shown.
        GlobalModel.GetUser().ext_icon[22] = tempValue.status;
        armyGroupMainWin.UpDataBtn("200001");
        CloseAllFamilyWin();
        armyNavigations.OnShow(armyHallWin);
        (data as FamilyHallValue).teachInfo = mSelectTeachInfo;
        armyHallWin.Data = data;
    }

    /// <summary>
    /// Used for every window's close and for "Return" outside the main window: hides all windows,
    /// shows the main one and asks the model to reload it.
    /// </summary>
    private void WinUniversalCloseHandler(object data)
    {
        CloseAllFamilyWin();
        armyNavigations.OnShow(armyGroupMainWin);
        mModel.OnOpenSelfFamily();
    }

    private void OnOpenStoreFine(object data)
    {
        (data as FamilyShopValue).teachInfo = mSelectTeachInfo;
        armyShopWin.Data = data;                                            //加载商店
    }

    private void OnOpenStoreCommon(object data)
    {
        (data as FamilyShopValue).teachInfo = mSelectTeachInfo;
        armyShopWin.Data = data;                                            //加载商店
    }

    //改变族长成功
    private void OnChangeLeader(object data)
    {
        CloseAllFamilyWin();
        // The argument 1 picks the member view; "ShenHe" opens the same window with 2.
        armyNavigations.OnShow(armyMemberWin, 1);        //加载家族成员
    }

    /// <summary>
    /// Removes the observers added in Start; mModel is nulled afterwards so a second call does
    /// nothing for the family model.
    /// </summary>
    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_family_list_succ", OnFamilyList);
            mModel.RemoveObserver("Open_family_main", OnOpenFamilyMain);
            mModel.RemoveObserver("Open_family_hall", OnOpenFamilyHall);
            mModel.RemoveObserver("Open_store_fine_succ", OnOpenStoreFine);
            mModel.RemoveObserver("Open_store_common_succ", OnOpenStoreCommon);
            mModel.RemoveObserver("Change_leader_succ", OnChangeLeader);
            mModel.RemoveObserver("Open_dynamic_succ", OnDynamic);
            mModel.RemoveObserver("Get_fuben_succ", OnOpenFuben);
            mModel.RemoveObserver("Update_flag", OnUpdateFlag);
            mModel.RemoveObserver("Temple_succ", OnTempleSucc);
            mModel.RemoveObserver("Get_dragon_list", OnGetDragonList);
            mModel.RemoveObserver("Get_store_house", OnGetStoreHouse);
            mModel.RemoveObserver("Init_Army_Pattern_success", OnInitArmyPatternSuccess);

            mModel = null;
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("UpdateUserAfter", OnUpdateUser);
        }
    }

    /// <summary>
    /// Single dispatcher for events from the navigation bar, the windows and the popups; it is also
    /// passed on as the popup callback, so menu buttons come back here by their ctype string.
    /// </summary>
    private void OnEventHandler(string type, object data)
    {
        switch (type)
        {
            case "Manage":
                // Place 1 gets menu indices 0 to 2, place 2 gets 0 and 1, and any other place is
                // refused with an alert before any menu is built.
                int[] manageTypeList = { 0, 1, 2 };
                if (GlobalModel.GetUser().family_place == 1)
                {
                    manageTypeList = new int[] { 0, 1, 2 };
                }
                else if (GlobalModel.GetUser().family_place == 2)
                {
                    manageTypeList = new int[] { 0, 1 };
                }
                else
                {
                    LabelAlert.Show("只有族長或副族長可以使用管理功能");
                    return;
                }


                // Each index becomes a button whose ctype and label come from the same slot of
                // mStrType and mManageNames.
                ArrayList managementList = new ArrayList();

                for (int i = 0; i < manageTypeList.Length; i++)
                {
                    ManageButtonValue tempValue1 = new ManageButtonValue();

                    tempValue1.ctype = mStrType[manageTypeList[i]];
                    tempValue1.name = mManageNames[manageTypeList[i]];

                    managementList.Add(tempValue1);
                }

                ManagementPopup.Show(managementList, OnEventHandler);

                break;
            case "Member":
                CloseAllFamilyWin();
                armyNavigations.OnShow(armyMemberWin, 1);
                break;
            case "Pattern":
                CloseAllFamilyWin();
                armyNavigations.OnShow(armyPatternDesignWin);
                // Requests the pattern data, whose success notification fills the design window;
                // buildFamily is then cleared and the navigation flag reset to 0.
                mModel.DoGetArmyPatternInit();
                mModel.buildFamily = false;
                ArmyNavigationUpdateFlagValue tempValue2 = new ArmyNavigationUpdateFlagValue();
                tempValue2.type = "Pattern";
                tempValue2.state = 0;
                mModel.UpdateFlag(tempValue2);
                break;
            case "Chat":
                ChatModel chatmodel = ModelManager.GetModel<ChatModel>();
                chatmodel.DefaultChannel = 2;
                ModuleManager.Show("Chat", ModuleManager.Parent);
                break;
            case "Dynamic":
                mModel.OnLookHistory();
                break;
            case "Return":
                // At the main window "Return" leaves to the "Main" module; from any other family
                // window it goes back to the main family window.
                if (armyGroupMainWin.gameObject.activeSelf)
                {
                    ModuleManager.Show("Main");
                }
                else
                {
                    WinUniversalCloseHandler(null);
                }
                break;
            case "200001":
                // Events 200001, 200003, 200004 and 200005 save the teach info first, because the
                // reply handlers attach it later.
                mSelectTeachInfo = data as FamilyTeachInfoValue;
                mModel.OnOpenFamilyHall();
                break;
            case "200002":
                CloseAllFamilyWin();
                armyNavigations.OnShow(armyYasukuniWin);
                armyYasukuniWin.Data = data;
                break;
            case "200003":
                mSelectTeachInfo = data as FamilyTeachInfoValue;
                mModel.OnOpenFuBen();
                break;
            case "200004":
                mSelectTeachInfo = data as FamilyTeachInfoValue;
                CloseAllFamilyWin();
                armyNavigations.OnShow(armyShopWin);
                break;
            case "200005":
                mSelectTeachInfo = data as FamilyTeachInfoValue;
                mModel.OnGetDragonList();
                armyActivityWin.Data = data;
                break;
            case "XuanYan":
                // Type 2 makes onModFamilyDesc send the edited text as the family description, not
                // the inner one.
                ModifyManifestoPopup.Show(new ModifyMainifestoValue
                {
                    text = mModel.MyFamilyData.familyInfo.desc,
                    title = "家族宣言",
                    type = 2
                }, onModFamilyDesc);
                break;
            case "TuBiao":

                break;
            case "ShenHe":
                CloseAllFamilyWin();
                armyNavigations.OnShow(armyMemberWin, 2);
                break;
            case "JieSan":
                // Disbanding and leaving both end in OnGetOutFamily; the alert result decides
                // whether anything is sent.
                Alert.Show("是否要解散家族", string.Empty, 15u, null, OnGetOutFamily);
                break;
            case "TuiChu":
                Alert.Show("是否要退出家族\n退出家族後24小時內不能再加入其它家族", string.Empty, 15u, null, OnGetOutFamily);
                break;
            case "QieCuo":

                break;
            case "JiaHaoYou":
                FamilyMemberInfoValue temp = data as FamilyMemberInfoValue;
                ASObject asobj = new ASObject();
                // Sends a friend mail with a fixed greeting to the member who was picked in the
                // popup.
                asobj["suser_id"] = temp.user_id;
                asobj["content"] = "我對你一見如故，請加我好友吧！";

                FriendModel fMod = ModelManager.GetModel<FriendModel>();
                fMod.DoSendFriendMail(asobj);
                break;
            case "RenMing":
                temp = data as FamilyMemberInfoValue;
                asobj = new ASObject();
                // Type 1 appoints and type 0 revokes, both through OnChangeFamilyPlace for the
                // picked user.
                asobj["type"] = 1;
                asobj["user_id"] = temp.user_id;
                mModel.OnChangeFamilyPlace(asobj);
                break;
            case "CheXiao":
                temp = data as FamilyMemberInfoValue;
                asobj = new ASObject();
                asobj["type"] = 0;
                asobj["user_id"] = temp.user_id;
                mModel.OnChangeFamilyPlace(asobj);
                break;
            case "ZhuangRang":
                temp = data as FamilyMemberInfoValue;
                // Saved because the alert callback receives only the button code, not the member.
                mSelectUserId = temp.user_id;
                Alert.Show("你確定要把族長的職位轉讓給該成員嗎？", string.Empty, 15u, null, OnZhuangRang);
                break;
            case "TiChu":
                temp = data as FamilyMemberInfoValue;
                mSelectUserId = temp.user_id;
                Alert.Show("確定要把該成員踢出家族嗎？", string.Empty, 15u, null, OnTichu);
                break;
            case "SiLiao":
                temp = data as FamilyMemberInfoValue;
                chatmodel = ModelManager.GetModel<ChatModel>();
                chatmodel.DefaultChannel = 3;
                chatmodel.TargetName = temp.nickname;
                ModuleManager.Show("Chat", ModuleManager.Parent);
                break;
            case "Cangku":
                mModel.OnGetStoreHouse();
                break;
            case "Open_store_fine":
                mModel.OnFamilyStoreFine();
                break;
            case "Open_store_common":
                mModel.OnFamilyStoreCommon();
                break;
            case "Call_on_temple":
                // Data must be a boxed int here; any other type makes the cast throw.
                mModel.OnCallOnTemple((int)data);
                break;
            case "Update_inner_desc":
                onModFamilyDesc(data);
                break;
            case "Click_military_affairs":
                OpenMilitaryAffairs(data);
                break;
            case "Open_family_list":
                mModel.GetFamilyList();
                break;
            case "Click_activity_button":
                MoreActivityBtnValue tempValue = data as MoreActivityBtnValue;

                CloseAllFamilyWin();
                // Loads the module named by the button under this transform and keeps it in
                // mActModule for later destruction.
                mActModule = armyNavigations.OnShow(tempValue.moduleName, transform);
                break;
            default:
                break;
        }
    }
    //修改家族宣言.
    private void onModFamilyDesc(object data)
    {
        // Type 1 updates the inner description, type 2 the family description, and other types are
        // ignored.
        ModifyMainifestoValue tempValue = data as ModifyMainifestoValue;
        switch (tempValue.type)
        {
            case 1:
                mModel.OnUpdateInnerDesc(tempValue.text);
                break;
            case 2:
                mModel.OnUpdateFamilyDesc(tempValue.text);
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Hides every family window and destroys any loaded activity module; the show paths call it
    /// first so screens don't overlap.
    /// </summary>
    protected void CloseAllFamilyWin()
    {
        armyGroupListWin.gameObject.SetActive(false);
        if (armyGroupListWin.creatFamilyWin.gameObject.activeSelf)
        {
            armyGroupListWin.creatFamilyWin.gameObject.SetActive(false);
        }
        armyGroupMainWin.gameObject.SetActive(false);
        // A nonzero HallFlag spares the hall window once and is then reset, so the next call hides
        // it as usual.
        if (mModel.HallFlag == 0)
        {
            armyHallWin.gameObject.SetActive(false);
        }
        else
        {
            mModel.HallFlag = 0;
        }
        armyShopWin.gameObject.SetActive(false);
        // Stops the shop's and the dungeon window's timers so they don't keep running while
        // hidden.
        armyShopWin.CloseTimer();
        armyYasukuniWin.gameObject.SetActive(false);
        armyMemberWin.gameObject.SetActive(false);
        armyDynamicWin.gameObject.SetActive(false);
        armyCopyWin.gameObject.SetActive(false);
        armyActivityWin.gameObject.SetActive(false);
        armyWarehouse.gameObject.SetActive(false);
        armyPatternDesignWin.resetToggle();
        armyPatternDesignWin.gameObject.SetActive(false);
        armyCopyWin.CloseTimer();
        if (mActModule != null)
        {
            Destroy(mActModule);
            mActModule = null;
        }
    }

    private void OnGetOutFamily(uint type)
    {
        if (type == 1)
        {
            // Marks the exit as the user's own choice, so OnUpdateUser won't show the "kicked"
            // alert when the family id becomes 0.
            mModel.isKick = 2;
            mModel.OnGetOutFamily();
        }
    }

    private void OnTichu(uint type)
    {
        if (type == 1)
        {
            // Only a result of 1 from the alert sends the kick, using the member stored when the
            // alert opened.
            mModel.OnForceOutFamily(mSelectUserId);
        }
    }

    private void OnZhuangRang(uint type)
    {
        if (type == 1)
        {
            mModel.OnChangeLeader(mSelectUserId);
        }
    }

    /// <summary>
    /// Builds the per-member action menu from mStrType indices according to whether the picked
    /// member is the user and what rank each side has.
    /// </summary>
    private void OpenMilitaryAffairs(object data)
    {
        FamilyMemberInfoValue temp = data as FamilyMemberInfoValue;
        ArrayList mibList = new ArrayList();
        // For the user's own entry, the leader gets index 2 only and everyone else index 10 only.
        if (temp.user_id == GlobalModel.GetUser().id)     //如果是自己
        {
            int[] ids;
            if (GlobalModel.GetUser().family_place == 1)      //如果自己是族长
            {
                ids = new int[] { 2 };
            }
            else
            {
                ids = new int[] { 10 };
            }

            for (int i = 0; i < ids.Length; i++)
            {
                ManageButtonValue tempValue = new ManageButtonValue();

                tempValue.ctype = mStrType[ids[i]];
                tempValue.name = mManageNames[ids[i]];

                mibList.Add(tempValue);
            }

            MilitaryAffairsPopup.Show(mibList, temp, OnEventHandler);
        }
        else if (temp.user_id != GlobalModel.GetUser().id)     //如果不是自己
        {
            int[] ids;
            if (GlobalModel.GetUser().family_place == 1)      //如果自己是族长
            {
                // A leader looking at a deputy (place 2) gets index 6 instead of 5, so only one of
                // appoint or revoke is offered; non-leaders get only indices 4 and 9.
                if (temp.family_place == 2)         //对方是副族长
                {
                    ids = new int[] { 4, 6, 7, 8, 9 };
                }
                else                              //对方不是副族长
                {
                    ids = new int[] { 4, 5, 7, 8, 9 };
                }
            }
            else
            {
                ids = new int[] { 4, 9 };
            }

            for (int i = 0; i < ids.Length; i++)
            {
                ManageButtonValue tempValue = new ManageButtonValue();

                tempValue.ctype = mStrType[ids[i]];
                tempValue.name = mManageNames[ids[i]];

                mibList.Add(tempValue);
            }

            MilitaryAffairsPopup.Show(mibList, temp, OnEventHandler);
        }
    }

    private void OnDynamic(object data)
    {
        CloseAllFamilyWin();
        armyDynamicWin.Data = data;
        armyNavigations.OnShow(armyDynamicWin);
    }

    private void OnOpenFuben(object data)
    {
        CloseAllFamilyWin();
        (data as FamilyFuBenValue).teachInfo = mSelectTeachInfo;
        armyCopyWin.Data = data;
        armyNavigations.OnShow(armyCopyWin);
    }

    //战神殿祭拜成功事件
    private void OnTempleSucc(object data)
    {
        armyGroupMainWin.UpDataBtn("200002");
        armyYasukuniWin.OverTemple();
        // When ext_icon slot 17 is 0 or less, the city's "ArmyGroup" flag is cleared; the local
        // mModel here is the CityModel and not the family model field.
        if (GlobalModel.GetUser().ext_icon[17] <= 0)
        {
            CityModel mModel = ModelManager.GetModel<CityModel>();
            mModel.UpdateFlag("ArmyGroup", false);
        }
    }

    private void OnUpdateUser(object data)
    {
        // Returns early unless family id or place differs from the cached pair; the cache is then
        // updated before branching.
        if ((mOldFamilyId == mGlobalModel.User.family_id) && (mOldFamilyPlace == mGlobalModel.User.family_place))     //如果与上一次的字段相符，就不作操作
            return;

        mOldFamilyId = GlobalModel.GetUser().family_id;
        mOldFamilyPlace = GlobalModel.GetUser().family_place;

        // Place 0 with a nonzero id reloads the own family.
        if ((mGlobalModel.User.family_place == 0) && (mGlobalModel.User.family_id != 0))      //完全不认识时
        {
            mOldFamilyId = mGlobalModel.User.family_id;
            mModel.OnOpenSelfFamily();
        }
        else if (mGlobalModel.User.family_id == 0)       //当被踢出家族时
        {
            mOldFamilyId = mGlobalModel.User.family_id;
            // isKick 0 means the exit was not started here, so the user is told of the kick;
            // otherwise the marker is reset to 0.
            if (mModel.isKick == 0)
            {
                LabelAlert.Show("你被踢出了家族");
            }
            else
            {
                mModel.isKick = 0;
            }

            // Rebuilds the family list and requests the model's current page.
            mModel.CreateFamilyList();
            mModel.OnGetFamilyList(mModel.page);
        }
        else if ((mGlobalModel.User.family_place > 0) && (mGlobalModel.User.family_id != 0))       //已经认识时
        {
            // With a family and a rank, every window that is open gets shown again through the
            // navigation bar, and the main window also reloads its data.
            if (armyGroupMainWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyGroupMainWin);
                mModel.OnOpenSelfFamily();
            }
            if (armyHallWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyHallWin);
            }
            if (armyHallWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyHallWin);
            }
            if (armyShopWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyShopWin);
            }
            if (armyYasukuniWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyYasukuniWin);
            }
            if (armyMemberWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyMemberWin, 1);
            }
            if (armyDynamicWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyDynamicWin);
            }
            if (armyCopyWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyCopyWin);
            }
            if (armyActivityWin.gameObject.activeSelf)
            {
                armyNavigations.OnShow(armyActivityWin);
            }
        }
    }

    private void OnUpdateFlag(object data)
    {
        // A direct cast, so any other data type throws; the state drives both the navigation flag
        // and the member window's tab flag.
        ArmyNavigationUpdateFlagValue tempValue = (ArmyNavigationUpdateFlagValue)data;

        armyNavigations.OnUpdateFlag(tempValue);
        armyMemberWin.ShowTabFlag(tempValue.state);
    }

    private void OnGetDragonList(object data)
    {
        CloseAllFamilyWin();

        // A pending activity type loads that module instead of the activity window and is then
        // cleared so it is used once.
        if (ArmyGroupModel.activity_type != string.Empty && ArmyGroupModel.activity_type != null)
        {
            mActModule = armyNavigations.OnShow(ArmyGroupModel.activity_type, transform);
            ArmyGroupModel.activity_type = string.Empty;
        }
        else
        {
            armyNavigations.OnShow(armyActivityWin);
        }
    }


    private void OnGetStoreHouse(object data)
    {
        CloseAllFamilyWin();

        armyWarehouse.Data = data;
        armyNavigations.OnShow(armyWarehouse);
    }

    private void OnInitArmyPatternSuccess(object data)
    {
        // Fills the design window only when the model and its pattern collection both exist.
        if (mModel != null && mModel.armyPatternPartTypeListCollection1 != null)
        {
            armyPatternDesignWin.Data = mModel.armyPatternPartTypeListCollection1;
        }

    }

}
