/********************************************************************
从多个类型物品中选择物品的界面（熔炼，重铸界面）
*********************************************************************/
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Full-screen picker that lists heroes, equipment, treasures or dresses in tabs and lets the user
/// tick items in "Smelt" mode (up to 5) or "Recast" mode (a single item). Show supplies the mode,
/// the starting tab and the shared selection list. Each tab builder filters the model's items,
/// marks rows already in mSelectItems and hands them to the list. Row toggles arrive through
/// OnListTrigger, and OK passes the items that match the open tab to Handler.
/// </summary>
public class DragonSelectController : Controller
{
    private static DragonSelectController mInstance = null;

    private UIToggle mTabHero;

    private UIToggle mTabEquip;

    private UIToggle mTabTreasure;

    private UIToggle mTabDress;

    private UIPanel mPnlList;

    private UIListContent mListContent;

    private ListCollection mListCollection;

    private UILabel mLblDesc;

    private UILabel mLblNum;

    private UIButton mBtnOK;

    private GlobalModel mGlobalModel;

    private UIButton mBtnClose;

    /// <summary>
    /// OnClickOK calls this once with the mode, the open tab code and a new list of the matching
    /// selected items.
    /// </summary>
    private DataTypeEventHandler Handler;
 
    /// <summary>
    /// Compared only against "Smelt" and "Recast"; any other value lists no items and shows a limit
    /// of 0.
    /// </summary>
    private string mType;

    /// <summary>
    /// Starting tab code from Show, applied by SetTab at the end of Start.
    /// </summary>
    private int mIndex;

    /// <summary>
    /// Code of the open tab: 7 heroes, 1 equipment, 3 treasures, 5 dresses. SetData sets it; it
    /// routes list events and filters the result in OnClickOK.
    /// </summary>
    private int mMajorType;

    /// <summary>
    /// Selected model objects from all tabs together. A list passed to Show is used directly, so
    /// ticks change the caller's ArrayList and Clear empties it on close.
    /// </summary>
    private ArrayList mSelectItems;

    /// <summary>
    /// Number of selected rows in the open tab only. It is reset and recounted whenever a tab is
    /// built, and the Change methods keep it in step.
    /// </summary>
    private int mNum;

    protected override void Start()
    {
        base.Start();

        mGlobalModel = ModelManager.GetModel<GlobalModel>();

        UITexture mBackground = UnityHelper.Get<UITexture>(transform, "Background");
        mBackground.transform.localPosition = Vector3.zero;

        Transform mBorder = UnityHelper.Get<Transform>(transform, "Border");
        // The border is pinned 145 units below the top edge of the screen height.
        mBorder.localPosition = new Vector3(0,Config.RealHeight/2f-145,0);
        mTabHero = UnityHelper.Get<UIToggle>(this.transform, "Border/Tab/TabHero");
        EventDelegate.Add(mTabHero.onChange, OnHero);
        mTabEquip = UnityHelper.Get<UIToggle>(transform, "Border/Tab/TabEquip");
        EventDelegate.Add(mTabEquip.onChange, OnEquip);
        mTabTreasure = UnityHelper.Get<UIToggle>(transform, "Border/Tab/TabTreasure");
        EventDelegate.Add(mTabTreasure.onChange, OnTreasure);
        mTabDress = UnityHelper.Get<UIToggle>(transform, "Border/Tab/TabDress");
        EventDelegate.Add(mTabDress.onChange, OnDress);
        mPnlList = UnityHelper.Get<UIPanel>(this.transform, "ListPanel");
        Vector4 baseClipRegion = mPnlList.baseClipRegion;
        
        // The list clip fills the screen height less 260. With its centre y at minus half that
        // height, the clip hangs below the panel origin, and the panel is raised by half the
        // height less 18. With a RealHeight of 1136: w = 876, y = -438 and panel y = 420.
        baseClipRegion.w = Config.RealHeight - 260;
        baseClipRegion.y = -baseClipRegion.w/2;
        mPnlList.baseClipRegion = baseClipRegion;
        mPnlList.transform.localPosition = new Vector3(0,-baseClipRegion.y-18,0);

        mListContent = mPnlList.GetComponentInChildren<UIListContent>();
        mListContent.eventHandler = OnListTrigger;
        mListContent.itemSize = 158; 

        Transform mBottom = UnityHelper.Get<Transform>(this.transform, "Bottom/Bottom");
        mBottom.localPosition = new Vector3(0,-Config.RealHeight/2f,0);

        mLblDesc = UnityHelper.GetLabel(mBottom, "LabelDesc");
        mLblNum = UnityHelper.GetLabel(mBottom, "LabelNum");
        mBtnOK = UnityHelper.GetButton(mBottom, "BtnOK");
        EventDelegate.Add(mBtnOK.onClick, OnClickOK);
        mBtnClose = UnityHelper.GetButton(mBottom, "BtnClose");
        EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        // The dress tab is offered only in Recast mode, though OnDress also has a Smelt filter.
        if (mType == "Recast")
        {
            mTabDress.gameObject.SetActive(true);
        }
        else
        {
            mTabDress.gameObject.SetActive(false);
        }
        // mType and mIndex are read here, so Show must have set them before Start runs.
        SetTab(mIndex);
    }

