/*
 * Shows a popup with another player's battle lineup, fetched by user id. Show stores the id in a
 * static field and instantiates the prefab; Start builds the view, asks the shared
 * CheckFormationModel for the lineup and registers callbacks that the model calls as each request
 * succeeds. Head clicks either request tactics, stone or collection data or center the body
 * carousel on a hero. Each centering step updates the selected hero in the model, then clears and
 * refills the equip, treasure, genuine and attribute panels from that selection. A separate
 * partner view is built when opened and destroyed when left.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CheckFormationPopup : MonoBehaviour {
    /// <summary>
    /// Static so that Show can hand the id to the instance before its Start runs; every later
    /// request in this popup reads it.
    /// </summary>
    private static int mUserId;
	private UIListContent mListContent;
	private UICenterOnChild mCenterOnChild;
	/// <summary>
	/// One renderer per real hero built by CreateBody, in DataProvider order; GetBodyRenderer
	/// searches it by reference equality on Data.
	/// </summary>
	private List<UICheckFormationBodyItemRenderer> mBodys;
	/// <summary>
	/// Equip and treasure slots found under heroEquip; GetCellRenderer picks one by GameObject
	/// name, and the entry effect reads them in pairs.
	/// </summary>
	private UIFormationBaseCellRenderer[] mCells;
	/// <summary>
	/// Stays null until CreateHeroGenuines runs, and UpdateGenuineCellRender and ClearInfomation
	/// check for that.
	/// </summary>
	private UIFormationGenuineItemRenderer[] mGenuineCells;
    private FormationAttributeController mAttribute;
	private List<GameObject> mPartnerHeroHeads;
	private List<GameObject> mPartnerUnions;
	private UIGrid mPartnerHeroGrid;
	private UIGrid mUnionGrid;
	private UIGrid mGenuineGrid;

	private UISprite mStarsBg;

	private CheckFormationModel mCheckFormationModel;
    private GlobalModel mGlobalModel;
	/// <summary>
	/// Set once the genuine cells exist, so the toggle builds them only the first time and just
	/// replays the entry effect later.
	/// </summary>
	private bool isCreateGenuine = false;

    /// <summary>
    /// 阵法
    /// </summary>
    public UIScrollView heroHeadScrollView;
    public GameObject heroPanel;
    /// <summary>
    /// 设计
    /// </summary>
    public GameObject designPanel;
    public GameObject headView;
    public GameObject heroAttribute;
	/// <summary>
	/// 身体，用于切换镇法中的武将
	/// </summary>
	public GameObject heroBody;
	/// <summary>
	/// 装备
	/// </summary>
	public GameObject heroEquip;
	/// <summary>
	/// 真传
	/// </summary>
	public GameObject heroGenuine;
	private GameObject mHeroPartner;
	/// <summary>
	/// 镇法上阵组合
	/// </summary>
	public GameObject partnerUnion;
	/// <summary>
	/// 镇法上阵武将
	/// </summary>
	public GameObject partnerHero;
	public GameObject heroStars;

	public UIButton enterPartner;
	public UIButton genuineOrEquip;
	public UIButton closeCheckFormation;
	public UISprite genuine;
	public UISprite bottom;

    /// <summary>
    /// Target position for the head scroll view; y and z stay fixed, and OnClickHead and
    /// ScrollerHeroHead change only x before starting a SpringPanel.
    /// </summary>
    private Vector3 mVecHeadScrollerView;

    private GameObject mCollection;
    private UIGrid mCollectionGrid;
    private UISprite mBackground;
    private UISprite mCollectionBottom;
    private UIButton mBackCollection;

	/// <summary>
	/// Set while an entry tween runs, so a second toggle during the 0.3 second slide does not shift
	/// cells a second time.
	/// </summary>
	private bool mIsShowingEntryEffect = false;

    private List<UICollectionDetailItemRenderer> mCollectionItems;
    void Start() {
        InitView();
        InitEvent();
    }

    // Update is called once per frame
    void Update() {
    }

    void Awake() {
    }

    /// <summary>
    /// Removes the four handlers added in InitEvent, so the model stops calling methods of this
    /// destroyed popup.
    /// </summary>
    void OnDestroy() {
        if (mCheckFormationModel != null) {
            mCheckFormationModel.RemoveObserver("CheckOthersFormationSucceed", OnCheckOthersFormationSucceed);
            mCheckFormationModel.RemoveObserver("CheckOthersFormationCollectionSucceed", OnCheckOthersFormationCollectionSucceed);
            mCheckFormationModel.RemoveObserver("CheckOthersTacticsSucceed", OnCheckOthersTacticsSucceed);
            mCheckFormationModel.RemoveObserver("CheckOthersStoneSucceed", OnCheckOthersStoneSucceed);
        }
    }

    /// <summary>
    /// Order matters here: Layout and AddEventHandler run last because they use mCells,
    /// mCenterOnChild and mBackCollection, which are found above.
    /// </summary>
    private void InitView() {
		mHeroPartner = UnityHelper.GetObject(transform, "Lineup/FormationPartner");
        mCenterOnChild = heroBody.GetComponentInChildren<UICenterOnChild>();
        mCells = heroEquip.GetComponentsInChildren<UIFormationBaseCellRenderer>();
        mAttribute = heroAttribute.GetComponentInChildren<FormationAttributeController>();
        mPartnerHeroHeads = new List<GameObject>();
        mPartnerUnions = new List<GameObject>();
        mStarsBg = UnityHelper.Get<UISprite>(heroStars, "HeroStarsBg");

        mListContent = headView.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("CheckFormationHeadItemRenderer", "CheckFormation");
        mListContent.eventHandler = OnClickHead;

        mVecHeadScrollerView = new Vector3(-21, -57, 0);
        mBodys = new List<UICheckFormationBodyItemRenderer>();

        mCollectionItems = new List<UICollectionDetailItemRenderer>();
        mCollection = UnityHelper.GetObject(transform, "Collection");
        mBackground = UnityHelper.GetSprite(mCollection, "Background");
        mCollectionGrid = UnityHelper.Get<UIGrid>(mCollection, "Grid");
        mCollectionBottom = UnityHelper.GetSprite(mCollection, "Bottom");
        mBackCollection = UnityHelper.GetButton(mCollection, "Bottom/Back");
        // Places the collection panel relative to screen height; with RealHeight 1136 the grid
        // sits at y -518, the bottom bar at -1133 and the background is 968 high.
        mCollectionGrid.transform.localPosition = new Vector3(0, -Config.RealHeight/2+50, 0);
        mCollectionBottom.transform.localPosition = new Vector3(0, -Config.RealHeight+3, 0);

        GameObject item = AssetManager.LoadAtModule("CollectionDetailItemRenderer", "CheckFormation");
        // Exactly three collection renderers, typed 1 to 3;
        // OnCheckOthersFormationCollectionSucceed loops over the same three indexes.
        for (int i = 0; i < 3; ++i) {
            GameObject go = Instantiate(item) as GameObject;
            go.transform.parent = mCollectionGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            UICollectionDetailItemRenderer collection = go.GetComponent<UICollectionDetailItemRenderer>();
            collection.type = i + 1;
            mCollectionItems.Add(collection);
        }
        mCollectionGrid.repositionNow = true;

        GameObject root = AssetManager.LoadAtCommon("Form");
        mBackground.atlas = root.GetComponent<UIAtlas>();
        mBackground.spriteName = "Bg_zijiemian";
        mBackground.transform.localPosition = new Vector3(0, -45, 0);
        mBackground.height = (int)(Config.RealHeight - 168);

        Layout();
        AddEventHandler();
    }

    /// <summary>
    /// The first formation request is sent here with the id stored by Show; its result arrives
    /// through OnCheckOthersFormationSucceed.
    /// </summary>
    private void InitEvent() {
        mCheckFormationModel = ModelManager.GetModel<CheckFormationModel>();
        mCheckFormationModel.DoCheckOthersFormation(mUserId);
        mCheckFormationModel.AddObserver("CheckOthersFormationSucceed", OnCheckOthersFormationSucceed);
        mCheckFormationModel.AddObserver("CheckOthersFormationCollectionSucceed", OnCheckOthersFormationCollectionSucceed);
        mCheckFormationModel.AddObserver("CheckOthersTacticsSucceed", OnCheckOthersTacticsSucceed);
        mCheckFormationModel.AddObserver("CheckOthersStoneSucceed", OnCheckOthersStoneSucceed);
    }

    /// <summary>
    /// Fills the head list first, because CreateBody iterates over mListContent.DataProvider; the
    /// panel updates then read the model's selected hero.
    /// </summary>
    private void OnCheckOthersFormationSucceed(object data) {
        mListContent.DataProvider = mCheckFormationModel.GetLineupHeroes();
        CreateBody();
        UpdateEquipCellRender();
        UpdateTreasureCellRender();
        UpdateAttribute();
    }

    /// <summary>
    /// All three renderers get the same value object; userLevel is taken from the first lineup
    /// entry's hero level before the panel is shown.
    /// </summary>
    private void OnCheckOthersFormationCollectionSucceed(object data) {
        CheckFormationCollectionValue collectionValue = data as CheckFormationCollectionValue;
        collectionValue.userLevel = mCheckFormationModel.checkFormationValue.upform[0].hero_level;
        for (int i = 0; i < 3; i++) {
            mCollectionItems[i].Data = collectionValue;
        }
        mCollection.SetActive(true);
    }

    private void OnCheckOthersTacticsSucceed(object data) {
        TacticsCheckOthersPopup.Show(data as TacticsValue, mUserId);
    }

    private void OnCheckOthersStoneSucceed(object data) {
        StoneCheckOthersPopup.Show(data as List<StoneValue>, mUserId, mCheckFormationModel.checkFormationValue.upform[0].hero_level);
    }

	/// <summary>
	/// Positions panels from the screen height; with RealHeight 1136 the attribute panel sits at y
	/// -926 and the equip grid rows are about 180 apart.
	/// </summary>
	void Layout() {
        heroAttribute.transform.localPosition = new Vector3(0, 210 - Config.RealHeight, 0);
        heroBody.transform.localPosition = new Vector3(0, 0 - Config.RealHeight / 2, 0);
        heroEquip.transform.localPosition = new Vector3(0, 3 - Config.RealHeight / 2, 0);
        heroGenuine.transform.localPosition = new Vector3(0, -Config.RealHeight / 2, 0);
        heroStars.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 / 2 - 20, 0);
        closeCheckFormation.transform.localPosition = new Vector3(0, -Config.RealHeight + 40, 0);
        bottom.transform.localPosition = new Vector3(0, -Config.RealHeight, 0);
        UIGrid g = heroEquip.GetComponent<UIGrid>();
        g.cellHeight = Config.RealHeight / 6.3f;
        g.repositionNow = true;
        UIGrid u = heroGenuine.GetComponent<UIGrid>();
        u.cellHeight = Config.RealHeight / 8.3f;
    }

    /// <summary>
    /// Each equip or treasure cell opens its own detail popup through OnClickCell.
    /// </summary>
    void AddEventHandler() {
        mCenterOnChild.onCenter = OnCenterFinished;
        EventDelegate.Add(enterPartner.onClick, OnClickEnterPantner);
        EventDelegate.Add(genuineOrEquip.onClick, OnClickGenuineOrEquip);
        EventDelegate.Add(closeCheckFormation.onClick, OnClickCloseCheckFormation);
        EventDelegate.Add(mBackCollection.onClick, OnClickBackCollection);
        for (int i = 0; i < mCells.Length; ++i) {
            UIEventListener.Get(mCells[i].gameObject).onClick = OnClickCell;
        }
    }

    private void OnClickBackCollection() {
        mCollection.SetActive(false);
    }

    void OnClickCloseCheckFormation() {
        Destroy(gameObject);
    }

    /// <summary>
    /// 单即头像点击
    /// </summary>
    /// <param name="type">目前是hero</param>
    /// <param name="data">数据</param>
    void OnClickHead(string type, object data) {
        FormationItemValue value = data as FormationItemValue;
        if (value.isTactics) {
            if (value.isLockTactics) {
                LabelAlert.Show("需要" + 42 + "級開放");
            } else {
                mCheckFormationModel.DoCheckOthersTactics(mUserId);
                mVecHeadScrollerView.x = -110 * (mListContent.DataProvider.Count - 3 + 1 - 4) - 65;
                SpringPanel.Begin(heroHeadScrollView.panel.cachedGameObject, mVecHeadScrollerView, 10);
            }
        } else if (value.isStone) {
            if (value.isLockStone) {
                LabelAlert.Show("需要" + 42 + "級開放");
            } else {
                mCheckFormationModel.DoCheckOthersStone(mUserId);
                mVecHeadScrollerView.x = -110 * (mListContent.DataProvider.Count - 3 + 2 - 4) - 65;
                SpringPanel.Begin(heroHeadScrollView.panel.cachedGameObject, mVecHeadScrollerView, 10);
            }
        } else if (value.isCollection) {
            if (value.isLockCollection) {
                LabelAlert.Show("需要" + 38 + "級開放");
            } else {
                mCheckFormationModel.DoCheckOthersCollection(mUserId);
                mVecHeadScrollerView.x = -110 * (mListContent.DataProvider.Count - 3 + 3 - 4) - 10;
                SpringPanel.Begin(heroHeadScrollView.panel.cachedGameObject, mVecHeadScrollerView, 10);
            }
        } else {
            // An ordinary hero head centers the carousel on its body; OnCenterFinished then does
            // the panel refresh.
            UICheckFormationBodyItemRenderer bodyRenderer = GetBodyRenderer(value);
            if (bodyRenderer != null) {
                mCenterOnChild.CenterOn(bodyRenderer.transform);
            }
        }
    }
    /// <summary>
    /// The cell's concrete renderer type picks the popup; empty cells, whose Data is null, open
    /// nothing.
    /// </summary>
    private void OnClickCell(GameObject go) {
        UIFormationBaseCellRenderer baseCell = go.GetComponent<UIFormationBaseCellRenderer>();
        if (baseCell is UIFormationEquipCellRenderer) {
            EquipValue equipValue = baseCell.Data as EquipValue;
            if (equipValue != null) {
                EquipPopup.Show(equipValue, "Back", null, EquipPopup.Type.Other);
            }
        } else if (baseCell is UIFormationTreasureCellRenderer) {
            TreasureValue treasureValue = baseCell.Data as TreasureValue;
            if (treasureValue != null) {
                TreasurePopup.Show(treasureValue, "Confirm");
            }
        }
    }
	/// <summary>
	/// Runs after the carousel settles. A centered body whose Data is already the selected hero is
	/// ignored, so re-centering does not rebuild the panels. Otherwise the selection changes before
	/// ClearInfomation and the updates, because they all read selectHero. Clearing first matters,
	/// since the updates fill only slots that have items and would leave the previous hero's items
	/// in the rest.
	/// </summary>
	void OnCenterFinished(GameObject go) {
		GameObject g = mCenterOnChild.centeredObject;
		UICheckFormationBodyItemRenderer b = g.GetComponent<UICheckFormationBodyItemRenderer>();
        if (b != null && b.Data != mCheckFormationModel.selectHero) {
            FormationItemValue value = b.Data as FormationItemValue;
            mCheckFormationModel.UpdateSelected(value);
            ScrollerHeroHead(value.hpos);
            ClearInfomation();
            UpdateEquipCellRender();
            UpdateTreasureCellRender();
            UpdateGenuineCellRender();
            UpdateAttribute();
        } else if (b == null) {
            // With no body renderer centered, the last list entry is passed to UpdateSelected, the
            // equip and attribute panels are hidden and selectHero is then set to null.
            mCheckFormationModel.UpdateSelected((FormationItemValue)mListContent.DataProvider[mListContent.DataProvider.Count - 1]);
            heroEquip.SetActive(false);
            heroAttribute.SetActive(false);
            mCheckFormationModel.selectHero = null;
        }
    }

    /// <summary>
    /// Keeps the selected head visible. With 10 items and pos 5, x = -110*1-10 = -120; pos 7, equal
    /// to Count-3, gives -110*3-65 = -395. For other positions x only moves right up to
    /// -110*(pos-1)+40: for pos 2 the limit is -70, so an x of -230 becomes -70.
    /// </summary>
    void ScrollerHeroHead(int pos) {
        if (pos >= 4 && pos < mListContent.DataProvider.Count - 3) {
            mVecHeadScrollerView.x = -110 * (pos - 4) - 10;
        } else if (pos >= 4 && pos == mListContent.DataProvider.Count - 3) {
            mVecHeadScrollerView.x = -110 * (pos - 4) - 65;
        } else if (mVecHeadScrollerView.x < -110 * (pos - 1) + 40) {
            mVecHeadScrollerView.x = -110 * (pos - 1) + 40;
        }
        SpringPanel.Begin(heroHeadScrollView.panel.cachedGameObject, mVecHeadScrollerView, 10);
    }


    /// <summary>
    /// Reads the computed stats from GetCheckHeroValue and static data from XmlHero. Level text is
    /// the hero level over the main hero level, e.g. "35/40". The star background name is built
    /// from quality, e.g. qua 3 gives "stars_bg_3"; with no hero it falls back to "stars_bg_1" and
    /// the other fields are left as they are.
    /// </summary>
    public void UpdateAttribute() {
        CheckFormationHeroValue value = mCheckFormationModel.GetCheckHeroValue();
        FormationItemValue formationValue = mCheckFormationModel.selectHero;
        XmlHero xmlHero = XmlModel.Get<XmlHero>(value.hero_id);
		if (formationValue.hero != null) {
            mAttribute.SetHeroName(formationValue.hero.hero_name, formationValue.hero.qua);
            mAttribute.SetReliveLevel(formationValue.hero.relive_level);
            mAttribute.SetAwakeLevel(formationValue.hero.awaken_lv);
            mAttribute.SetLevel(formationValue.hero.hero_level + "/" + mCheckFormationModel.MainHero().hero_level);
            mAttribute.SetQualifications(xmlHero.qualifications);
            mAttribute.SetHP(value.hp);
            mAttribute.SetDamage(value.attack);
            mAttribute.SetPhyDefend(value.physical_defend);
            mAttribute.SetMagDefend(value.magic_defend);
            mAttribute.SetUnion(mCheckFormationModel.GetHeroUnion());
            mStarsBg.spriteName = "stars_bg_" + formationValue.hero.qua;
        } else {
            mStarsBg.spriteName = "stars_bg_1";
        }
    }
    /// <summary>
    /// Each equip goes to the cell named "Equip" plus its minor type, e.g. minor_type 2 goes to
    /// "Equip2". UpdateSuitEffect runs after the loop because it scans every cell.
    /// </summary>
    public void UpdateEquipCellRender() {
        FormationItemValue selectFormationHero = mCheckFormationModel.selectHero;
		if (selectFormationHero.hero != null) {
            List<EquipValue> itemDatas = mCheckFormationModel.GetEquipsByHPos(selectFormationHero.hero.hpos);
            for (int j = 0; j < itemDatas.Count; ++j) {
                XmlItemArm item = XmlModel.Get<XmlItemArm>(itemDatas[j].item_id);
                UIFormationBaseCellRenderer r = GetCellRenderer(item.minor_type);
                r.Data = itemDatas[j];
            }
            UpdateSuitEffect();
        }
    }
    /// <summary>
    /// Uses the same "Equip" naming as equips; a treasure whose minor type has no matching cell is
    /// skipped.
    /// </summary>
    public void UpdateTreasureCellRender() {
        FormationItemValue selectFormationHero = mCheckFormationModel.selectHero;
		if (selectFormationHero.hero != null) {
            List<TreasureValue> itemDatas = mCheckFormationModel.GetTreasuresByHPos(selectFormationHero.hero.hpos);
            for (int j = 0; j < itemDatas.Count; ++j) {
                XmlItemTreasure itemTreasure = XmlModel.Get<XmlItemTreasure>(itemDatas[j].item_id);
                UIFormationBaseCellRenderer r = GetCellRenderer(itemTreasure.minor_type);
                if (r != null) {
                    r.Data = itemDatas[j];
                }
            }
        }
    }
	/// <summary>
	/// Genuine positions are 1-based: position 3 fills mGenuineCells[2]. The existing value object
	/// keeps its other fields; only its genuine is replaced and it is assigned back to the
	/// renderer.
	/// </summary>
	public void UpdateGenuineCellRender() {
		if (mGenuineCells == null) {
			return;
		}

		FormationItemValue selectFormationHero = mCheckFormationModel.selectHero;
		if (selectFormationHero.hero != null) {
			List<GenuineValue> itemDatas = mCheckFormationModel.GetGenuinesByHPos(selectFormationHero.hero.hpos);
			for (int j = 0; j < itemDatas.Count; ++j) {
				UIFormationGenuineItemRenderer r = mGenuineCells[itemDatas[j].position - 1];
				FormationGenuineItemValue value = r.Data as FormationGenuineItemValue;
				value.genuine = itemDatas[j];
				r.Data = value;
			}
		}
	}
    UICheckFormationBodyItemRenderer GetBodyRenderer(FormationItemValue value) {
        for (int i = 0; i < mBodys.Count; ++i) {
            if (mBodys[i].Data == value) {
                return mBodys[i];
            }
        }
        return null;
    }
    /// <summary>
    /// Matches on the GameObject name, so renaming a slot in the prefab stops items from reaching
    /// it.
    /// </summary>
    UIFormationBaseCellRenderer GetCellRenderer(int type) {
        for (int i = 0; i < mCells.Length; ++i) {
            if (mCells[i].name == "Equip" + type) {
                return mCells[i];
            }
        }
        return null;
    }

	/// <summary>
	/// Runs once, on the first switch to the genuine panel. mGenuineCells is collected only after
	/// all items are instantiated. onReposition plays the entry effect once the grid has laid them
	/// out. The final update fills the cells for the currently selected hero.
	/// </summary>
	private void CreateHeroGenuines() {
		mCheckFormationModel.InitGenuineItemData();
		mGenuineGrid = heroGenuine.GetComponentInChildren<UIGrid>();
		GameObject item = AssetManager.LoadAtModule("FormationGenuineItemRenderer", "Formation");
		
		ListCollection formationList = mCheckFormationModel.GetNowLineUpHeroGenuineData();
		for (int i = 0; i < formationList.Count; ++i) {
			FormationGenuineItemValue data = (FormationGenuineItemValue)formationList[i];
			GameObject go = Instantiate(item) as GameObject;
			go.transform.parent = mGenuineGrid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			UIFormationGenuineItemRenderer render = go.GetComponent<UIFormationGenuineItemRenderer>();
			render.Data = data;
			UIEventListener.Get(go).onClick = OnClickHeroGenuine;
		}
		mGenuineCells = mGenuineGrid.GetComponentsInChildren<UIFormationGenuineItemRenderer>();
		mGenuineGrid.repositionNow = true;
		mGenuineGrid.onReposition = ShowGeniuneEntryEffect;
		isCreateGenuine = true;
		UpdateGenuineCellRender();
	}
	/// <summary>
	/// Locked cells and open cells with no genuine do nothing; only a cell with a genuine opens
	/// GenuineAlert.
	/// </summary>
	private void OnClickHeroGenuine(GameObject go) {
		
		UIFormationGenuineItemRenderer render = go.GetComponent<UIFormationGenuineItemRenderer>();
		FormationGenuineItemValue value = render.Data as FormationGenuineItemValue;
		if (value.isLock) {
			return;
		}
		if (value.genuine != null) {
			//点击已经开放的真传
			GenuineAlert.Show(value.genuine, null, "升級", "關閉", false);
		}
	}

    /// <summary>
    /// Only plain hero entries get a body; lock, partner, stone, tactics and collection entries are
    /// skipped. Names use the list index, so they can have gaps, e.g. Body0, Body1, Body5.
    /// </summary>
    private void CreateBody() {

        GameObject item = AssetManager.LoadAtModule("CheckFormationBodyItemRenderer", "CheckFormation");
        UIGrid grid = heroBody.GetComponentInChildren<UIGrid>();
        for (int i = 0; i < mListContent.DataProvider.Count; ++i) {
            FormationItemValue data = (FormationItemValue)mListContent.DataProvider[i];
            if (!data.isLock && !data.isPartner && !data.isStone && !data.isTactics && !data.isCollection) {
                GameObject go = Instantiate(item) as GameObject;
                go.transform.parent = grid.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                go.name = "Body" + i;
                UICheckFormationBodyItemRenderer render = go.GetComponent<UICheckFormationBodyItemRenderer>();
                render.Data = data;
                mBodys.Add(render);
                UIEventListener.Get(go).onClick = onClickBody;
            }
        }
        grid.repositionNow = true;
    }
	/// <summary>
	/// Builds a fresh set of partner heads on every entry to the partner view; CleanPartner
	/// destroys them on exit through mPartnerHeroHeads.
	/// </summary>
	private void CreatePartnerHero() {

		mCheckFormationModel.InitPartnerHeroItemData();
		GameObject item = AssetManager.LoadAtModule("CheckFormationHeadItemRenderer", "CheckFormation");
		mPartnerHeroGrid = partnerHero.GetComponentInChildren<UIGrid>();
		ListCollection formationList = mCheckFormationModel.GetPartnerHerosData();
		for (int i = 0; i < formationList.Count; ++i) {
			FormationItemValue data = (FormationItemValue)formationList[i];
			GameObject go = Instantiate(item) as GameObject;
			go.transform.parent = mPartnerHeroGrid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			mPartnerHeroHeads.Add(go);
			UICheckFormationHeadItemRenderer render = go.GetComponent<UICheckFormationHeadItemRenderer>();
			render.Data = data;
			UIEventListener.Get(go).onClick = OnClickPartnerHead;
		}
		mPartnerHeroGrid.repositionNow = true;
	}

	/// <summary>
	/// Locked heads and heads without a hero ignore clicks.
	/// </summary>
	private void OnClickPartnerHead(GameObject go) {

		UICheckFormationHeadItemRenderer render = go.GetComponent<UICheckFormationHeadItemRenderer>();
		FormationItemValue value = render.Data as FormationItemValue;
		if (value.isLock) {
			return;
		}
		if (value.hero != null) {
			// The clicked partner's own heroinfo entry; without one, the popup computes its attributes.
			CheckFormationHeroValue v = mCheckFormationModel.checkFormationValue.heroinfo.Find(h => h.hero_id == value.hero.hero_id);
			// Stays null when the partner has no heroinfo entry, and the union info passed on is
			// then null too.
			AttributeValue attribute = null;
			if (v != null) {
				attribute = new AttributeValue();
				attribute.damage = v.attack;
				attribute.hp = v.hp;
				attribute.magDefend = v.magic_defend;
				attribute.phyDefend = v.physical_defend;
			}
			string btnName = "Back";
			HeroPopup.Show(value.hero, btnName, null, HeroPopup.Type.Other, attribute, v != null ? v.union_info : null);
		}
	}

	/// <summary>
	/// Like the partner heads, these union group items are recreated on each entry and kept in
	/// mPartnerUnions for CleanPartner.
	/// </summary>
	private void CreatePartner() {

		mUnionGrid = partnerUnion.GetComponentInChildren<UIGrid>();
		GameObject item = AssetManager.LoadAtModule("FormationParnerGroupItemRenderer", "Formation");
		ListCollection formationList = mCheckFormationModel.GetLineUpHerosPartnerData();
		for (int i = 0; i < formationList.Count; ++i) {
			FormationPartnerItemValue data = (FormationPartnerItemValue)formationList[i];
			GameObject go = Instantiate(item) as GameObject;
			go.transform.parent = mUnionGrid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			mPartnerUnions.Add(go);
			UIFormationParnerGroupItemRenderer render = go.GetComponent<UIFormationParnerGroupItemRenderer>();
			render.Data = data;
		}
		mUnionGrid.repositionNow = true;
	}

    /// <summary>
    /// The popup's attributes and union info come from GetCheckHeroValue, the model's current check
    /// hero value, not from a lookup by the clicked body.
    /// </summary>
    private void onClickBody(GameObject go) {
        UICheckFormationBodyItemRenderer itemRenderer = go.GetComponent<UICheckFormationBodyItemRenderer>();
        FormationItemValue data = itemRenderer.Data as FormationItemValue;

        if (data.hero != null) {
            CheckFormationHeroValue value = mCheckFormationModel.GetCheckHeroValue();
            AttributeValue attribute = new AttributeValue();
            attribute.damage = value.attack;
            attribute.hp = value.hp;
            attribute.magDefend = value.magic_defend;
            attribute.phyDefend = value.physical_defend;
            HeroPopup.Show(data.hero, "Back", null, HeroPopup.Type.Other, attribute, value.union_info);
        }
    }

    /// <summary>
    /// Equip and treasure cells are emptied outright. Genuine cells keep their value objects and
    /// lose only the genuine, so their other fields survive for the next hero.
    /// </summary>
    private void ClearInfomation() {
        for (int i = 0; i < mCells.Length; ++i) {
            mCells[i].Data = null;
        }
		if (mGenuineCells != null) {
			for (int i = 0; i < mGenuineCells.Length; ++i) {
				FormationGenuineItemValue data = mGenuineCells[i].Data as FormationGenuineItemValue;
				data.genuine = null;
				mGenuineCells[i].Data = data;
			}
		}
        mAttribute.Clear();
    }

	private UICheckFormationPartnerController mFormationPartnerController;

	/// <summary>
	/// The controller is looked up and hooked once; later entries reuse it. Its close trigger
	/// arrives through TriggerEvent.
	/// </summary>
	private void OnClickEnterPantner() {
		
		mHeroPartner.SetActive(true);
		if (mFormationPartnerController == null) {
			mFormationPartnerController = mHeroPartner.GetComponentInChildren<UICheckFormationPartnerController>();
			mFormationPartnerController.onTrigger = TriggerEvent;
		}
		CreatePartner();
		CreatePartnerHero();
		heroBody.SetActive(false);
		heroAttribute.SetActive(false);
		heroEquip.SetActive(false);
		heroGenuine.SetActive(false);
		heroStars.SetActive(false);
	}

	/// <summary>
	/// Restores the equip panel and leaves the genuine panel hidden, whichever of the two was
	/// showing before.
	/// </summary>
	private void OnClickOutPantner() {

		CleanPartner();
		mHeroPartner.SetActive(false);
		heroBody.SetActive(true);
		heroAttribute.SetActive(true);
		heroEquip.SetActive(true);
		heroStars.SetActive(true);
	}

	/// <summary>
	/// heroEquip.activeSelf is the toggle state. The button is set to the sprite of the panel it
	/// would switch to, so it shows "equip" while genuines are visible.
	/// </summary>
	private void OnClickGenuineOrEquip() {
		
		if (heroEquip.activeSelf) {
			heroEquip.SetActive(false);
			heroGenuine.SetActive(true);
			genuine.spriteName = "equip";
			genuine.MakePixelPerfect();
			genuineOrEquip.disabledSprite = "equip";
			genuineOrEquip.normalSprite = "equip";
			genuineOrEquip.hoverSprite = "equip";
			genuineOrEquip.pressedSprite = "equip";
			if (!isCreateGenuine) {
				CreateHeroGenuines();
			} else {
				ShowGeniuneEntryEffect();
			}
		} else {
			heroEquip.SetActive(true);
			heroGenuine.SetActive(false);
			genuine.spriteName = "genuine";
			genuine.MakePixelPerfect();
			genuineOrEquip.disabledSprite = "genuine";
			genuineOrEquip.normalSprite = "genuine";
			genuineOrEquip.hoverSprite = "genuine";
			genuineOrEquip.pressedSprite = "genuine";
			ShowEquipEntryEffect();
		}

	}

	/// <summary>
	/// Destroys every partner head and union item made by CreatePartnerHero and CreatePartner, then
	/// empties both lists so the next entry starts clean.
	/// </summary>
	private void CleanPartner() {

		for (int i = 0; i < mPartnerHeroHeads.Count; i++) {
			Destroy(mPartnerHeroHeads[i].gameObject);
		}
		for (int i = 0; i < mPartnerUnions.Count; i++) {
			Destroy(mPartnerUnions[i].gameObject);
		}
		mPartnerHeroHeads.Clear();
		mPartnerUnions.Clear();
	}

    /// <summary>
    /// When the prefab fails to load, it returns before storing the id. The id must be stored
    /// before Instantiate, because the new instance's Start sends the request with it.
    /// </summary>
    public static void Show(int userId) {
        GameObject prefab = AssetManager.LoadAtModule("CheckFormationPopup", "CheckFormation");
        if (prefab == null) {
            return;
        }
        mUserId = userId;
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = UIRoot.list[0].transform;
        go.transform.localPosition = new Vector3(0.0f, 570f, 0.0f);
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
    }

	/// <summary>
	/// Slides slot pairs (0,1), (2,3) and (4,5) in from opposite sides: even indexes start 200 to
	/// the left, odd ones 200 to the right, and both tween back to their places over 0.3 seconds.
	/// The flag is cleared when the last pair's tween finishes.
	/// </summary>
	void ShowEquipEntryEffect() {
		if (mIsShowingEntryEffect) {
			return;
		}
		for (int i = 1; i < 4; i++) {
			mCells[i*2-2].gameObject.transform.localPosition = new Vector3(mCells[i*2-2].gameObject.transform.localPosition.x-200, mCells[i*2-2].gameObject.transform.localPosition.y, mCells[i*2-2].gameObject.transform.localPosition.z);
			mCells[i*2-1].gameObject.transform.localPosition = new Vector3(mCells[i*2-1].gameObject.transform.localPosition.x+200, mCells[i*2-1].gameObject.transform.localPosition.y, mCells[i*2-1].gameObject.transform.localPosition.z);
			
			mIsShowingEntryEffect = true;
			TweenPosition.Begin(mCells[i*2-2].gameObject, 0.3f, new Vector3(mCells[i*2-2].gameObject.transform.localPosition.x+200, mCells[i*2-2].gameObject.transform.localPosition.y, mCells[i*2-2].gameObject.transform.localPosition.z));
			TweenPosition tp = TweenPosition.Begin(mCells[i*2-1].gameObject, 0.3f, new Vector3(mCells[i*2-1].gameObject.transform.localPosition.x-200, mCells[i*2-1].gameObject.transform.localPosition.y, mCells[i*2-1].gameObject.transform.localPosition.z));
			
			if (i == 3) {
				tp.AddOnFinished(ResetShowingEntryEffectState);
			}
		}
	}
	
	/// <summary>
	/// Works like the equip effect over four pairs, indexes 0 to 7. The reset callback is attached
	/// to the tween of the pair where i is 3, indexes 4 and 5.
	/// </summary>
	void ShowGeniuneEntryEffect() {
		if (mIsShowingEntryEffect) {
			return;
		}
		for (int i = 1; i < 5; i++) {
			mGenuineCells[i*2-2].gameObject.transform.localPosition = new Vector3(mGenuineCells[i*2-2].gameObject.transform.localPosition.x-200, mGenuineCells[i*2-2].gameObject.transform.localPosition.y, mGenuineCells[i*2-2].gameObject.transform.localPosition.z);
			mGenuineCells[i*2-1].gameObject.transform.localPosition = new Vector3(mGenuineCells[i*2-1].gameObject.transform.localPosition.x+200, mGenuineCells[i*2-1].gameObject.transform.localPosition.y, mGenuineCells[i*2-1].gameObject.transform.localPosition.z);
			
			mIsShowingEntryEffect = true;
			TweenPosition.Begin(mGenuineCells[i*2-2].gameObject, 0.3f, new Vector3(mGenuineCells[i*2-2].gameObject.transform.localPosition.x+200, mGenuineCells[i*2-2].gameObject.transform.localPosition.y, mGenuineCells[i*2-2].gameObject.transform.localPosition.z));
			TweenPosition tp = TweenPosition.Begin(mGenuineCells[i*2-1].gameObject, 0.3f, new Vector3(mGenuineCells[i*2-1].gameObject.transform.localPosition.x-200, mGenuineCells[i*2-1].gameObject.transform.localPosition.y, mGenuineCells[i*2-1].gameObject.transform.localPosition.z));
			
			if (i == 3) {
				tp.AddOnFinished(ResetShowingEntryEffectState);
			}
		}
	}

	/// <summary>
	/// Counts each equipped item's suit pieces: the item itself plus one for every other equipped
	/// cell whose item id appears in the comma-separated suit_items list. With suit_items
	/// "101,102,103" and items 101, 102 and 103 equipped, each gets 3. Items with suit 0 stay at 1.
	/// </summary>
	void UpdateSuitEffect() {
		
		for (int i = 0; i < mCells.Length; ++i) {
			if (mCells[i].Data is EquipValue) {
				EquipValue value = mCells[i].Data as EquipValue;
				value.onSuit_Count = 1;
				XmlItemArm itemConfig = XmlModel.Get<XmlItemArm>(value.item_id);
				if (itemConfig.suit > 0) {
					XmlSuit suitConfig = XmlModel.Get<XmlSuit>(itemConfig.suit);
					string[] tmps = suitConfig.suit_items.Split(new char[]{','});
					for (int j = 0; j < mCells.Length; ++j) {
						if (mCells[j].Data is EquipValue) {
							EquipValue valueCheck = mCells[j].Data as EquipValue;	
							XmlItemArm itemConfigCheck = XmlModel.Get<XmlItemArm>(valueCheck.item_id);
							if (itemConfig.id != itemConfigCheck.id) {
								foreach (string t in tmps) {
									if (t == itemConfigCheck.id.ToString()) {
										value.onSuit_Count++;
									}
								}
							}
						}
					}
				}
				mCells[i].Data = value;
			}
		}
	}

	void ResetShowingEntryEffectState() {
		mIsShowingEntryEffect = false;
	}

	/// <summary>
	/// Only "ON_CLOSE_PARTNER" from the partner controller is handled; any other type is ignored.
	/// </summary>
	private void TriggerEvent(string type, object data) {
		
		if(type == "ON_CLOSE_PARTNER") {
			OnClickOutPantner();
		}
	}
}
