/*
 * Builds a three-tab collection screen for heroes, equipment and treasures. It fills a tiled grid
 * from GlobalModel's lists and passes button clicks to its owner through onTrigger. Start wires up
 * the tabs, labels, clip region, grid renderer and buttons. A tab switch checks the tab's open
 * level, then CreatData copies and annotates the matching list into mData, and InvalidNow leads to
 * CommitData, which wraps mData in a ListCollection for the grid and resizes the scroll box. The
 * owner calls the public methods by name after activation, upgrade and red-dot events; they update
 * shared entries, rebuild the list and recompute the tab and collect-button dots.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectActivityCanvas : UIScriptBehaviour
{

    private UIToggle mTabHeroBuff;
    private UIToggle mTabEquipBuff;
    private UIToggle mTabTreasureBuff;
    /// <summary>
    /// Active tab number: 1 hero, 2 equipment, 3 treasure. It starts at 1 to match the hero tab
    /// selected in Start. OnClickCollect sends it, and OnSetFalg uses it to reselect the previous
    /// tab after a refused switch.
    /// </summary>
    private int mShowType = 1;
    private GameObject mHeroBuffRedDot;
    private GameObject mEquipBuffRedDot;
    private GameObject mTreasureBuffRedDot;
    private UILabel mLblHave;
    private UILabel mLblHaveNum;
    private UIPanel mItemPanel;
    private UIListLayoutTiled mGrid;
    private ListCollection mListCollection;
    private BoxCollider mBox;
    private UIWidget mWidget;
    /// <summary>
    /// Last hero entry clicked in the grid. After an activation, OnGetActivationItemResule and
    /// OnCreateItemData find the matching entry by its hero_id.
    /// </summary>
    DaoHengHeroValue mDaoHengData;
    /// <summary>
    /// Last equipment or treasure entry that was clicked or sent for upgrade. Its id finds the
    /// shared entry, and its type chooses which list OnCreateItemData rebuilds.
    /// </summary>
    CollectInfoVO mCollectInfoVO;
    private UIButton mBtnSum;
    private UIButton mBtnExplain;
    private UIButton mBtnCollect;
    private UISprite mRedDot;

    /// <summary>
    /// Assigned near the end of Start, after CheckCollectFlag has run. OnChangeRedDop reads its
    /// TypeActivate map and OnCreateItemData asks it to reload handbook details.
    /// </summary>
    private CollectActivityModel mModel;
    protected override void Start()
    {
        Transform topCanvas = UnityHelper.Get<Transform>(transform, "TopCanvas/Tab");
        UIGrid top_tab_grid = UnityHelper.Get<UIGrid>(topCanvas, "Grid");
        mTabHeroBuff = ToggleTabController.Show(top_tab_grid.transform, "夥伴狂人", 1, 156, 78);
        EventDelegate.Add(mTabHeroBuff.onChange, OnChangeTab);
        // The hero tab is the initial selection, which agrees with the default mShowType of 1.
        mTabHeroBuff.value = true;

        mTabEquipBuff = ToggleTabController.Show(top_tab_grid.transform, "裝備狂人", 1, 156, 78);
        EventDelegate.Add(mTabEquipBuff.onChange, OnChangeTab);

        mTabTreasureBuff = ToggleTabController.Show(top_tab_grid.transform, "寶物狂人", 1, 156, 78);
        EventDelegate.Add(mTabTreasureBuff.onChange, OnChangeTab);
        top_tab_grid.repositionNow = true;

        mHeroBuffRedDot = UnityHelper.GetObject(mTabHeroBuff, "Flag");
        mEquipBuffRedDot = UnityHelper.GetObject(mTabEquipBuff, "Flag");
        mTreasureBuffRedDot = UnityHelper.GetObject(mTabTreasureBuff, "Flag");

        mLblHave = UnityHelper.GetLabel(transform, "TopCanvas/ItemHave/LabelDesc");
        // The caption is a color tag followed by the configured name of direct item 12093.
        // CreatData shows the count of that same id, and CheckCollectFlag tests it.
        mLblHave.text = "[01fd30]擁有" + XmlModel.Get<XmlItemDirect>(12093).name + ":";
        mLblHave.MakePixelPerfect();
        mLblHaveNum = UnityHelper.GetLabel(mLblHave, "Icon/Label");
        // The count stays empty until the first CreatData call fills it in.
        mLblHaveNum.text = string.Empty;
        mLblHaveNum.MakePixelPerfect();

        mItemPanel = UnityHelper.Get<UIPanel>(transform, "ItemPanel");
        Vector4 region = mItemPanel.baseClipRegion;
        // The clip height is the screen height minus fixed margins that total 392. For example, a
        // RealHeight of 1136 gives a clip height of 744.
        region.w = Config.RealHeight - 120 - 50 - 192 - 30;
        // Putting the center at minus half the height keeps the top edge of the clip area at the
        // panel origin, so the area grows downward. That matches the downward-growing box built in
        // CreatBox.
        region.y = -region.w / 2f;
        mItemPanel.baseClipRegion = region;

        mGrid = UnityHelper.Get<UIListLayoutTiled>(transform, "ItemPanel/Grid");
        // Every cell uses HeroBuffItemRenderer. Renderer events arrive in OnClickActive as an
        // event-type string plus the row's data object.
        mGrid.ItemRenderer = AssetManager.LoadAtModule("HeroBuffItemRenderer", "HeroBuff");
        mGrid.EventHandler = OnClickActive;

        // The collider sits behind the grid items and is resized by CreatBox to the number of
        // rows. The UIWidget on the same object gets the same height.
        mBox = UnityHelper.Get<BoxCollider>(transform, "ItemPanel/Box");
        mWidget = mBox.GetComponent<UIWidget>();

        mBtnSum = UnityHelper.GetButton(transform, "TopCanvas/Button/BtnSum");
        EventDelegate.Add(mBtnSum.onClick, OnClickSum);

        mBtnExplain = UnityHelper.GetButton(transform, "TopCanvas/Button/BtnExplain");
        EventDelegate.Add(mBtnExplain.onClick, OnClickExplain);

        mBtnCollect = UnityHelper.GetButton(transform, "TopCanvas/Button/BtnCollect");
        EventDelegate.Add(mBtnCollect.onClick, OnClickCollect);

        mRedDot = UnityHelper.GetSprite(mBtnCollect, "RedDot");
        // This runs before mModel and xmls are assigned and reads only GlobalModel, so the tab
        // dots are correct from the first frame.
        CheckCollectFlag();

        mModel = ModelManager.GetModel<CollectActivityModel>() as CollectActivityModel;
        // Handbook rows are cached once here. OnChangeRedDop scans them for type-3 entries.
        xmls = XmlModel.GetAll<XmlHandbook>();

        base.Start();
    }

    /// <summary>
    /// Clears the three tab dots first. If the player holds at least 8 of direct item 12093, it
    /// then checks each tab whose open level the user has reached and lights that tab's dot when
    /// any entry needs attention. Equipment and treasure entries need attention when activate or
    /// redDot is 1. Heroes need it when they are owned (is_have 1) but not activated.
    /// </summary>
    private void CheckCollectFlag()
    {
        mEquipBuffRedDot.SetActive(false);
        mHeroBuffRedDot.SetActive(false);
        mTreasureBuffRedDot.SetActive(false);
        GlobalModel model = ModelManager.GetModel<GlobalModel>() as GlobalModel;
        DirectValue direct  = model.GetDirectByID(12093);
        // A missing record or a count below 8 leaves every dot off. For example, a count of 7
        // returns here and a count of 8 goes on.
        if (direct == null || direct.num < 8)
        {
            return;
        }
        XmlOpenConditions equipConditions = XmlModel.Get<XmlOpenConditions>("EquipCollect");
        // A missing open-condition row leaves the equipment dot off. The first flagged entry is
        // enough, which is why the loop breaks.
        if (equipConditions != null && model.User.level >= equipConditions.open_point)
        {
            List<CollectInfoVO> equips = model.EquipCollect;
            for (int i = 0; i < equips.Count; i++)
            {
                if (equips[i].activate == 1 || equips[i].redDot == 1)
                {
                    mEquipBuffRedDot.SetActive(true);
                    break;
                }
            }
        }
        XmlOpenConditions heroConditions = XmlModel.Get<XmlOpenConditions>("HeroCollect");
        if (heroConditions != null && model.User.level >= heroConditions.open_point)
        {
            List<DaoHengHeroValue> heroes = model.DaohengHeroes;
            for (int i = 0; i < heroes.Count; i++)
            {
                if (heroes[i].is_have == 1 && heroes[i].activate != 1)
                {
                    mHeroBuffRedDot.SetActive(true);
                    break;
                }
            }
        }
        XmlOpenConditions treasureConditions = XmlModel.Get<XmlOpenConditions>("TreasureCollect");
        if (treasureConditions != null && model.User.level >= treasureConditions.open_point)
        {
            List<CollectInfoVO> treasures = model.TreasuresCollect;
            for (int i = 0; i < treasures.Count; i++)
            {
                if (treasures[i].activate == 1 || treasures[i].redDot == 1)
                {
                    mTreasureBuffRedDot.SetActive(true);
                    break;
                }
            }
        }
    }

    private void OnClickExplain()
    {
        onTrigger(CollectActivityEventType.ON_CLICK_Explain, null);
    }

    private void OnClickCollect()
    {
        // Sends the active tab number. The controller casts it back to int and opens the handbook
        // only for type 3.
        onTrigger(CollectActivityEventType.ON_CLICK_Collect, mShowType);
    }
    private void OnClickSum()
    {
        onTrigger(CollectActivityEventType.ON_CLICK_SUM, null);
    }

    /// <summary>
    /// Registered on all three tabs, so it runs when any tab turns on or off. If the selected tab's
    /// open level is above the user level, it shows the alert and calls OnSetFalg, which reselects
    /// the tab for the unchanged mShowType. It returns before anything is rebuilt. Otherwise it
    /// records the tab, rebuilds the list and picks the collect-button sprite. It then refreshes
    /// the dots, and InvalidNow leads to CommitData.
    /// </summary>
    private void OnChangeTab()
    {
        if (mTabHeroBuff.value)
        {           
            XmlOpenConditions xmlOpenconditions = XmlModel.Get<XmlOpenConditions>("HeroCollect");
            // Strictly greater means a user exactly at the open level may enter. For example, an
            // open_point of 30 with a user level of 30 passes.
            if(xmlOpenconditions.open_point > GlobalModel.GetUser().level)
            {
                LabelAlert.Show(xmlOpenconditions.name + xmlOpenconditions.point_out);
                OnSetFalg();
                return;
            }
            mShowType = 1;
            CreatData("hero");
            mBtnCollect.normalSprite = "Handbook_btn_D";
        }
        if (mTabEquipBuff.value)
        {
            XmlOpenConditions xmlOpenconditions = XmlModel.Get<XmlOpenConditions>("EquipCollect");
            if(xmlOpenconditions.open_point > GlobalModel.GetUser().level)
            {
                LabelAlert.Show(xmlOpenconditions.name + xmlOpenconditions.point_out);
                OnSetFalg();
                return;
            }
            mShowType = 2;
            CreatData("item");
            mBtnCollect.normalSprite = "Handbook_btn_D";
        }
        if (mTabTreasureBuff.value)
        {
            XmlOpenConditions xmlOpenconditions = XmlModel.Get<XmlOpenConditions>("TreasureCollect");
            if(xmlOpenconditions.open_point > GlobalModel.GetUser().level)
            {
                LabelAlert.Show(xmlOpenconditions.name + xmlOpenconditions.point_out);
                OnSetFalg();
                return;
            }
            mShowType = 3;
            CreatData("treasure");
            // The treasure tab uses the Handbook_btn sprite; the other two tabs use
            // Handbook_btn_D.
            mBtnCollect.normalSprite = "Handbook_btn";
        }
        OnChangeRedDop();
        InvalidNow();
    }

    /// <summary>
    /// Makes each tab's toggle value and its toggled objects match mShowType. A refused tab is
    /// therefore deselected and the previously shown tab's content comes back.
    /// </summary>
    private void OnSetFalg()
    {
        UIToggledObjects obj = mTabTreasureBuff.GetComponent<UIToggledObjects>();
        obj.Set(false);   
        obj = mTabHeroBuff.GetComponent<UIToggledObjects>();
        obj.Set(mShowType == 1);
        mTabHeroBuff.value = mShowType == 1;
        obj = mTabEquipBuff.GetComponent<UIToggledObjects>();
        obj.Set(mShowType == 2);
        mTabEquipBuff.value = mShowType == 2;
        obj = mTabTreasureBuff.GetComponent<UIToggledObjects>();
        obj.Set(mShowType == 3);
        mTabTreasureBuff.value = mShowType == 3;
    }

    /// <summary>
    /// Handles renderer events by type string. CLICK_HERO remembers the entry in mCollectInfoVO or
    /// mDaoHengData, depending on its runtime type, and opens HeroBuffAlert. DropSearch looks up
    /// the XmlDropSearch row by hero_id or item id and opens the drop-search chart. BUFF_UP
    /// remembers the entry and opens the upgrade popup.
    /// </summary>
    private void OnClickActive(string type, object data)
    {
        if (type == HeroBuffItemRenderer.CLICK_HERO)
        {
            if(data is CollectInfoVO)
            {
                mCollectInfoVO = (CollectInfoVO)data;
                HeroBuffAlert.Show(mCollectInfoVO);
            }

            if(data is DaoHengHeroValue)
            {
                mDaoHengData = (DaoHengHeroValue)data;
                HeroBuffAlert.Show(mDaoHengData);
            }
        }

        if(type == "DropSearch")
        {
            ChartVO vo = new ChartVO();
            if(data is DaoHengHeroValue)
            {
                vo.dropSearch = XmlModel.Get<XmlDropSearch>(((DaoHengHeroValue)data).hero_id);
            }

            if(data is CollectInfoVO)
            {
                vo.dropSearch = XmlModel.Get<XmlDropSearch>(((CollectInfoVO)data).id);
            }

            
            ChartDropSearchController.Show(vo.dropSearch.id);
        }

        if (type == HeroBuffItemRenderer.BUFF_UP)
        {
            // BUFF_UP expects a CollectInfoVO; the direct cast throws for any other data.
            mCollectInfoVO = (CollectInfoVO)data;
            EquipBuffUpController.Show(data);
        }
    }

    /// <summary>
    /// Runs after a successful activation. The runtime type of mData decides which list is updated:
    /// a hero list sets activate to 1 on the shared hero entry. An equipment or treasure list sets
    /// activate to 2 and level to 1 in both the equipment and the treasure list wherever the
    /// remembered id appears. It then clears the lineup attribute cache and rebuilds the grid data.
    /// </summary>
    public void OnGetActivationItemResule()
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>() as GlobalModel;
        if(mDaoHengData != null && mData is List<DaoHengHeroValue>)
        {
            DaoHengHeroValue heroV = model.GetDaohengHeroByID(mDaoHengData.hero_id);
            if(heroV != null)
            {
                heroV.activate = 1;
            }
        }
        if (mCollectInfoVO != null && mData is List<CollectInfoVO>)
        {
            CollectInfoVO vo = model.GetEquipCollectByID(mCollectInfoVO.id);
            if(vo != null)
            {
                vo.activate = 2;
                vo.level = 1;
            }
            CollectInfoVO vo2 = model.GetTreasuresCollectByID(mCollectInfoVO.id);
            if(vo2 != null)
            {
                vo2.activate = 2;
                vo2.level = 1;
            }            
        }
        HeroHelper.InvalidateLineupHeroAttrbuteCache();
        OnCreateItemData();
    }

    /// <summary>
    /// Rebuilds mData for the current list kind. Heroes use "hero", and the others use the type
    /// that CreatData stamped on mCollectInfoVO ("item" or "treasure"). It then walks the
    /// ListCollection from the last CommitData and calls UpdateItem on the matching entry so its
    /// cell redraws. Nothing here calls InvalidNow. For a CollectInfoVO list, mCollectInfoVO must
    /// already be set or the type lookup throws.
    /// </summary>
    public void OnCreateItemData()
    {
        if(mData is List<DaoHengHeroValue>)
        {
            CreatData("hero");            
        }

        if(mData is List<CollectInfoVO>)
        {
            CreatData(mCollectInfoVO.type);
        }
        for (int i = 0; i < mListCollection.Count; i++)
        {
            if (mListCollection[i] is CollectInfoVO)
            {
                CollectInfoVO vo = (CollectInfoVO)mListCollection[i];
                if(vo.id == mCollectInfoVO.id)
                {
                    // UpdateItem receives the remembered object rather than the list element with
                    // the same id.
                    vo = mCollectInfoVO;
                    mGrid.DataProvider.UpdateItem(vo);
                }
            }
            if (mListCollection[i] is DaoHengHeroValue)
            {
                DaoHengHeroValue vo = (DaoHengHeroValue)mListCollection[i];
                // Hero entries are matched by hero_id, so mDaoHengData must be set whenever the
                // collection contains hero entries.
                if (vo.hero_id == mDaoHengData.hero_id)
                {
                    vo = mDaoHengData;
                    mGrid.DataProvider.UpdateItem(vo);
                }
            }
        }

        mModel.DoOpenCollectHandbookDetail();
    }

    /// <summary>
    /// Five items fit in a row and each row is 220 units high; the box is 640 wide and centered
    /// below the origin. For example, 12 items give 12 % 5 = 2, so 12 / 5 = 2 plus one is 3 rows, a
    /// height of 660 and a center y of -330. Ten items give exactly 2 rows, and an empty list gives
    /// a height of 0.
    /// </summary>
    private void CreatBox(ListCollection list)
    {
        int row;
        if (list.Count % 5 > 0)
        {
            row = Mathf.FloorToInt(list.Count / 5) + 1;
        }
        else
        {
            row = Mathf.FloorToInt(list.Count / 5);
        }
        mBox.size = new Vector2(640, row * 220);
        mBox.center = new Vector2(0, -mBox.size.y / 2);
        mWidget.height = (int)mBox.size.y;
    }

    private List<XmlHandbook> xmls;
    /// <summary>
    /// Copies the GlobalModel list for "hero", "item" or "treasure" into a new List. The entries
    /// are reference types, since they are assigned through the indexer, so the need_num, sliver,
    /// buff, level and type written here land on GlobalModel's shared objects. An unknown type
    /// leaves mData unchanged but still refreshes the owned-count label.
    /// </summary>
    private void CreatData(string type)
    {
        GlobalModel model = ModelManager.GetModel<GlobalModel>() as GlobalModel;
        if (type == "hero")
        {
            List<DaoHengHeroValue> daoHengs = new List<DaoHengHeroValue>(model.DaohengHeroes);
            for (int i = 0; i < daoHengs.Count; i++)
            {
                DaoHengHeroValue value = daoHengs[i];

                // Hero config is split on ':'. Part 0 is "attributeId,value", and parts 1 and 2
                // are "x,id,amount" costs. For example, "5,100:1,12093,20:1,99901,500" gives
                // need_num 20 and sliver 500.
                string[] strs1 = XmlModel.Get<XmlHero>(value.hero_id).list_attribute.Split(':');
                if (strs1.Length > 1)
                {
                    string[] attcStr = strs1[1].Split(',');
                    int num = int.Parse(attcStr[1]);
                    if (num == 12093)
                    {
                        int having = int.Parse(attcStr[2]);
                        daoHengs[i].need_num = having;
                    }
                    string[] attcStr2 = strs1[2].Split(',');
                    int num2 = int.Parse(attcStr2[1]);
                    if (num2 == 99901)
                    {
                        int having = int.Parse(attcStr2[2]);
                        daoHengs[i].sliver = having;
                    }    
                }
                
                string[] attStr = strs1[0].Split(',');
                int f = int.Parse(attStr[0]);
                XmlNumericBaseCell xml = XmlModel.Get<XmlNumericBaseCell>(f);
                string add = string.Empty;
                // num_type 1 shows the bare number and num_type 2 appends "%". Any other type
                // leaves add empty, so the buff reads as display followed by "+".
                if (xml.num_type == 1)
                {
                    add = int.Parse(attStr[1]).ToString(); 
                }
                else if (xml.num_type == 2)
                {
                    add = int.Parse(attStr[1]) + "%";
                }
                value.buff = (xml.display + "+" + add);
            }
            mData = daoHengs;
        }
        if (type == "item")
        {
            List<CollectInfoVO> vos = new List<CollectInfoVO>(model.EquipCollect);
            for (int i = 0; i < vos.Count; i++)
            {
                CollectInfoVO value = vos[i];

                // Equipment costs sit in list_attribute4, split on '|'. Part 0 carries the 12093
                // amount and part 1 the 99901 amount, each in the form "x,id,amount".
                string[] strs1 = XmlModel.Get<XmlItemArm>(value.id).list_attribute4.Split('|');
                if (strs1.Length > 1)
                {
                    string[] attcStr = strs1[0].Split(',');

                    int num = int.Parse(attcStr[1]);
                    if (num == 12093)
                    {
                        int having = int.Parse(attcStr[2]);
                        vos[i].need_num = having;
                    }
                    string[] attcStr2 = strs1[1].Split(',');
                    int num2 = int.Parse(attcStr2[1]);
                    if (num2 == 99901)
                    {
                        int having = int.Parse(attcStr2[2]);
                        vos[i].sliver = having;
                    }     
                }
                
                string[] attStr = XmlModel.Get<XmlItemArm>(value.id).list_attribute3.Split(',');
                int f = int.Parse(attStr[0]);
                XmlNumericBaseCell xml = XmlModel.Get<XmlNumericBaseCell>(f);
                // Only num_type 1 contributes a value. Other types keep add at 0 and show "+0".
                int add = 0;
                if (xml.num_type == 1)
                {
                    add = int.Parse(attStr[1]);
                }
                // A level of 0 is raised to 1 on the shared entry, so an unactivated item still
                // shows its level-1 buff.
                if(value.level == 0)
                {
                    value.level = 1;
                }
                // The buff scales linearly with level. For example, a base of 50 at level 3 shows
                // "+150".
                value.buff = (xml.display + "+" + add * value.level);
                // The type stamp lets OnCreateItemData rebuild the same list later from
                // mCollectInfoVO.
                value.type = "item";
            }
            mData = vos;
        }
        if (type == "treasure")
        {
            List<CollectInfoVO> vos = new List<CollectInfoVO>(model.TreasuresCollect);
            for (int i = 0; i< vos.Count; i++)
            {
                CollectInfoVO value = vos[i];

                // Treasure costs use list_attribute2 in the same '|'-separated layout as
                // equipment.
                string[] strs1 = XmlModel.Get<XmlItemTreasure>(value.id).list_attribute2.Split('|');
                if (strs1.Length > 1)
                {
                    string[] attcStr = strs1[0].Split(',');
                    int num = int.Parse(attcStr[1]);
                    if (num == 12093)
                    {
                        int having = int.Parse(attcStr[2]);
                        vos[i].need_num = having;
                    }   
                    string[] attcStr2 = strs1[1].Split(',');
                    int num2 = int.Parse(attcStr2[1]);
                    if (num2 == 99901)
                    {
                        int having = int.Parse(attcStr2[2]);
                        vos[i].sliver = having;
                    }
                }

                string[] attStr = XmlModel.Get<XmlItemTreasure>(value.id).list_attribute1.Split(',');
                int f = int.Parse(attStr[0]);
                XmlNumericBaseCell xml = XmlModel.Get<XmlNumericBaseCell>(f);
                string add = string.Empty;
                if (xml.num_type == 1)
                {
                    add = int.Parse(attStr[1]).ToString();
                }
                else if (xml.num_type == 2)
                {
                    add = int.Parse(attStr[1]) + "%";
                }
                // Field 1 of add_attribute is the per-level increment added to the base value.
                string[] strs = XmlModel.Get<XmlItemTreasure>(value.id).add_attribute.Split(',');
                // Levels 0 and 1 both give 0 steps. For example, a base of "10%" with an increment
                // of 2 at level 4 gives 10 + 3 × 2 = 16, shown as "+16%".
                int lv = Mathf.Max(value.level - 1, 0);
                // The level step is added to the numeric part of add, and a "%" suffix is kept.
                int baseAdd = add.Length == 0 ? 0 : int.Parse(add.TrimEnd('%'));
                value.buff = (xml.display + "+" + (baseAdd + lv * int.Parse(strs[1])) + (add.EndsWith("%") ? "%" : string.Empty));
                value.type = "treasure";
            }
            mData = vos;
        }

        // The owned count of direct item 12093 falls back to 0 when there is no record.
        DirectValue direct = model.GetDirectByID(12093);
        int num3 = 0;
        if (direct != null)
        {
            num3 = direct.num;
        }
        mLblHaveNum.text = "[01fd30]" + num3;
        mLblHaveNum.MakePixelPerfect();
    }

    /// <summary>
    /// Runs after InvalidNow. It wraps mData in a new ListCollection, hands it to the grid, springs
    /// the panel toward y = -280 at strength 35 and sizes the scroll box to the new row count. A
    /// null mData leaves the grid as it was.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            if(mData is List<DaoHengHeroValue>)
            {
                List<DaoHengHeroValue> list = (List<DaoHengHeroValue>)mData;  
                mListCollection = new ListCollection(list);              
            }
            if(mData is List<CollectInfoVO>)
            {
                List<CollectInfoVO> list = (List<CollectInfoVO>)mData;
                mListCollection = new ListCollection(list);
            }

            mGrid.DataProvider = mListCollection;
            SpringPanel.Begin(mItemPanel.gameObject, new Vector3(0,-280), 35);
            CreatBox(mListCollection);
        }
    }

    /// <summary>
    /// Clears the collect-button dot and the treasure tab dot, then recomputes the tab dots through
    /// CheckCollectFlag. Each type-3 handbook marked true in TypeActivate lights the treasure tab
    /// dot. The collect-button dot is lit only while the treasure tab is selected, which matches
    /// the controller opening the handbook only for type 3.
    /// </summary>
    public void OnChangeRedDop()
    {       
        Dictionary<int, bool> redDotDic = mModel.TypeActivate;
        mRedDot.gameObject.SetActive(false);
        mTreasureBuffRedDot.SetActive(false);
        CheckCollectFlag();       
        for(int i = 0; i < xmls.Count; i++)
        {
            if(xmls[i].type == 3 && redDotDic.ContainsKey(xmls[i].id) && redDotDic[xmls[i].id])
            {
                mTreasureBuffRedDot.SetActive(true);
                if (mTabHeroBuff.value)
                {
                    mRedDot.gameObject.SetActive(false);
                }
                else if (mTabEquipBuff.value)
                {
                    mRedDot.gameObject.SetActive(false);
                }
                else if(mTabTreasureBuff.value)
                {
                    mRedDot.gameObject.SetActive(true);
                }
            }           
        }

    }
}
