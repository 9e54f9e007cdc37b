/*
 * Runs a hero lineup screen built on NGUI. It shows a scrolling row of hero heads, a centred
 * carousel of hero bodies, equipment and treasure cells, genuine slots, an attribute panel and a
 * partner sub-view. Awake hooks up the head list and subscribes to FormationModel and GlobalModel
 * notifications, which OnDestroy removes again. Start caches child components, lays the screen out
 * from the screen height, builds one body per usable lineup entry and fills the panels for the
 * selected hero. Centring a body makes that hero the model's selection and refills every panel.
 * Model notifications patch single cells, and the partner objects are built on entering the
 * partner view and destroyed on leaving it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FormationLineupController : MonoBehaviour
{
    /// <summary>
    /// Its panel is sprung to mVecHeadScrollerView by ScrollerHeroHead, so that the selected head
    /// stays in view.
    /// </summary>
    public UIScrollView heroHeadScrollView;

    public GameObject heroPanel;

    public GameObject designPanel;

    public GameObject headView;

    public GameObject heroAttribute;

    public GameObject heroBody;

    public GameObject heroEquip;

    public GameObject heroGenuine;

    /// <summary>
    /// Holds the partner sub-view. It is found by path in Start and shown or hidden when the
    /// partner view is entered or left.
    /// </summary>
    private GameObject mHeroPartner;

    public GameObject partnerUnion;

    public GameObject partnerHero;

    public GameObject heroStars;
    public UIButton design;

    public UIButton oneSetEquip;
    public UIButton enterPartner;
    public UIButton genuineOrEquip;
    public UISprite genuine;
    public GameObject attributeMove;
    /// <summary>
    /// Copied onto each body object when CreateBody runs. Delegates are immutable, so assigning
    /// this field after Start does not reach bodies that already exist.
    /// </summary>
    public UIEventListener.VoidDelegate onClickBody;
    /// <summary>
    /// Copied onto every equipment cell in AddEventHandler.
    /// </summary>
    public UIEventListener.VoidDelegate onClickCell;
    /// <summary>
    /// Handed to each partner head renderer in CreatePartnerHero.
    /// </summary>
    public TypeEventHandler onClickPartnerHead;
    /// <summary>
    /// Copied onto each genuine slot when CreateHeroGenuines builds them.
    /// </summary>
    public UIEventListener.VoidDelegate onClickHeroGenuine;
    /// <summary>
    /// Forwarded to the attribute controller in AddEventHandler.
    /// </summary>
    public UIEventListener.VoidDelegate onClickIntensifyMaster;
    /// <summary>
    /// Forwarded to the partner controller's onTrigger the first time that controller is looked up.
    /// </summary>
    public TypeEventHandler OnPartnerEventType;

    private UIListContent mListContent;
    private UICenterOnChild mCenterOnChild;
    /// <summary>
    /// Body renderers in creation order, one for each lineup entry that is neither locked nor a
    /// partner. GetBodyRenderer searches them by data reference.
    /// </summary>
    private List<UIFormationBodyRenderer> mBodys;
    /// <summary>
    /// Cells found under heroEquip. GetCellRenderer matches them by GameObject name, and the entry
    /// effect pairs them by index 0 to 5.
    /// </summary>
    private UIFormationBaseCellRenderer[] mCells;
    /// <summary>
    /// Stays null until the genuine view is first opened. Slot n of the game data sits at index n -
    /// 1.
    /// </summary>
    private UIFormationGenuineItemRenderer[] mGenuineCells;
    private FormationAttributeController mAttribute;
    private UIFormationParnerGroupItemRenderer[] mPartnerUnion;
    /// <summary>
    /// Indexed by hpos - 7, so the partner head at hpos 7 is element 0.
    /// </summary>
    private UIPartnerHeadItemRenderer[] mPartnerHead;

    /// <summary>
    /// Partner head objects instantiated by CreatePartnerHero. CleanPartner destroys them.
    /// </summary>
    private List<GameObject> mPartnerHeroHeads;
    /// <summary>
    /// Union objects from CreatePartner and UpdatePartnerUnion, kept even after they are hidden, so
    /// that CleanPartner destroys them all.
    /// </summary>
    private List<GameObject> mPartnerUnions;

    private UIGrid mPartnerHeroGrid;
    private UIGrid mUnionGrid;
    private UIGrid mGenuineGrid;

    private UISprite mStarsBg;
    /// <summary>
    /// Target position for the head scroll panel. Only x is changed afterwards, by
    /// ScrollerHeroHead.
    /// </summary>
    private Vector3 mVecHeadScrollerView;
    private UISprite mDesignShadow;
    private GameObject mRedDot;

    private FormationModel mFormationModel;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Set once the genuine slots exist, so later switches to the genuine view only replay the
    /// entry effect.
    /// </summary>
    private bool isCreateGenuine;
    /// <summary>
    /// True while a slide-in tween runs. It is cleared by the finish callback of one of the last
    /// tweens.
    /// </summary>
    private bool mIsShowingEntryEffect;
    /// <summary>
    /// The bobbing tween on the toggle button. UpdateAttribute moves its from and to points when
    /// the button shifts.
    /// </summary>
    private TweenPosition mTweenEquip;
    private UIFormationPartnerController mFormationPartnerController;

    /// <summary>
    /// Runs before Start, so the head list renderer and the model observers are ready before the
    /// first data arrives. Each AddObserver here has a matching RemoveObserver in OnDestroy, and
    /// any new observer needs both.
    /// </summary>
    void Awake()
    {
        mListContent = headView.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("FormationHeadItemRenderer", "Formation");
        mListContent.eventHandler = OnClickHead;
        // OnValideHead clears this callback itself, so it runs only on the first validation.
        mListContent.onValidate = OnValideHead;
        mBodys = new List<UIFormationBodyRenderer>();

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mFormationModel = ModelManager.GetModel<FormationModel>();
        mFormationModel.AddObserver("UpdateLineupHero", OnUpdateLineupHero);
        mFormationModel.AddObserver("UpdateSetupEquip", OnUpdateSetupEquip);
        mFormationModel.AddObserver("UpdateSetupTreasure", OnUpdateSetupTreasure);
        mFormationModel.AddObserver("UpdateSetupGenuine", OnUpdateSetupGenuinu);
        mFormationModel.AddObserver("GET_HERO_FROM_LIST_SUCCEED", OnGetHeroFormListSuccessd);
        mFormationModel.AddObserver("BUY_PARTNER_POS_SUCCESS", OnBuyPartnerPosSuccessd);

        mGlobalModel.AddObserver("UpdateEquip", OnUpdateEquip);
    }

    /// <summary>
    /// The order matters here. Layout uses mDesignShadow, and its reposition callback uses mCells.
    /// CreateBody reads the DataProvider set just below. UpdateAttribute needs mStarsBg and
    /// mTweenEquip. AddEventHandler needs mCenterOnChild, mAttribute and mCells.
    /// </summary>
    void Start()
    {
        mCenterOnChild = heroBody.GetComponentInChildren<UICenterOnChild>();
        mCells = heroEquip.GetComponentsInChildren<UIFormationBaseCellRenderer>();
        mAttribute = heroAttribute.GetComponentInChildren<FormationAttributeController>();
        mTweenEquip=genuineOrEquip.GetComponentInChildren<TweenPosition>();
        mListContent.DataProvider = mFormationModel.GetLineupHeroes();
        mPartnerHeroHeads = new List<GameObject>();
        mPartnerUnions = new List<GameObject>();
        mStarsBg = UnityHelper.Get<UISprite>(heroStars, "HeroStarsBg");
        mVecHeadScrollerView = new Vector3(-21.0f, -61.0f, 0);
        mDesignShadow = UnityHelper.GetSprite(designPanel, "Shadow");
        mRedDot = UnityHelper.GetObject(transform, "HeadPanel/Partner/RedDot");
        // The red dot shows while the model flags a new partner. Opening the partner view clears
        // both the dot and the flag.
        mRedDot.SetActive(mFormationModel.isNewPartner);

        mHeroPartner = UnityHelper.GetObject(transform, "FormationPartner");
        Layout();
        CreateBody();
        UpdateEquipCellRender();
        UpdateTreasureCellRender();
        UpdateAttribute();
        AddEventHandler();
        CheckOpenType();
    }
    /// <summary>
    /// Resetting htid to 0 makes the next UpdateAttribute take a fresh baseline instead of
    /// comparing against the hero from this visit.
    /// </summary>
    void OnDestroy()
    {
        if (mFormationModel != null)
        {
            mFormationModel.RemoveObserver("UpdateLineupHero", OnUpdateLineupHero);
            mFormationModel.RemoveObserver("UpdateSetupEquip", OnUpdateSetupEquip);
            mFormationModel.RemoveObserver("UpdateSetupTreasure", OnUpdateSetupTreasure);
            mFormationModel.RemoveObserver("UpdateSetupGenuine", OnUpdateSetupGenuinu);
            mFormationModel.RemoveObserver("GET_HERO_FROM_LIST_SUCCEED", OnGetHeroFormListSuccessd);
            mFormationModel.RemoveObserver("BUY_PARTNER_POS_SUCCESS", OnBuyPartnerPosSuccessd);

            mGlobalModel.RemoveObserver("UpdateEquip", OnUpdateEquip);

            mFormationModel.nowAttribute.htid = 0;
        }
    }

    /// <summary>
    /// FormationModel.openType is a static request to jump straight into a sub-view: 1 opens the
    /// genuine view and 2 enters the partner view. Any non-zero value is reset to 0 afterwards, so
    /// the jump is not repeated on the next open.
    /// </summary>
    void CheckOpenType()
    {
        if (FormationModel.openType == 0)
        {
            return;
        }
        if (FormationModel.openType == 1)
        {
            OnClickGenuineOrEquip();
        }
        else if (FormationModel.openType == 2)
        {
            OnClickEnterPantner();
        }
        FormationModel.openType = 0;
    }

    void AddEventHandler()
    {
        // The carousel's centre callback is where hero selection actually changes.
        mCenterOnChild.onCenter = OnCenterFinished;
        EventDelegate.Add(design.onClick, OnClickDesign);
        EventDelegate.Add(oneSetEquip.onClick, OnClickOneSetEquip);
        EventDelegate.Add(enterPartner.onClick, OnClickEnterPantner);
        EventDelegate.Add(genuineOrEquip.onClick, OnClickGenuineOrEquip);

        mAttribute.onClickIntensifyMaster = onClickIntensifyMaster;
        mAttribute.onClickOneKeyIntensify = OnClickOneKeyIntensify;
        for (int i = 0; i < mCells.Length; i++)
        {
            UIEventListener.Get(mCells[i].gameObject).onClick = onClickCell;
        }
    }

    /// <summary>
    /// Positions everything relative to Config.RealHeight. For example, a height of 1280 places
    /// heroBody at y = 100 - 640 = -540 and heroStars at y = -1280/2/2 + 30 = -290. It gives
    /// equipment rows 1280/6.5 ≈ 196.9 and genuine rows 1280/8.3 ≈ 154.2.
    /// </summary>
    void Layout()
    {
        heroAttribute.transform.localPosition = new Vector3(0, 310.0f - Config.RealHeight, 0);
        heroBody.transform.localPosition = new Vector3(0, 100.0f - Config.RealHeight / 2, 0);

        heroEquip.transform.localPosition = new Vector3(0, 83.0f - Config.RealHeight / 2, 0);
        heroGenuine.transform.localPosition = new Vector3(0, 68.0f - Config.RealHeight / 2, 0);

        designPanel.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
        heroStars.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 / 2 + 30.0f, 0);

        // Dividing by 0.9 enlarges the shadow by about 11%. A height of 1280 gives 1422, which
        // matches the 0.9 scale given to designPanel below when the aspect exceeds 0.7.
        mDesignShadow.height = (int)(Config.RealHeight / 0.9f);
        mDesignShadow.width = (int)(Config.RealWidth / 0.9f);

        if (Config.Aspect > 0.7f)
        {
            designPanel.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
        }

        UIGrid equipGrid = heroEquip.GetComponent<UIGrid>();
        equipGrid.cellHeight = (Config.RealHeight/ 6.5f);
        UIGrid genuineGrid = heroGenuine.GetComponent<UIGrid>();
        genuineGrid.cellHeight = (Config.RealHeight / 8.3f);

        TweenPosition.Begin(attributeMove, 0.3f, new Vector3(0.0f, 0.0f, 0.0f));
        // Asking the grid to reposition with this callback set plays the equipment slide-in once
        // the cells have been laid out.
        equipGrid.repositionNow = true;
        equipGrid.onReposition = ShowEquipEntryEffect;
    }

    /// <summary>
    /// Names each body "Body" plus the entry's index in the head data. Locked and partner entries
    /// are skipped, so the names can jump, for example Body0, Body1, Body3. Reposition runs right
    /// away so that the carousel can centre on the bodies.
    /// </summary>
    void CreateBody()
    {
        GameObject itemPrefab = AssetManager.LoadAtModule("FormationBodyItemRenderer", "Formation");
        var grid = heroBody.GetComponentInChildren<UIGrid>();

        for (int i = 0; i < mListContent.DataProvider.Count; i++)
        {
            var item = (FormationItemValue)mListContent.DataProvider[i];
            if (!item.isLock && !item.isPartner)
            {
                var obj = UnityEngine.Object.Instantiate(itemPrefab) as GameObject;
                obj.transform.parent = grid.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                obj.name = "Body" + i;
                var render = obj.GetComponent<UIFormationBodyRenderer>();
                render.Data = item;
                mBodys.Add(render);
                UIEventListener.Get(obj).onClick = onClickBody;
            }
        }
        grid.Reposition();
    }

    /// <summary>
    /// Runs only for users whose is_newer is non-zero. It scrolls the head row to the first empty
    /// slot and stops there.
    /// </summary>
    void CheckHasEmptyFormation()
    {
        if (GlobalModel.GetUser().is_newer == 0)
        {
            return;
        }
        for (int i = 0; i < mListContent.DataProvider.Count; i++)
        {
            var item = (FormationItemValue)mListContent.DataProvider[i];
            if (item.isEmpty)
            {
                ScrollerHeroHead(item.hpos);
                break;
            }
        }
    }

    /// <summary>
    /// The model must build its partner head data before it is read. mPartnerHead is collected from
    /// the grid children in hierarchy order, and the hpos - 7 lookups elsewhere rely on that order
    /// running from hpos 7 upward.
    /// </summary>
    void CreatePartnerHero()
    {
        mFormationModel.InitPartnerHeroItemData();
        GameObject itemPrefab = AssetManager.LoadAtModule("PartnerHeadItemRenderer", "Formation");
        mPartnerHeroGrid = partnerHero.GetComponentInChildren<UIGrid>();
        var data = mFormationModel.GetPartnerHerosData();
        for (int i = 0; i < data.Count; i++)
        {
            var item = (FormationItemValue)data[i];
            var obj = UnityEngine.Object.Instantiate(itemPrefab) as GameObject;
            obj.transform.parent = mPartnerHeroGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            mPartnerHeroHeads.Add(obj);
            var render = obj.GetComponent<UIPartnerHeadItemRenderer>();
            render.Data = item;
            render.eventHandler = onClickPartnerHead;
        }
        mPartnerHeroGrid.repositionNow = true;
        mPartnerHead = mPartnerHeroGrid.GetComponentsInChildren<UIPartnerHeadItemRenderer>();
    }

    /// <summary>
    /// Builds one union group renderer for each partner entry of the current lineup, and records
    /// the objects for CleanPartner.
    /// </summary>
    void CreatePartner()
    {
        mUnionGrid = partnerUnion.GetComponentInChildren<UIGrid>();
        GameObject itemPrefab = AssetManager.LoadAtModule("FormationParnerGroupItemRenderer", "Formation");
        var data = mFormationModel.GetLineUpHerosPartnerData();
        for (int i = 0; i < data.Count; i++)
        {
            var item = (FormationPartnerItemValue)data[i];
            var obj = UnityEngine.Object.Instantiate(itemPrefab) as GameObject;
            obj.transform.parent = mUnionGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            mPartnerUnions.Add(obj);
            var render = obj.GetComponent<UIFormationParnerGroupItemRenderer>();
            render.Data = item;
        }
        mUnionGrid.repositionNow = true;
        mPartnerUnion = mUnionGrid.GetComponentsInChildren<UIFormationParnerGroupItemRenderer>();
    }

    /// <summary>
    /// Built lazily on the first switch to the genuine view. mGenuineCells has to be assigned
    /// before UpdateGenuineCellRender, which returns early while it is null. The grid's reposition
    /// callback plays the slide-in.
    /// </summary>
    void CreateHeroGenuines()
    {
        mFormationModel.InitGenuineItemData();
        mGenuineGrid = heroGenuine.GetComponentInChildren<UIGrid>();
        GameObject itemPrefab = AssetManager.LoadAtModule("FormationGenuineItemRenderer", "Formation");
        var data = mFormationModel.GetNowLineUpHeroGenuineData();
        for (int i = 0; i < data.Count; i++)
        {
            var item = (FormationGenuineItemValue)data[i];
            var obj = UnityEngine.Object.Instantiate(itemPrefab) as GameObject;
            obj.transform.parent = mGenuineGrid.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            var render = obj.GetComponent<UIFormationGenuineItemRenderer>();
            render.Data = item;
            UIEventListener.Get(obj).onClick = onClickHeroGenuine;
        }
        mGenuineCells = mGenuineGrid.GetComponentsInChildren<UIFormationGenuineItemRenderer>();
        mGenuineGrid.repositionNow = true;
        mGenuineGrid.onReposition = ShowGeniuneEntryEffect;
        isCreateGenuine = true;
        UpdateGenuineCellRender();
    }

    /// <summary>
    /// Compares by reference through the object cast, so a different instance with equal contents
    /// will not match. Returns null for entries that have no body, such as locked or partner
    /// entries.
    /// </summary>
    UIFormationBodyRenderer GetBodyRenderer(FormationItemValue value)
    {
        for (int i = 0; i < mBodys.Count; i++)
        {
            if (mBodys[i].Data == (object)value)
            {
                return mBodys[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Equipment and treasure share these cells and are found by name. A minor_type of 3 selects
    /// the cell named "Equip3". Returns null when no cell has that name.
    /// </summary>
    UIFormationBaseCellRenderer GetCellRenderer(int type)
    {
        for (int i = 0; i < mCells.Length; i++)
        {
            if (mCells[i].name == "Equip" + type)
            {
                return mCells[i];
            }
        }
        return null;
    }

    //消息监听
    void OnUpdateLineupHero(object data)
    {
        // Repaints only the body that shows the changed entry. Entries without a body are ignored.
        FormationItemValue item = data as FormationItemValue;
        UIFormationBodyRenderer render = this.GetBodyRenderer(item);
        if (render != null)
        {
            render.InvalidNow();
        }
    }

    void OnUpdateSetupEquip(object data)
    {
        EquipValue item = data as EquipValue;
        // An hpos of 0 means the item was taken off. Its cell is cleared only if that cell still
        // shows this same object, so a replacement item that is already in place is left alone.
        if (item.hpos == 0)
        {
            XmlItemArm xml = XmlModel.Get<XmlItemArm>(item.item_id);
            UIFormationBaseCellRenderer render = this.GetCellRenderer(xml.minor_type);
            if (render != null && render.Data == data)
            {
                render.Data = null;
            }
        }
        else 
        {
            // Items put on other heroes are ignored, because the cells show only the selected
            // hero.
            if (mFormationModel.selectHero.hpos == item.hpos)
            {
                XmlItemArm xml = XmlModel.Get<XmlItemArm>(item.item_id);
                UIFormationBaseCellRenderer render = this.GetCellRenderer(xml.minor_type);
                if (render != null)
                {
                    if (mFormationModel.selectHero.hpos == item.hpos)
                    {
                        render.Data = item as EquipValue;
                    }
                }
            }
        }
      
        // Suit counts depend on every equipped cell, so they are recounted after any equipment
        // change.
        UpdateSuitEffect();
    }
    void OnUpdateSetupTreasure(object data)
    {
        TreasureValue item = data as TreasureValue;
        // The same take-off and put-on handling as for equipment, without the suit recount.
        if (item.hpos == 0)
        {
            XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(item.item_id);
            UIFormationBaseCellRenderer render = this.GetCellRenderer(xml.minor_type);
            if (render != null && render.Data == data)
            {
                render.Data = null;
            }
        }
        else 
        {
            if (mFormationModel.selectHero.hpos == item.hpos)
            {
                XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(item.item_id);
                UIFormationBaseCellRenderer render = this.GetCellRenderer(xml.minor_type);
                if (render != null)
                {
                    if (mFormationModel.selectHero.hpos == item.hpos)
                    {
                        render.Data = item as TreasureValue;
                    }
                }
            }
        }
      
        
    }


    void OnUpdateSetupGenuinu(object data)
    {
        GenuineValue item = data as GenuineValue;
        // On removal the notification does not give the slot, so the model's setdownPosition,
        // counted from 1, picks it. Values below 1 are ignored.
        if (item.hpos == 0)
        {
            if (mFormationModel.setdownPosition < 1)
            {
                return;
            }
            var genuineItem = mGenuineCells[mFormationModel.setdownPosition - 1];
            if (genuineItem!=null)
            {
                // The slot's data object is changed in place and then assigned back, so that the
                // renderer redraws.
                var data1 = (FormationGenuineItemValue)genuineItem.Data;
                data1.genuine = null;
                data1.isEmpty = true;
                genuineItem.Data = data1;
            }
            
        }
        else 
        {
            if (mFormationModel.selectHero.hpos == item.hpos)
            {
                // item.position is counted from 1. Position 2, for example, is mGenuineCells[1].
                var genuineItem = mGenuineCells[item.position - 1];
                if (genuineItem != null)
                {
                    if (mFormationModel.selectHero.hpos == item.hpos)
                    {
                        var data1 = (FormationGenuineItemValue)genuineItem.Data;
                        data1.genuine = item;
                        data1.isEmpty = false;
                        genuineItem.Data = data1;
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Enters the partner view. It clears the new-partner marker and the navigation flag, finds the
    /// partner controller once, builds the union and head objects, and hides the hero panels.
    /// </summary>
    void OnGetHeroFormListSuccessd(object data)
    {
        if(mRedDot.activeSelf)
        {
            mRedDot.SetActive(false);
        }
        mFormationModel.isNewPartner = false;
        NavigationHelper.RemoveFlag("Formation");
        mHeroPartner.SetActive(true);
        if (mFormationPartnerController == null)
        {
            mFormationPartnerController=mHeroPartner.GetComponentInChildren<UIFormationPartnerController>();
            mFormationPartnerController.onTrigger = OnPartnerEventType;
        }
        CreatePartner();
        CreatePartnerHero();
        heroBody.SetActive(false);
        heroAttribute.SetActive(false);
        heroEquip.SetActive(false);
        heroGenuine.SetActive(false);
        heroStars.SetActive(false);
        // OpenType 1 comes from UpdatePartnerAttribute. It sends the partner view straight to its
        // attribute tab once, then resets.
        if (mFormationPartnerController.OpenType == 1)
        {
            mFormationPartnerController.OnClickToAttribute();
            mFormationPartnerController.OpenType = 0;
        }
    }
    /// <summary>
    /// Updates the bought slot in place. An entry at hpos 8, for example, is written to
    /// mPartnerHead[1].
    /// </summary>
    void OnBuyPartnerPosSuccessd(object data)
    {
        var item = (FormationItemValue)data;
        mPartnerHead[item.hpos-7].Data = item;
    }

    //UI事件监听
    void OnClickHead(string type, object data)
    {
        FormationItemValue item = data as FormationItemValue;
        if (item.isPartner)
        {
            mCenterOnChild.CenterOn(partnerUnion.transform);
            return;
        }
        if (item.isLock)
        {
            return;
        }
        UIFormationBodyRenderer render = this.GetBodyRenderer(item);
        if (render != null)
        {
            mCenterOnChild.CenterOn(render.transform);
        }
    }

    /// <summary>
    /// Jumps to an empty slot after the first validation of the head list, then unhooks itself.
    /// </summary>
    void OnValideHead()
    {
        CheckHasEmptyFormation();
        mListContent.onValidate = null;
    }

    /// <summary>
    /// Runs whenever the carousel settles. If a different body is now centred, the htid baseline is
    /// reset so UpdateAttribute records this hero's values without showing a change. The cells are
    /// cleared before refilling, because the fill methods write only to cells that have an item,
    /// and the previous hero's items would otherwise remain.
    /// </summary>
    void OnCenterFinished(GameObject go)
    {
        GameObject obj = mCenterOnChild.centeredObject;
        UIFormationBodyRenderer render = obj.GetComponent<UIFormationBodyRenderer>();
        if (render != null && render.Data != (object)mFormationModel.selectHero)
        {
            mFormationModel.nowAttribute.htid = 0;
            FormationItemValue item = render.Data as FormationItemValue;
            mFormationModel.UpdateSelected(item);
            ScrollerHeroHead(item.hpos);
            ClearInfomation();
            UpdateEquipCellRender();
            UpdateTreasureCellRender();
            UpdateGenuineCellRender();
            UpdateAttribute();
        }
        else if (render == null)
        {
            mFormationModel.UpdateSelected((FormationItemValue)mListContent.DataProvider[mListContent.DataProvider.Count - 1]);
            heroEquip.SetActive(false);
            heroAttribute.SetActive(false);
            mFormationModel.selectHero = null;
        }

    }

    /// <summary>
    /// Heads appear to sit 110 units apart. For pos 4 or more, x = -110 * (pos - 4) - 10, so pos 6
    /// gives -230. Below 4, x is only raised to -110 * (pos - 1) + 40, for example -70 for pos 2,
    /// when the row is currently scrolled further left. Otherwise it stays where it is.
    /// </summary>
    void ScrollerHeroHead(int pos)
    {
        if (pos >= 4)
        {
            mVecHeadScrollerView.x = -110 * (float)(pos - 4) - 10;
        }
        else if (mVecHeadScrollerView.x < -110 * (float)(pos - 1) + 40)
        {
            mVecHeadScrollerView.x = -110 * (float)(pos - 1) + 40;
        }
        SpringPanel.Begin(heroHeadScrollView.panel.cachedGameObject, mVecHeadScrollerView, 10.0f);
    }

    /// <summary>
    /// Only acts while the hero panel is shown. It hides that panel and opens the design popup,
    /// which calls OnClickBack when it closes.
    /// </summary>
    void OnClickDesign()
    {
        if (heroPanel.activeSelf)
        {
            AudioManager.PlayButtonSound();
            heroPanel.SetActive(false);
            FormationDesignPopup.Show(OnClickBack);
        }
    }

    /// <summary>
    /// Only a result of 1 restores the hero panel. The dress sprite is visible only when the
    /// selected hero is at hpos 1.
    /// </summary>
    void OnClickBack(uint e)
    {
        if (e == 1)
        {
            heroPanel.SetActive(true);
            if(mAttribute.Dress)
            {
                if (mFormationModel.selectHero.hpos == 1)
                {
                    mAttribute.DressSprite.alpha = 1;
                }
                else
                {
                    mAttribute.DressSprite.alpha = 0;
                }
            }
        }
    }

    /// <summary>
    /// Empties every cell, marks each genuine slot empty if the slots exist, and clears the
    /// attribute panel. The fill methods depend on this to drop the previous hero's items.
    /// </summary>
    void ClearInfomation()
    {
        for (int i = 0; i < mCells.Length; i++)
        {
            mCells[i].Data = null;
        }
        if (mGenuineCells != null)
        {
            for (int i = 0; i < mGenuineCells.Length; i++)
            {
                var genuineItem = (FormationGenuineItemValue)mGenuineCells[i].Data;
                genuineItem.genuine = null;
                genuineItem.isEmpty = true;
                mGenuineCells[i].Data = genuineItem;
            }
        }
        mAttribute.Clear();
    }

    /// <summary>
    /// Writes each equipment piece at the selected hero's hpos into the cell for its minor type.
    /// Every such type needs a cell named "Equip" plus that type, because the renderer is written
    /// to directly.
    /// </summary>
    public void UpdateEquipCellRender()
    {
        FormationItemValue item = mFormationModel.selectHero;
        if (item != null && item.hero != null)
        {
            List<EquipValue> equips = mGlobalModel.GetEquipsByHPos(item.hero.hpos);
            for (int i = 0; i < equips.Count; i++)
            {
                XmlItemArm xml = XmlModel.Get<XmlItemArm>(equips[i].item_id);
                UIFormationBaseCellRenderer render = this.GetCellRenderer(xml.minor_type);
                render.Data = equips[i];
            }
            UpdateSuitEffect();
        }
    }
    /// <summary>
    /// Treasures whose minor type has no matching cell are skipped.
    /// </summary>
    public void UpdateTreasureCellRender()
    {
        FormationItemValue item = mFormationModel.selectHero;
        if (item.hero != null)
        {
            List<TreasureValue> treasures = mGlobalModel.GetTreasuresByHPos(item.hero.hpos);
            for (int i = 0; i < treasures.Count; i++)
            {
                XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(treasures[i].item_id);
                UIFormationBaseCellRenderer render = this.GetCellRenderer(xml.minor_type);
                if (render!=null)
                {
                    render.Data = treasures[i];
                }
            }
        }

    }
    /// <summary>
    /// Does nothing until the genuine slots are built. Each genuine goes to the slot at its
    /// position minus one, marked as filled.
    /// </summary>
    public void UpdateGenuineCellRender()
    {
        if (mGenuineCells == null)
        {
            return;
        }
        FormationItemValue item = mFormationModel.selectHero;
        if (item.hero != null)
        {
            List<GenuineValue> genuines = mGlobalModel.GetGenuinesByHPos(item.hero.hpos);
            for (int i = 0; i < genuines.Count; i++)
            {
                var genuineItem = mGenuineCells[genuines[i].position - 1];
                var render = (FormationGenuineItemValue)genuineItem.Data;
                render.isEmpty = false;
                render.genuine = genuines[i];
                genuineItem.Data = render;
            }
        }
    }
    /// <summary>
    /// Builds the attribute panel for the selected hero: computed stats, "level/user level",
    /// coloured union names, the dress toggle, the button position and the star background.
    /// </summary>
    public void UpdateAttribute()
    {
        FormationItemValue item = mFormationModel.selectHero;
        if (item.hero != null)
        {
            AttributeValue attribute = HeroHelper.CalculateAttribute(item.hero);
            XmlHero xml = XmlModel.Get<XmlHero>(item.hero.hero_id);
            string level = item.hero.hero_level + "/" + mGlobalModel.User.level;
            List<UnionValue> unions = HeroHelper.GetHeroUnions(item.hero, true);
            List<UnionValue> unionList;
            string uniSkill = string.Empty;
            // With more than 6 unions, the list is shortened to unions.Count - 6 entries. Entry k
            // shows unions[k + 6] when that union has an empty msg and unions[k] is inactive;
            // otherwise it shows unions[k]. With 8 unions, the pairs compared are (6, 0) and (7,
            // 1).
            if (unions.Count<=6)
            {
                unionList = unions;
            }
            else
            {
                unionList = new List<UnionValue>();
                for (int i = 6; i < unions.Count; i++)
                {
                    UnionValue item6=unions[i-6];
                    if (string.IsNullOrEmpty(unions[i].msg)&&!item6.isActive)
                    {
                        unionList.Add(unions[i]);
                    }
                    else
                    {
                        unionList.Add(item6);
                    }
                }
            }
            
            for (int i = 0; i < unionList.Count; i++)
            {
                XmlUnion union = XmlModel.Get<XmlUnion>(unionList[i].id);
                // Each name gets a colour prefix, yellow if active and gray otherwise, followed by
                // a space.
                string color = unionList[i].isActive ? ColorConfig.YellowString : ColorConfig.GrayString2;
                uniSkill += color + union.name + " ";
            }
            // An htid of 0 means there is no baseline yet, so the current stats are stored and no
            // change is shown. For the same hero with isShowAttributeChange set, the new stats are
            // compared against the baseline, the change is shown, the flag is cleared and the new
            // stats become the baseline. Otherwise nothing is stored.
            if (mFormationModel.nowAttribute.htid == 0)
            {
                mFormationModel.nowAttribute.htid = mFormationModel.selectHero.hero.htid;
                mFormationModel.nowAttribute.damage = attribute.damage;
                mFormationModel.nowAttribute.hp = attribute.hp;
                mFormationModel.nowAttribute.phyDefend = attribute.phyDefend;
                mFormationModel.nowAttribute.magDefend = attribute.magDefend;
            }else if(mFormationModel.nowAttribute.htid == mFormationModel.selectHero.hero.htid&&mFormationModel.isShowAttributeChange)
            {
                mFormationModel.newAttribute.htid = mFormationModel.selectHero.hero.htid;
                mFormationModel.newAttribute.damage = attribute.damage;
                mFormationModel.newAttribute.hp = attribute.hp;
                mFormationModel.newAttribute.phyDefend = attribute.phyDefend;
                mFormationModel.newAttribute.magDefend = attribute.magDefend;
                mAttribute.GetAttributeChange(mFormationModel.nowAttribute, mFormationModel.newAttribute);
                mFormationModel.isShowAttributeChange = false;
                mFormationModel.nowAttribute.htid = mFormationModel.newAttribute.htid;
                mFormationModel.nowAttribute.damage = mFormationModel.newAttribute.damage;
                mFormationModel.nowAttribute.hp = mFormationModel.newAttribute.hp;
                mFormationModel.nowAttribute.phyDefend = mFormationModel.newAttribute.phyDefend;
                mFormationModel.nowAttribute.magDefend = mFormationModel.newAttribute.magDefend;
            }

            mAttribute.SetHeroName(item.hero.hero_name, xml.quality);
            mAttribute.SetReliveLevel(item.hero.relive_level);
            mAttribute.SetAwakeLevel(item.hero.awaken_lv);
            mAttribute.SetLevel(level);
            mAttribute.SetQualifications(xml.qualifications);
            mAttribute.SetHP(attribute.hp);
            mAttribute.SetDamage(attribute.damage);
            mAttribute.SetPhyDefend(attribute.phyDefend);
            mAttribute.SetUnion(uniSkill);
            mAttribute.SetMagDefend(attribute.magDefend);
            if (mAttribute.Dress)
            {
                if (item.hpos == 1)
                {
                    mAttribute.DressSprite.alpha = 1;
                }
                else
                {
                    mAttribute.DressSprite.alpha = 0;
                }
            }
            // At hpos 1 the toggle button moves 39 units left, next to the dress button at x 48.
            // In both cases the tween bobs it between y -82 and -89.
            if (item.hpos==1)
            {
                genuineOrEquip.transform.localPosition = new Vector3(-39f, -82.0f, 0);
                mTweenEquip.from = new Vector3(-39f, -82f, 0f);
                mTweenEquip.to = new Vector3(-39f, -89f, 0f);
                if (mAttribute.TweenDress)
                {
                    mAttribute.Dress.transform.localPosition = new Vector3(48.0f, -82.0f, 0);
                }
            }
            else
            {
                genuineOrEquip.transform.localPosition = new Vector3(0, -82.0f, 0);
                mTweenEquip.from = new Vector3(0f, -82f, 0f);
                mTweenEquip.to = new Vector3(0f, -89f, 0f);
            }
            // The star background sprite name carries the quality. Quality 4, for example, selects
            // "stars_bg_4".
            mStarsBg.spriteName = "stars_bg_" + xml.quality;
			mStarsBg.gameObject.SetActive(true);
        }
        else
        {
			mStarsBg.gameObject.SetActive(false);
            mStarsBg.spriteName = "stars_bg_1";
        }
    }

    /// <summary>
    /// Refreshes the red dot and rewrites each partner head at index hpos - 7.
    /// </summary>
    public void UpdatePartnerHead()
    {
        mRedDot.SetActive(mFormationModel.isNewPartner);
        var data = mFormationModel.GetPartnerHerosData();
        for (int i = 0; i < data.Count; i++)
        {
            var item = (FormationItemValue)data[i];
            mPartnerHead[item.hpos - 7].Data = item;
        }
    }
    /// <summary>
    /// Reuses the existing union renderers and instantiates more only when the data has more
    /// entries. The array is fetched again each time round the loop, so index i always points to an
    /// existing renderer.
    /// </summary>
    public void UpdatePartnerUnion()
    {
        var data = mFormationModel.GetLineUpHerosPartnerData();
        GameObject itemPrefab = AssetManager.LoadAtModule("FormationParnerGroupItemRenderer", "Formation");

        for (int i = 0; i < data.Count; i++)
        {
            var item = (FormationPartnerItemValue)data[i];
            if (i + 1 > mPartnerUnion.Length)
            {
                var obj = UnityEngine.Object.Instantiate(itemPrefab) as GameObject;
                obj.transform.parent = mUnionGrid.transform;
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                mPartnerUnions.Add(obj);
            }
            mPartnerUnion = mUnionGrid.GetComponentsInChildren<UIFormationParnerGroupItemRenderer>();
            mPartnerUnion[i].Data = item;
        }
        for (int i = 0; i < mPartnerUnion.Length; i++)
        {
            // Renderers beyond the data count are removed from the grid and hidden, so stale unions
            // are no longer shown.
            if (i + 1 > data.Count)
            {
                mUnionGrid.RemoveChild(mPartnerUnion[i].transform);
                mPartnerUnion[i].gameObject.SetActive(false);
            }
        }
        // GetComponentsInChildren skips inactive objects by default, so the renderers hidden above
        // drop out of the array. The entries still held in mPartnerUnions let CleanPartner destroy
        // them.
        mPartnerUnion = mUnionGrid.GetComponentsInChildren<UIFormationParnerGroupItemRenderer>();
        mUnionGrid.repositionNow = true;
    }

    /// <summary>
    /// Passes the model's precomputed changeAttribute to the attribute panel.
    /// </summary>
    public void ShowChangeAttribute()
    {
        mAttribute.ChangeAttribute(mFormationModel.changeAttribute);
    }

    /// <summary>
    /// Acts on whichever view is visible: equipment, with intensifyType set to 3 first, or genuine.
    /// The button sound plays in either case.
    /// </summary>
    void OnClickOneSetEquip()
    {
        if (heroEquip.activeSelf==true)
        {
            mFormationModel.intensifyType = 3;
            mFormationModel.DoOneSetEquip(mFormationModel.selectHero.hpos);
        }
        else if (heroGenuine.activeSelf==true)
        {
            mFormationModel.DoOneSetGenuine(mFormationModel.selectHero.hpos);
        }
        AudioManager.PlayButtonSound();
    }

    void OnUpdateEquip(object data)
    {
        UpdateEquipCellRender();
    }

    /// <summary>
    /// Only asks the model for the partner slot state. The view switches in
    /// OnGetHeroFormListSuccessd.
    /// </summary>
    void OnClickEnterPantner()
    {
        mFormationModel.DoGetPartnerPosState();
    }

    /// <summary>
    /// Returns the partner controller to its control tab, destroys the partner objects and shows
    /// the hero panels again. heroGenuine stays hidden, so the equipment panel is the one that
    /// returns.
    /// </summary>
    public void OnClickOutPantner()
    {
        AudioManager.PlayButtonSound();
        mFormationPartnerController.OnClickToControl();
        CleanPartner();
        
        mHeroPartner.SetActive(false);
        heroBody.SetActive(true);
        heroAttribute.SetActive(true);
        heroEquip.SetActive(true);
        heroStars.SetActive(true);
    }

    /// <summary>
    /// Toggles between the equipment and genuine panels. The button shows the icon of the other
    /// panel, and the intensify buttons are shown only with the equipment panel.
    /// </summary>
    void OnClickGenuineOrEquip()
    {
        AudioManager.PlayButtonSound();
        if (heroEquip.activeSelf == true)
        {
            heroEquip.SetActive(false);
            heroGenuine.SetActive(true);
            genuine.spriteName = "equip";
            genuine.MakePixelPerfect();
            genuineOrEquip.disabledSprite = "equip";
            genuineOrEquip.normalSprite = "equip";
            genuineOrEquip.hoverSprite = "equip";
            genuineOrEquip.pressedSprite = "equip";
            mAttribute.IntensifyMaster.gameObject.SetActive(false);
            mAttribute.OneKeyIntensify.gameObject.SetActive(false);
            if (!isCreateGenuine)
            {
                CreateHeroGenuines();
            }
            else
            {
                ShowGeniuneEntryEffect();
            }
        }
        else
        {
            heroEquip.SetActive(true);
            heroGenuine.SetActive(false);
            genuine.spriteName = "genuine";
            genuine.MakePixelPerfect();
            genuineOrEquip.disabledSprite = "genuine";
            genuineOrEquip.normalSprite = "genuine";
            genuineOrEquip.hoverSprite = "genuine";
            genuineOrEquip.pressedSprite = "genuine";
            mAttribute.IntensifyMaster.gameObject.SetActive(true);
            mAttribute.OneKeyIntensify.gameObject.SetActive(true);
            ShowEquipEntryEffect();
        }
    }
    /// <summary>
    /// For each equipped cell, onSuit_Count = 1 plus every other equipped cell whose arm id is
    /// different and listed in the suit's comma-separated suit_items. For example, with suit_items
    /// "101,102,103" and cells holding 101, 102 and 103, each cell gets 3. Two cells with the same
    /// id do not count each other.
    /// </summary>
    void UpdateSuitEffect()
    {
        for (int i = 0; i < mCells.Length; i++)
        {
            if (mCells[i].Data is EquipValue)
            {
                var equipItem = (EquipValue)mCells[i].Data;
                equipItem.onSuit_Count = 1;
                XmlItemArm xmlArm=XmlModel.Get<XmlItemArm>(equipItem.item_id);
                if (xmlArm.suit>0)
                {
                    XmlSuit xmlSuit=XmlModel.Get<XmlSuit>(xmlArm.suit);
                    string[] xmlItems=xmlSuit.suit_items.Split(',');
                    for (int y = 0; y < mCells.Length; y++)
                    {
                        if (mCells[y].Data is EquipValue)
                        {
                            var data=(EquipValue)mCells[y].Data;
                            XmlItemArm xmlArm1=XmlModel.Get<XmlItemArm>(data.item_id);
                            if (xmlArm.id!=xmlArm1.id)
                            {
                                for (int j = 0; j < xmlItems.Length; j++)
                                {
                                    if (xmlItems[j]==xmlArm1.id.ToString())
                                    {
                                        equipItem.onSuit_Count++;
                                    }
                                }
                            }
                            
                        }
                    }
                }
                // Assigning the data back makes the renderer redraw with the new count.
                mCells[i].Data = equipItem;
            }
        }
    }

    void OnClickOneKeyIntensify(GameObject go)
    {
        AudioManager.PlayButtonSound();
        mFormationModel.DoOneKeyIntensify(mFormationModel.selectHero.hpos);
    }

    /// <summary>
    /// Destroys every partner head and union object instantiated since the lists were created.
    /// </summary>
    void CleanPartner()
    {
        for (int i = 0; i < mPartnerHeroHeads.Count; i++)
        {
            Destroy(mPartnerHeroHeads[i].gameObject);
        }
        for (int i = 0; i < mPartnerUnions.Count; i++)
        {
            Destroy(mPartnerUnions[i].gameObject);
        }
    }

    /// <summary>
    /// Slides the cells in as pairs (0,1), (2,3) and (4,5). Even cells jump 200 left and odd cells
    /// jump 200 right, then all tween back over 0.3 s, so at least 6 cells are needed. The guard
    /// stops overlaps: each shift starts from the current position, so a second run during a tween
    /// would leave cells offset.
    /// </summary>
    void ShowEquipEntryEffect()
    {
        if (mIsShowingEntryEffect)
        {
            return;
        }
        float start = 200.0f;
        for (int i = 1; i < 4; i++)
        {
            mCells[i * 2 - 2].gameObject.transform.localPosition = new Vector3(mCells[i * 2 - 2].gameObject.transform.localPosition.x - start, mCells[i * 2 - 2].gameObject.transform.localPosition.y, mCells[i * 2 - 2].gameObject.transform.localPosition.z);
            mCells[i * 2 - 1].gameObject.transform.localPosition = new Vector3(mCells[i * 2 - 1].gameObject.transform.localPosition.x + start, mCells[i * 2 - 1].gameObject.transform.localPosition.y, mCells[i * 2 - 1].gameObject.transform.localPosition.z);
            mIsShowingEntryEffect = true;
            TweenPosition.Begin(mCells[i * 2 - 2].gameObject, 0.3f, new Vector3(mCells[i * 2 - 2].gameObject.transform.localPosition.x + start, mCells[i * 2 - 2].gameObject.transform.localPosition.y, mCells[i * 2 - 2].gameObject.transform.localPosition.z));
            TweenPosition tp = TweenPosition.Begin(mCells[i * 2 - 1].gameObject, 0.3f, new Vector3(mCells[i * 2 - 1].gameObject.transform.localPosition.x - start, mCells[i * 2 - 1].gameObject.transform.localPosition.y, mCells[i * 2 - 1].gameObject.transform.localPosition.z));
            if (i == 3)
            {
                tp.AddOnFinished(ResetShowingEntryEffectState);
            }
        }
    }

    /// <summary>
    /// The same slide-in for four pairs of genuine slots, cells 0 to 7. The finish callback is
    /// attached to the tween of cell 5, from the pair where i is 3.
    /// </summary>
    void ShowGeniuneEntryEffect()
    {
        if (mIsShowingEntryEffect)
        {
            return;
        }
        float start = 200.0f;
        for (int i = 1; i < 5; i++)
        {
            mGenuineCells[i * 2 - 2].gameObject.transform.localPosition = new Vector3(mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.x - start, mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.y, mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.z);
            mGenuineCells[i * 2 - 1].gameObject.transform.localPosition = new Vector3(mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.x + start, mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.y, mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.z);
            mIsShowingEntryEffect = true;
            TweenPosition.Begin(mGenuineCells[i * 2 - 2].gameObject, 0.3f, new Vector3(mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.x + start, mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.y, mGenuineCells[i * 2 - 2].gameObject.transform.localPosition.z));
            TweenPosition tp = TweenPosition.Begin(mGenuineCells[i * 2 - 1].gameObject, 0.3f, new Vector3(mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.x - start, mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.y, mGenuineCells[i * 2 - 1].gameObject.transform.localPosition.z));
            if (i == 3)
            {
                tp.AddOnFinished(ResetShowingEntryEffectState);
            }
        }
    }

    /// <summary>
    /// Lets the next entry effect run.
    /// </summary>
    void ResetShowingEntryEffectState()
    {
        mIsShowingEntryEffect = false;
    }

    /// <summary>
    /// Setting OpenType to 1 makes the re-run partner entry open straight to the attribute tab, and
    /// it builds the partner objects again.
    /// </summary>
    public void UpdatePartnerAttribute()
    {
        mFormationPartnerController.OpenType = 1;
        OnGetHeroFormListSuccessd(null);
    }
}