    /**
    * 关闭界面
    * */
    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        // Clear empties the selection list, which may be the caller's own list. OnClickOK has
        // already handed a separate list to Handler before it reaches here.
        Clear();
        // Dropping the static reference makes the next Show build a new popup.
        mInstance = null;
        PopupManager.RemovePopup(this.gameObject, true);
    }

    /**
    * 确定按钮被（挑选）,回调函数
    * */
    private void OnClickOK()
    {
        AudioManager.PlayButtonSound();
        // Only entries of the open tab's type are passed on, and selections kept from other tabs
        // are left out. With two heroes ticked, then the equipment tab opened and one item ticked,
        // OK passes just that one CopyEquipValue.
        ArrayList items = new ArrayList();
        for (int i = 0; i < mSelectItems.Count; i++)
        {
            if (mMajorType == 7)
            {
                if (mSelectItems[i] is HeroValue)
                {
                    items.Add(mSelectItems[i]);
                }
            }

            if (mMajorType == 1)
            {
                if (mSelectItems[i] is CopyEquipValue)
                {
                    items.Add(mSelectItems[i]);
                }
            }

            if (mMajorType == 3)
            {
                if (mSelectItems[i] is TreasureValue)
                {
                    items.Add(mSelectItems[i]);
                }
            }

            if (mMajorType == 5)
            {
                if (mSelectItems[i] is EquipDressValue)
                {
                    items.Add(mSelectItems[i]);
                }
            }
        }
        Handler(mType, mMajorType, items);
        OnClickClose();
    }

    /**
     *接受列表触发的事件
     * */
    private void OnListTrigger(String type, object data)
    {
        // Only "Change" events are acted on. The row is cast with as to the open tab's row type,
        // so mMajorType must match the renderer that SetData installed.
        if (type == "Change")
        {
            if (mMajorType == 7)
                ChangeHero(data as HeroCheckValue);
            else if (mMajorType == 1)
                ChangeEquip(data as EquipSaleValue);   
            else if (mMajorType == 3)
                ChangeTreasure(data as TreasureCheckValue);
            else if (mMajorType == 5)
                ChangeDress(data as EquipDressSaleValue);
        }
    }

    /**
     * 点击选项卡（时装）
     * */
    private void OnDress()
    {
        // Toggle onChange fires both when a tab switches on and when it switches off; only the tab
        // that becomes active rebuilds the list.
        if (mTabDress.value)
        {
            mNum = 0;
            ListCollection dataProvider = new ListCollection();
            List<EquipDressSaleValue> _items = new List<EquipDressSaleValue>();
            List<EquipDressValue> heroDresss = mGlobalModel.GetBackupDresses();
            foreach (var item in heroDresss)
            {
                // Smelt lists dresses whose XmlDress has decompose_able 1; Recast lists those with
                // can_recast 1 and level above 0. Only one branch can add, since mType holds one
                // value.
                if (mType == "Smelt" && XmlModel.Get<XmlDress>(item.item_id).decompose_able == 1)
                {
                    EquipDressSaleValue value = new EquipDressSaleValue();
                    value.dress = item;
                    value.selectFalg = false;
                    _items.Add(value);
                } 
                if (mType == "Recast" && XmlModel.Get<XmlDress>(item.item_id).can_recast == 1 && item.level > 0)
                {
                    EquipDressSaleValue value = new EquipDressSaleValue();
                    value.dress = item;
                    value.selectFalg = false;
                    _items.Add(value);
                }
            }

            // Rows whose etid matches a dress already in mSelectItems are marked selected and take
            // that stored object, so later IndexOf and Remove in ChangeDress work on the same
            // entry. Each match adds one to mNum.
            for (int i = 0; i < _items.Count; i++)
            {
                EquipDressSaleValue value = _items[i];
                for (int j = 0; j < mSelectItems.Count; j++)
                { 
                    if (mSelectItems[j] is EquipDressValue)
                    {
                        EquipDressValue it = (EquipDressValue)mSelectItems[j];
                        if (it.etid == value.dress.etid)
                        {
                            value.selectFalg = true;
                            value.dress = it;
                            _items[i] = value;
                            mNum++;
                        }
                    }
                }
            }

            foreach (EquipDressSaleValue item in _items)
            {
                dataProvider.Add(item);
            }
            // SetData records tab code 5 so that list events go to ChangeDress.
            GameObject go = AssetManager.LoadAtModule("DragonDressItemRenderer", "Dragon");
            SetData(dataProvider, go, 5);
            mLblDesc.text = "已選擇時裝";
            SetLblNum();
        }
    }

    /**
     * 选择装备（时装）
     * */
    private void ChangeDress(EquipDressSaleValue value)
    {
        // selectFalg already holds the row's new state from the renderer: true means a tick, false
        // an untick.
        if (value.selectFalg)
        {
            if (mSelectItems.IndexOf(value.dress) == -1)
            {
                // In Smelt a sixth tick is refused. In Recast the count never passes 1, because
                // the selection is cleared before each add.
                if (mNum < 5)
                {
                    if (mType == "Smelt")
                    {
                        mSelectItems.Add(value.dress);
                        mNum++;
                    }
                    if (mType == "Recast")
                    {
                        // Recast keeps a single item. The selection is cleared, every row except
                        // the clicked one is unticked, and each row is pushed back with UpdateItem
                        // so the view matches. With A ticked, ticking B leaves mSelectItems = [B].
                        mSelectItems.Clear();
                        mNum = 0;

                        for (int i = 0; i < mListContent.DataProvider.Count; i++)
                        {
                            EquipDressSaleValue item = (EquipDressSaleValue)mListContent.DataProvider[i];
                            item.selectFalg = false;

                            if (value.dress.etid == item.dress.etid)
                            {
                                item.selectFalg = true;
                            }
                            mListContent.DataProvider.UpdateItem(item);
                        }

                        mSelectItems.Add(value.dress);
                        mNum++;
                    }
                }
                else
                {
                    // Over the limit, the tick is undone, an alert shows mNum as the maximum, and
                    // the reverted row is pushed back so its toggle switches off.
                    value.selectFalg = false;
                    SetPopup(mNum);
                    for (int i = 0; i < mListContent.DataProvider.Count; i++)
                    {
                        EquipDressSaleValue item = (EquipDressSaleValue)mListContent.DataProvider[i];
                        if (value.dress.etid == item.dress.etid)
                        { 
                            mListContent.DataProvider.UpdateItem(value);
                        }
                    }
                }
            }
        }
        else
        {
            // Unticking an entry that is not in the list does nothing, so mNum is never
            // decremented twice.
            if (mSelectItems.IndexOf(value.dress) != -1)
            {
                mSelectItems.Remove(value.dress);
                mNum--;
            }
        }
        SetLblNum();
    }


    /**
     *选项卡（夥伴）
     * */
    private void OnHero()
    {
        if(mTabHero.value)
        {
            mNum = 0;
            ListCollection dataProvider = new ListCollection();
            List<HeroCheckValue> _items = new List<HeroCheckValue>();
            List<HeroValue> heroes = mGlobalModel.Heroes;
            foreach (var item in heroes)
            {
                // Smelt lists heroes with relive_level 0, is_on equal to 8 and decompose_able 1 in
                // XmlHero. Recast lists heroes with is_on 8, hero_level of at least 2 and quality
                // of at least 4.
                if (mType == "Smelt")//分解
                {
                    XmlHero xmlHero = XmlModel.Get<XmlHero>(item.hero_id);
                    if (item.relive_level == 0 && item.is_on == 8 && xmlHero.decompose_able == 1)
                    {
                        HeroCheckValue value = new HeroCheckValue();
                        value.hero = item;
                        value.isSelected = false;
                        _items.Add(value);
                    }
                }
                if (mType == "Recast")
                {
                    XmlHero xmlHero = XmlModel.Get<XmlHero>(item.hero_id);
                    if ( item.is_on == 8 && item.hero_level >= 2 && xmlHero.quality >= 4) 
                    {
                        HeroCheckValue value = new HeroCheckValue();
                        value.hero = item;
                        value.isSelected = false;
                        _items.Add(value);
                    }
                }
            }

            // Rows matched by htid are marked selected and counted into mNum. Unlike the dress and
            // equipment tabs, each row keeps its own hero object.
            for (int i = 0; i < _items.Count; i++)
            {
                HeroCheckValue value = _items[i];
                for (int j = 0; j < mSelectItems.Count; j++)
                {
                    if (mSelectItems[j] is HeroValue)
                    {
                        HeroValue it = (HeroValue)mSelectItems[j];
                        if (it.htid == value.hero.htid)
                        {
                            value.isSelected = true;
                            _items[i] = value;
                            mNum++;
                        }
                    }
                }
            }

            _items.Sort(DragonHeroValueComparer.Instance);

            foreach (HeroCheckValue item in _items)
            {
                dataProvider.Add(item);
            }
            GameObject go = AssetManager.LoadAtModule("DragonHeroSellItemRenderer", "Dragon");
            SetData(dataProvider, go, 7);
            mLblDesc.text = "已選擇夥伴";
            SetLblNum();
        }
    }

    /**
     *选择夥伴
     * */
    private void ChangeHero(HeroCheckValue value)
    {

        // Same flow as ChangeDress, keyed on htid: Smelt adds up to 5, Recast replaces the single
        // selection, and an over-limit tick is reverted with an alert.
        if (value.isSelected)
        {
            if (mSelectItems.IndexOf(value.hero) == -1)
            {
                if (mNum < 5)
                {
                    if (mType == "Smelt")
                    {
                        mSelectItems.Add(value.hero);
                        mNum++;
                    }
                    if (mType == "Recast")
                    {
                        mSelectItems.Clear();
                        mNum = 0;

                        for (int i = 0; i < mListContent.DataProvider.Count; i++)
                        {
                            HeroCheckValue item = (HeroCheckValue)mListContent.DataProvider[i];
                            item.isSelected = false;

                            if (value.hero.htid == item.hero.htid)
                            {
                                item.isSelected = true;
                            }
                            mListContent.DataProvider.UpdateItem(item);
                        }

                        mSelectItems.Add(value.hero);
                        mNum++;
                    }
                }
                else
                {
                    value.isSelected = false;
                    SetPopup(mNum);
                    for (int i = 0; i < mListContent.DataProvider.Count; i++)
                    {
                        HeroCheckValue item = (HeroCheckValue)mListContent.DataProvider[i];
                        if (value.hero.htid == item.hero.htid)
                        {
                            mListContent.DataProvider.UpdateItem(value);
                        }
                    }


                }
            }
        }
        else
        {
            if (mSelectItems.IndexOf(value.hero) != -1)
            {
                mSelectItems.Remove(value.hero);
                mNum--;
            }
        }
        SetLblNum();
    }

    /**
     * 点击选项卡（装备）
     * */
    private void OnEquip()
    {
        if(mTabEquip.value)
        {
            mNum = 0;
            ListCollection dataProvider = new ListCollection();
            List<EquipSaleValue> _items = new List<EquipSaleValue>();

            List<EquipValue> heroEquips = mGlobalModel.GetBackupEquips();
            foreach (var item in heroEquips)
            {
                // Each row wraps a new CopyEquipValue filled by copy, so rows are new objects on
                // every build. Smelt needs decompose_able 1; Recast needs can_smelt 1 and level
                // above 1.
                if (mType == "Smelt" && XmlModel.Get<XmlItemArm>(item.item_id).decompose_able == 1)
                {
                    CopyEquipValue copy = new CopyEquipValue();
                    copy.copy(item);
                    EquipSaleValue value = new EquipSaleValue();
                    value.equip = copy;
                    value.selectFalg = false;
                    _items.Add(value);
                }
                if (mType == "Recast" && XmlModel.Get<XmlItemArm>(item.item_id).can_smelt == 1 && item.level > 1)
                {
                    CopyEquipValue copy = new CopyEquipValue();
                    copy.copy(item);
                    EquipSaleValue value = new EquipSaleValue();
                    value.equip = copy;
                    value.selectFalg = false;
                    _items.Add(value);
                }
            }

            // The row's new copy is replaced with the CopyEquipValue already in mSelectItems, so
            // ChangeEquip's IndexOf and Remove act on the stored entry and not on the copy built
            // just now.
            for (int i = 0; i < _items.Count; i++)
            {
                EquipSaleValue value = _items[i];
                for (int j = 0; j < mSelectItems.Count; j++)
                {
                    if (mSelectItems[j] is CopyEquipValue)
                    {
                        CopyEquipValue it = (CopyEquipValue)mSelectItems[j];
                        if (it.etid == value.equip.etid)
                        {
                            value.selectFalg = true;
                            value.equip = it;
                            _items[i] = value;
                            mNum++;
                        }
                    }
                }
            }

            _items.Sort(DragonEquipValueComparer.Instance);

            foreach (EquipSaleValue item in _items)
            {
                dataProvider.Add(item);
            }
            GameObject go = AssetManager.LoadAtModule("DragonEquipSellItemRenderer", "Dragon");
            SetData(dataProvider, go, 1);
            mLblDesc.text = "已選擇裝備";
            SetLblNum();
        }
    }

    /**
     * 选择装备
     * */
    private void ChangeEquip(EquipSaleValue value)
    {
        // Mirrors ChangeDress for equipment rows keyed by etid.
        if (value.selectFalg)
        {
            if (mSelectItems.IndexOf(value.equip) == -1)
            {
                if (mNum < 5)
                {
                    if (mType == "Smelt")
                    {
                        mSelectItems.Add(value.equip);
                        mNum++;
                    }
                    if (mType == "Recast")
                    {
                        mSelectItems.Clear();
                        mNum = 0;

                        for (int i = 0; i < mListContent.DataProvider.Count; i++)
                        {
                            EquipSaleValue item = (EquipSaleValue)mListContent.DataProvider[i];
                            item.selectFalg = false;

                            if (value.equip.etid == item.equip.etid)
                            {
                                item.selectFalg = true;
                            }
                            mListContent.DataProvider.UpdateItem(item);
                        }

                        mSelectItems.Add(value.equip);
                        mNum++;
                    }
                }
                else
                {
                    value.selectFalg = false;
                    SetPopup(mNum);
                    for (int i = 0; i < mListContent.DataProvider.Count; i++)
                    {
                        EquipSaleValue item = (EquipSaleValue)mListContent.DataProvider[i];
                        if (value.equip.etid == item.equip.etid)
                        {
                            mListContent.DataProvider.UpdateItem(value);
                        }
                    }
                }
            }
        }
        else
        {
            if (mSelectItems.IndexOf(value.equip) != -1)
            {
                mSelectItems.Remove(value.equip);
                mNum--;
            }
        }
        SetLblNum();
    }

    /**
     * 点击选项卡（宝物）
     * */
    private void OnTreasure()
    {
        if (mTabTreasure.value)
        {
            mNum = 0;
            ListCollection dataProvider = new ListCollection();
            List<TreasureCheckValue> _items = new List<TreasureCheckValue>(); 
            foreach (var item in mGlobalModel.Treasures)
            {
                // Smelt lists treasures with hpos 0, refine 0, quality of at least 5 and can_smelt
                // 1. Recast lists treasures with hpos 0, quality of at least 4 and can_reborn 1,
                // and only when refine or level is above 0; level 2 with refine 0 qualifies.
                if (mType == "Smelt" && item.hpos == 0 && item.refine == 0 && XmlModel.Get<XmlItemTreasure>(item.item_id).quality >= 5 && XmlModel.Get<XmlItemTreasure>(item.item_id).can_smelt == 1)
                {
                    TreasureCheckValue value = new TreasureCheckValue();
                    value.treasure = item;
                    value.isSelected = false;
                    _items.Add(value);
                }
                if (mType == "Recast" && item.hpos == 0 && XmlModel.Get<XmlItemTreasure>(item.item_id).quality >= 4 && XmlModel.Get<XmlItemTreasure>(item.item_id).can_reborn == 1)
                {
                    if (item.refine > 0||item.level>0)
                    {
                        TreasureCheckValue value = new TreasureCheckValue();
                        value.treasure = item;
                        value.isSelected = false;
                        _items.Add(value);
                    }
                }
            }

            // Treasure rows matched by etid are marked and counted but keep their own treasure
            // object.
            for (int i = 0; i < _items.Count; i++)
            {
                TreasureCheckValue value = _items[i];
                for (int j = 0; j < mSelectItems.Count; j++)
                {
                    if (mSelectItems[j] is TreasureValue)
                    {
                        TreasureValue it = (TreasureValue)mSelectItems[j];
                        if (it.etid == value.treasure.etid)
                        {
                            value.isSelected = true;
                            _items[i] = value;
                            mNum++;
                        }
                    }
                }
            }

            _items.Sort(DragonTreasureValueComparer.Instance);   

            foreach (TreasureCheckValue item in _items)
            {
                dataProvider.Add(item);
            }
            GameObject go = AssetManager.LoadAtModule("DragonTreasureSellRenderer", "Dragon");
            SetData(dataProvider, go, 3);
            mLblDesc.text = "已選擇寶物";
            SetLblNum();
        }
    }

    /**
     * 选择宝物
     * */
    private void ChangeTreasure(TreasureCheckValue value)
    {
        // Mirrors ChangeDress for treasure rows keyed by etid.
        if (value.isSelected)
        {
            if (mSelectItems.IndexOf(value.treasure) == -1)
            {
                if (mNum < 5)
                {
                    if (mType == "Smelt")
                    {
                        mSelectItems.Add(value.treasure);
                        mNum++;
                    }
                    if (mType == "Recast")
                    {
                        mSelectItems.Clear();
                        mNum = 0;

                        for (int i = 0; i < mListContent.DataProvider.Count; i++)
                        {
                            TreasureCheckValue item = (TreasureCheckValue)mListContent.DataProvider[i];
                            item.isSelected = false;

                            if (value.treasure.etid == item.treasure.etid)
                            {
                                item.isSelected = true;
                            }
                            mListContent.DataProvider.UpdateItem(item);
                        }

                        mSelectItems.Add(value.treasure);
                        mNum++;
                    }
                }
                else
                {
                    value.isSelected = false;
                    SetPopup(mNum);
                    for (int i = 0; i < mListContent.DataProvider.Count; i++)
                    {
                        TreasureCheckValue item = (TreasureCheckValue)mListContent.DataProvider[i];
                        if (value.treasure.etid == item.treasure.etid)
                        {
                            mListContent.DataProvider.UpdateItem(value);
                        }
                    }
                }
            }
        }
        else
        {
            if (mSelectItems.IndexOf(value.treasure) != -1)
            {
                mSelectItems.Remove(value.treasure);
                mNum--;
            }
        }
        SetLblNum();
    }

    private void SetPopup(int value)
    {
        // Callers pass mNum, so the alert normally reads the Smelt limit of 5.
        LabelAlert.Show("最多選擇" + value + "個", null);
    }

    /**
     *设置一个列表 
     * */
    private void SetData(ListCollection dataProvider, GameObject renderer, int majorType )
    {
        // mMajorType is set before the new data arrives, so any event from the rebuilt list is
        // routed to the matching Change method.
        mMajorType = majorType;
        mListContent.ItemRenderer = renderer;
        mListContent.DataProvider = dataProvider;
        mListContent.InvalidAnimateNow(1);
    }

    private void Clear()
    {
        mNum = 0;
        mSelectItems.Clear();
    }

    private void SetLblNum()
    {
        // The limit after the slash is 5 for Smelt, 1 for Recast and 0 otherwise; two ticks in
        // Smelt read "2/5".
        int mAll = 0;
        if (mType == "Smelt")
        {
            mAll = 5;
        }
        if (mType == "Recast")
        {
            mAll = 1;
        }
        mLblNum.text = mNum + "/" + mAll;
    }

    /// <summary>
    /// value is the starting tab code, 7 by default. The prefab is built and added as a popup only
    /// when no instance exists, but the handler, mode, tab code and selection list are assigned on
    /// every call.
    /// </summary>
    public static void Show(int value = 7, DataTypeEventHandler handler = null, string type = "", ArrayList items = null)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("DragonSelect", "Dragon");
            GameObject go = (GameObject)GameObject.Instantiate(prefab);
            mInstance = go.GetComponent<DragonSelectController>();
            PopupManager.AddPopup(mInstance.gameObject, true, false, null);
        }
        mInstance.Handler = handler;
        mInstance.mType = type;
        mInstance.mIndex = value;
        // Null gives a new empty selection. A passed list is kept as it is, so its entries show as
        // ticked when the tabs build.
        if (items == null)
        {
            mInstance.mSelectItems = new ArrayList();
        }
        else
        {
            mInstance.mSelectItems = items;
        }
    }

    private void SetTab(int value)
    {
        // Only these three toggles are reset. Code 7, 1 or 3 switches on the hero, equipment or
        // treasure tab; any other code, including 5, leaves all three off.
        mTabHero.value = false;
        mTabEquip.value = false;
        mTabTreasure.value = false; 
        if (value == 7)
        {
            mTabHero.value = true;
        }
        if (value == 1)
        {
            mTabEquip.value = true;
        }
        if (value == 3)
        {
            mTabTreasure.value = true;
        }
    }
}
