/*
 * Shows a scrolling list in one of two modes, chosen by the "bid" entry of mData: bid 7 lists
 * heroes that can be picked, and bid 15 lists the awake equipment bag. Start sizes the list panel
 * and border to the screen height and subscribes to the model's "UpdateAwakeEquip" notification,
 * which OnDestroy removes. CommitData fills the list through OnHero or OnAwakeEquip, then SetData.
 * List item events are passed on through onTrigger.
 */
using UnityEngine;
using System.Collections.Generic;

public class AwakeEquipBagCanvas : UIScriptBehaviour {

    GlobalModel mGlobalModel;

    UIPanel mPnlList;
    UIListContent mList;
    UIButton mBtnClose;
    UILabel mTittle;

    /// <summary>
    /// Start sets this panel y position, and CommitData reuses it to spring the list back to its
    /// top.
    /// </summary>
    float mPosY;

    protected override void Start() {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("UpdateAwakeEquip", OnUpdateAwakeEquip);

        mPnlList = UnityHelper.Get<UIPanel>(transform, "ListPanel");

        // The clip height is the screen height minus 275, and its centre sits half that height
        // below the panel origin, so the clip hangs down from the origin. With RealHeight 1000, w
        // is 725, y is -362.5 and mPosY is 349.5.
        Vector4 clip = mPnlList.baseClipRegion;
        clip.w = Config.RealHeight - 275f;
        clip.y = - clip.w / 2;
        mPnlList.baseClipRegion = clip;

        mPosY = - clip.y - 13;
        mPnlList.transform.localPosition = new Vector3(0, mPosY, 0);

        mList = mPnlList.GetComponentInChildren<UIListContent>();
        mList.eventHandler = OnListTrigger;
        mList.itemSize = 158;

        Transform bd = UnityHelper.Get<Transform>(transform, "Border");
        bd.localPosition = new Vector3(0, Config.RealHeight / 2 - 145f, 0);

        mBtnClose = UnityHelper.GetButton(bd, "BtnBack"); 
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);

        mTittle = UnityHelper.GetLabel(bd, "Tittle/Label");
        mTittle.text = string.Empty;
        mTittle.MakePixelPerfect();

        base.Start();
    }

    void OnDestroy() {
        if(mGlobalModel != null){
            mGlobalModel.RemoveObserver("UpdateAwakeEquip", OnUpdateAwakeEquip);
            mGlobalModel = null;
        }
    }

    /// <summary>
    /// Acts only in bag mode. A listed entry with the same etid as the pushed value is removed when
    /// num is 0, and otherwise gets the new count.
    /// </summary>
    void OnUpdateAwakeEquip(object data) {
        ASObject d = (ASObject)mData;
        int bid = (int)d["bid"];
        if (bid == 15)
        {
            AwakeBagValue value = (AwakeBagValue)data;
            ListCollection list = mList.DataProvider;
            // Nothing happens if the list has not been filled yet.
            if (list == null) return;
            for (int i = 0; i < list.Count; i++)
            {
                AwakeBagValue temp = (AwakeBagValue)list[i];
                if (temp.etid == value.etid)
                {
                    if (value.num == 0)
                    {
                        mList.DataProvider.Remove(temp);
                    }
                    else
                    {
                        temp.num = value.num;
                        mList.DataProvider.UpdateItem(temp);
                    }
                }
            }
        }
    }

    void OnClickClose() {
        gameObject.SetActive(false);
    }

    void OnListTrigger(string type, object data) {
        if (type == AwakeEventType.ON_CLICK_AWAKEN_HERO_TO_AWAKE) {
            onTrigger(AwakeEventType.ON_CLICK_AWAKEN_HERO_TO_AWAKE, data);
        }
        if (type == AwakeEventType.ON_CLICK_AWAKE_EQUIP_SELL)
        {
            onTrigger(AwakeEventType.ON_CLICK_AWAKE_EQUIP_SELL, data);
        }
    }

    protected override void CommitData() {
        if (mData != null) {
            // Scrolls the list back to its start before the new data is shown.
            SpringPanel.Begin(mPnlList.gameObject, new Vector3(0, mPosY, 0), 32f);
            ASObject d = (ASObject)mData;
            int bid = (int)d["bid"];
            if (bid == 7) {
                mTittle.text = "選擇夥伴";
                OnHero();
            }
            if (bid == 15)
            {
                mTittle.text = "覺醒背包";
                OnAwakeEquip();
            }
            mTittle.MakePixelPerfect();
        }
    }

    /// <summary>
    /// The renderer is set before the data provider, so the items are built with the current mode's
    /// renderer.
    /// </summary>
    void SetData(ListCollection dataProvider, GameObject renderer) {
        mList.ItemRenderer = renderer;
        mList.DataProvider = dataProvider;
        mList.InvalidAnimateNow(1);
    }

    //选觉醒英雄伙伴
    void OnHero() {
        ListCollection dataProvider = new ListCollection();
        List<HeroValue> sender = new List<HeroValue>();
        List<HeroValue> heroes = mGlobalModel.Heroes;
        ASObject d = (ASObject)mData;
        AwakeVO vo = (AwakeVO)d["data"];
        // htid stays 0 when no AwakeVO is passed, so no hero is left out by its id.
        int htid = 0;
        if (vo != null) htid = vo.heroinfo.htid;
        foreach (HeroValue value in heroes) 
        {
            // Keeps heroes with relive_level, qua and hero_level of at least 5, 5 and 70, but
            // skips the hero already held in the AwakeVO.
            if (value.relive_level >= 5 && value.qua >= 5 && value.hero_level >= 70)
            {
                if(value.htid != htid)
                {
                    sender.Add(value);
                }
            }
        }

        foreach (HeroValue value in sender)
        {
            dataProvider.Add(value);
        }
        dataProvider.Sort(HeroComparer.Instance);
        GameObject renderer = AssetManager.LoadAtModule("AwakeHeroItemRenderer", "Awake");
        SetData(dataProvider, renderer);
    }

    //觉醒背包
    void OnAwakeEquip()
    {
        ListCollection dataProvider = new ListCollection();
        // Items stay in model order and are not sorted, unlike the hero list.
        List<AwakeBagValue> sender = mGlobalModel.AwakeEquips;
        foreach (AwakeBagValue value in sender)
        {
            dataProvider.Add(value);
        }
        GameObject renderer = AssetManager.LoadAtModule("AwakeDirectRenderer", "Awake");
        SetData(dataProvider, renderer);
    }
}
