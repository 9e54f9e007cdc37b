/*
 * Two pop-up panels for the army group screen. AllocationLogWin shows a list of AllocationLogValue
 * entries and hides itself on close. ArmyActivityWin builds its activity buttons locally from user
 * and family flags and shows the family level and construction progress from a
 * FamilyTeachInfoValue. It also lists dragon entries from the static ArmyGroupModel.dragonList. It
 * listens for the model's Get_dragon_list notification so a refresh redraws that list, and it
 * removes the observer in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 奪寶記錄窗口
/// </summary>
public class AllocationLogWin : UIItemRenderer
{
    private UIButton mCloseBtn;
    private UIListContent mList;

    protected override void Start()
    {
        // Widgets are resolved under the child named From.
        Transform form = UnityHelper.Get<Transform>(transform, "From");
        mCloseBtn = UnityHelper.GetButton(form, "CloseBtn");
        mList = UnityHelper.Get<UIListContent>(form, "Canvas/ScrollView/ListContent");
        mList.ItemRenderer = AssetManager.LoadAtModule("AllocationLogItemRenderer", "ArmyGroup");

        base.Start();

        EventDelegate.Add(mCloseBtn.onClick, OnClose);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // Wraps the passed list; data of any other type becomes null through the as cast.
            mList.DataProvider = new ListCollection(mData as List<AllocationLogValue>);
        }
    }

    private void OnClose()
    {
        gameObject.SetActive(false);
    }
}


/// <summary>
/// 軍團活動窗口
/// </summary>
public class ArmyActivityWin : UIItemRenderer
{
    private UIListLayoutTiled mTopList;
    private UIListLayoutTiled mBomList;
    private UILabel mLvLabel;
    private UILabel mInfoLabel;
    private UIButton mRefreshBtn;
    private ArmyGroupModel mModel;
    private EventHandler mCloseHandler;
    private List<MoreActivityBtnValue> mActivitylist;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ArmyGroupModel>();
        // Registered in Start and removed in OnDestroy, so the model stops calling this panel once
        // it is destroyed.
        mModel.AddObserver("Get_dragon_list", OnGetDragonList);

        mTopList = UnityHelper.Get<UIListLayoutTiled>(transform, "Form/TopCanvas/ScrollView/ListContent");
        mTopList.ItemRenderer = AssetManager.LoadAtModule("ArmyActivityBtnItemRenderer", "ArmyGroup");
        mTopList.EventHandler = OnEventHandler;

        mBomList = UnityHelper.Get<UIListLayoutTiled>(transform, "Form/BomCanvas/ScrollView/ListContent");
        mBomList.ItemRenderer = AssetManager.LoadAtModule("PearlNumItemRenderer", "ArmyGroup");

        mLvLabel = UnityHelper.GetLabel(transform, "Form/LvLabel");
        mInfoLabel = UnityHelper.GetLabel(transform, "Form/InfoLabel");
        mRefreshBtn = UnityHelper.GetButton(transform, "Form/BomCanvas/Refresh/RefreshBtn");

        base.Start();

        EventDelegate.Add(mRefreshBtn.onClick, OnRefresh);
    }

    void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Get_dragon_list", OnGetDragonList);
            mModel = null;
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            // The activity list is rebuilt on every commit, so its red-dot flags follow the
            // current user and family data.
            InitActivity();//初始化軍團活動列表
            mTopList.DataProvider = new ListCollection(mActivitylist);

            FamilyTeachInfoValue familyTeachInfoValue = mData as FamilyTeachInfoValue;

            ArmyGroupModel armyGroupModel = ModelManager.GetModel<ArmyGroupModel>();
            mLvLabel.text = "[ffc900]Lv." + familyTeachInfoValue.lv;
            // Remaining construction to the next level. With max 500 and cur 320 it shows 180;
            // when the two are equal it shows MAX.
            string upgradeVal = (familyTeachInfoValue.max - familyTeachInfoValue.cur) != 0 ?
                (familyTeachInfoValue.max - familyTeachInfoValue.cur).ToString() : "MAX";
            mInfoLabel.text = "[ffc900]總建設度：[-]" + armyGroupModel.MyFamilyData.familyInfo.allscore
                + "\n[ffc900]升級所需：[-]" + upgradeVal;

            mBomList.DataProvider = new ListCollection(ArmyGroupModel.dragonList);
        }
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        // The close handler, when set, receives the panel's data before the panel hides.
        if (mCloseHandler != null) mCloseHandler(mData);
        gameObject.SetActive(false);
    }

    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }

    private void InitActivity() //增加活動列表
    {
        mActivitylist = new List<MoreActivityBtnValue>();
        MoreActivityBtnValue moreActivityBtnValue = new MoreActivityBtnValue();
        moreActivityBtnValue.activityName = "龍珠搶奪";
        moreActivityBtnValue.moduleName = "GrabPearl";
        moreActivityBtnValue.activityIcon = "GrabPearl";
        moreActivityBtnValue.id = 1;
        // status 1 marks the red dot. For the pearl grab entry, that happens when ext_icon[17] is
        // positive or dball is 1.
        if (GlobalModel.GetUser().ext_icon[17] > 0 || mModel.MyFamilyData.dball == 1) //活動紅點
        {
            moreActivityBtnValue.status = 1;
        }
        mActivitylist.Add(moreActivityBtnValue);
        moreActivityBtnValue = new MoreActivityBtnValue();
        moreActivityBtnValue.activityName = "召喚龍神";
        moreActivityBtnValue.moduleName = "NewDragonBossBattle";
        moreActivityBtnValue.activityIcon = "DragonBossBattle_Icon";
        moreActivityBtnValue.id = 2;
        if (mModel.MyFamilyData.dragon == 1) //活動紅點
        {
            moreActivityBtnValue.status = 1;
        }
        mActivitylist.Add(moreActivityBtnValue);
        // The family war entry is added only when fsiege is 1. It takes remainingTime from
        // opens[1] when opens has more than one element and opens[0] reads 0, e.g. opens {0, 3600}
        // gives 3600.
        if (GlobalModel.GetUser().fsiege == 1)
        {
            moreActivityBtnValue = new MoreActivityBtnValue();
            moreActivityBtnValue.activityName = "家族戰";
            moreActivityBtnValue.activityDisableIcon = "group_war_disable";
            moreActivityBtnValue.moduleName = "GroupWar";
            if (mModel.armyGroupActivityValue.opens.Length > 1 && int.Parse(mModel.armyGroupActivityValue.opens[0].ToString()) == 0)
            {
                moreActivityBtnValue.remainingTime = int.Parse(mModel.armyGroupActivityValue.opens[1].ToString());
            }
            if (GlobalModel.GetUser().ext_icon[23] > 0)
            {
                moreActivityBtnValue.status = 1;
            }
            moreActivityBtnValue.activityIcon = "group_war";
            moreActivityBtnValue.id = 3;
            mActivitylist.Add(moreActivityBtnValue);
        }
    }

    private void OnEventHandler(string type, object data)
    {
        switch (type)
        {
            case "Click_activity_button":
                MoreActivityBtnValue moreActivityBtnValue = data as MoreActivityBtnValue;
                // Grab Pearl is gated by its open level. If the user's level is below open_point,
                // the hint shows and the panel stays open; otherwise the click goes to the owner
                // and the panel hides, as for other modules.
                if (moreActivityBtnValue.moduleName == "GrabPearl")
                {
                    XmlOpenConditions info = XmlModel.Get<XmlOpenConditions>("GrabPearl");
                    if (info != null && info.open_point > GlobalModel.GetUser().level)
                    {
                        LabelAlert.Show(info.point_out, null);
                        return;
                    }
                    eventHandler(type, data);
                    gameObject.SetActive(false);
                }
                else
                {
                    eventHandler(type, data);
                    gameObject.SetActive(false);
                }
               
                break;
        }
    }

    private void OnRefresh()
    {
        // Requests a fresh dragon list; the redraw happens in OnGetDragonList when the model
        // notifies.
        mModel.OnGetDragonList();
    }

    private void OnGetDragonList(object data)
    {
        // Ignores the notification data and rereads the static dragonList.
        mBomList.DataProvider = new ListCollection(ArmyGroupModel.dragonList);
    }
}
