/*
 * Runs a single popup that strengthens one hero, either by using up to five material heroes or by
 * spending hero soul. Static Show creates the instance once, stores the handler and the HeroValue,
 * and forces a commit. The hero and soul tab toggles call ResetMaterial or ResetSoul, which
 * preview the experience, the level gain and the attribute gains. The buttons send string commands
 * with Data to the external handler. The caller then pushes the updated hero through Reset and
 * plays ShowEffect, which shows the gains against the attributes that UpdateChangeAttribute saved.
 */
using UnityEngine;
using System.Collections;

public class HeroStrengthenPopup : UIAutoCommitBehaviour {

    /// <summary>
    /// The one open popup. Show sets it, and Close clears it so that the next Show loads a new
    /// prefab; the other static entry points do nothing while it is null.
    /// </summary>
    private static HeroStrengthenPopup mInstance = null;

    // 鎖屏物件
    private GameObject mLocker;
    // 素材目錄
    private GameObject mMaterials;
    // Sliver消耗
    private UILabel mSilverCost;
    // Exp獲得
    private UILabel mExpCount;
    // Hero body render
    private UIHeroBodyRender mBodyRender;
    // Attribute render
    private PartHeroPopup.HeroStrengthenAttribute mAttribute;
    // Sould render
    private PartHeroPopup.HeroStrengthenSoulInfo mSoulInfo;
    // HeroStrengthenMaterial
    private PartHeroPopup.HeroStrengthenMaterial[] mMaterialRenders;
    // Hero Tab Toggle
    private UIToggle mTabHero;
    // Soul Tab Toggle
    private UIToggle mTabSoul;
    // Flag
    private GameObject mFlag;
    // 強化label
    private UILabel mStrengthenLabel;
    // 強化半價label
    private UILabel mStrengthenPrice;
    // 事件
    private DataTypeEventHandler Handler;
    // 資料
    private HeroValue Data;
    // 已選素材
    private ArrayList mSelectItems;
    // 是否可以靈魂強化
    private bool mCanSoulStrengthen;
    // 強化前屬性暫存
    private AttributeValue mSaveAttribute;

    /// <summary>
    /// Sort comparer for auto-add that orders heroes by ascending XmlHero quality, so lower-quality
    /// heroes are picked as materials first. Both arguments are expected to be HeroValue instances.
    /// </summary>
    private static int Compare(object objA, object objB) {
        HeroValue a = objA as HeroValue;
        HeroValue b = objB as HeroValue;

        XmlHero heroA = XmlModel.Get<XmlHero>(a.hero_id);
        XmlHero heroB = XmlModel.Get<XmlHero>(b.hero_id);
        return heroA.quality.CompareTo(heroB.quality);
    }

    /// <summary>
    /// InitView must run first because InitComponent reads mMaterials and the toggles that InitView
    /// looks up.
    /// </summary>
    protected override void Start() {
        InitView();
        InitComponent();
        base.Start();
    }

    /// <summary>
    /// Refreshes the body render and attribute panel from Data; the soul-tab flag is only
    /// recomputed while the hero tab is selected.
    /// </summary>
    protected override void CommitData() {
        if (Data != null) {
            AttributeValue value = HeroHelper.CalculateAttribute(Data);

            mBodyRender.Data = Data;
            mAttribute.SetLevel(Data.hero_level);
            mAttribute.SetAttribute(value);

            if (mTabHero.value) {
                UserValue user = GlobalModel.GetUser();
                XmlHero mTempHero = XmlModel.Get<XmlHero>(Data.hero_id);
                XmlHeroLevelUp levelup = XmlModel.Get<XmlHeroLevelUp>(mTempHero.level_exp);
                // lv is indexed by level minus one, so a level 5 hero reads lv[4] as the
                // experience needed for the next level; at max level the need is 0.
                int exp = Data.hero_level < user.max_level ? levelup.lv[Data.hero_level - 1] : 0;
                int tempExp = Mathf.Max(0, exp - Data.exp);
                // Flag lights when the hero can still level under the user's level and stored soul
                // covers the rest, e.g. need 1000, exp 400, so tempExp 600, and with soul 700 the
                // flag is on.
                mFlag.SetActive(user.level > Data.hero_level && user.hero_soul >= tempExp);
            }
        }
    }

    /// <summary>
    /// Sizes the background to the screen and positions the content blocks.
    /// </summary>
    private void InitView() {
        // 設定Background大小
        UISprite bg = UnityHelper.GetSprite(transform, "Background");
        bg.height = (int)Config.RealHeight;

        Vector3 position = Vector3.zero;

        mMaterials = UnityHelper.GetObject(transform, "Content/Materials");
        // Each y is linear in Config.RealHeight and equals the constant term at 852, e.g. at
        // RealHeight 952 the materials sit at -(100*0.10563)-134 ≈ -144.6.
        position.y = -(Config.RealHeight - 852f) * 0.10563f - 134f;
        mMaterials.transform.localPosition = position;

        Transform heroInfo = transform.Find("Content/HeroInfo");
        position.y = (Config.RealHeight - 852f) * 0.30282f + 100f;
        heroInfo.localPosition = position;

        position.y = -(Config.RealHeight - 852f) * 0.33098f - 206f;
        Transform text = transform.Find("Content/Text");
        text.localPosition = position;

        Transform soulInfo = transform.Find("Content/SoulInfo");
        position.y = -(Config.RealHeight - 852f) * 0.09155f - 150f;
        soulInfo.localPosition = position;

        mTabHero = UnityHelper.Get<UIToggle>(heroInfo, "TabHero");
        mTabSoul = UnityHelper.Get<UIToggle>(heroInfo, "TabSoul");
        mFlag = UnityHelper.GetObject(heroInfo, "TabSoul/Flag");
        mStrengthenLabel = UnityHelper.GetLabel(transform, "Border/Bottom/SoulStrengthen/Label");
        mStrengthenPrice = UnityHelper.GetLabel(transform, "Border/Bottom/SoulStrengthen/Price");

		// The body render is created at runtime under HeroInfo and shifted left; PlayEffect also
		// uses it as the target for strengthen animations.
		GameObject prefab = AssetManager.LoadAtControls ("HeroBodyRender");
		GameObject obj = Instantiate (prefab) as GameObject;
		obj.transform.parent = heroInfo.transform;
        obj.transform.localScale = new Vector3(0.8f, 0.8f, 1);
        obj.transform.localPosition = new Vector3(-140f, 0f);
        mBodyRender = obj.GetComponent<UIHeroBodyRender>();
    }

    private void InitComponent() {
        // 字型放材料後面
        GameObject text = UnityHelper.GetObject(transform, "Content");
        mSilverCost = UnityHelper.GetLabel(text, "Text/SilverCost");
        mExpCount = UnityHelper.GetLabel(text, "Text/ExpCount");
        mAttribute = UnityHelper.Get<PartHeroPopup.HeroStrengthenAttribute>(text, "HeroInfo/Attribute");
        mSoulInfo = UnityHelper.Get<PartHeroPopup.HeroStrengthenSoulInfo>(text, "SoulInfo");
        // Slot order is the child order returned here; slot i shows mSelectItems[i].
        mMaterialRenders = mMaterials.GetComponentsInChildren<PartHeroPopup.HeroStrengthenMaterial>();

        GameObject bottom = UnityHelper.GetObject(transform, "Border/Bottom");
        UIButton heroStrengthen = UnityHelper.GetButton(bottom, "HeroStrengthen");
        UIButton heroAutoAdd = UnityHelper.GetButton(bottom, "HeroAutoAdd");
        UIButton soulStrengthen = UnityHelper.GetButton(bottom, "SoulStrengthen");
        UIButton soulMultiStrengthen = UnityHelper.GetButton(bottom, "SoulMultiStrengthen");

        for (int i = 0; i < mMaterialRenders.Length; i++) {
            // Any slot click opens the material picker with the whole current selection, not just
            // that slot.
            UIEventListener.Get(mMaterialRenders[i].gameObject).onClick = OnClickRender;
        }

        EventDelegate.Add(mTabHero.onChange, OnChangeHero);
        EventDelegate.Add(mTabSoul.onChange, OnChangeSoul);
        EventDelegate.Add(heroStrengthen.onClick, OnHeroStrengthen);
        EventDelegate.Add(heroAutoAdd.onClick, OnAutoAdd);
        EventDelegate.Add(soulStrengthen.onClick, OnSoulStrengthen);
        EventDelegate.Add(soulMultiStrengthen.onClick, OnSoulMultiStrengthen);
    }

    private void OnClickRender(GameObject go) {
        StrengthenMaterialPopup.Show(Data, mSelectItems, ConfirmHandler);
    }

    /// <summary>
    /// Copies the picker's result into a new list, then refreshes slots and preview text.
    /// </summary>
    private void ConfirmHandler(object data) {
        mSelectItems = new ArrayList(data as ICollection);
        UpdateMaterialItem();
        UpdateMaterialText();
    }

    /// <summary>
    /// Clears the material selection and preview. The exp bar shows the current fraction, e.g. exp
    /// 300 of 1000 gives 0.3, and is full at max level.
    /// </summary>
    private void ResetMaterial() {
        XmlHero mTempHero = XmlModel.Get<XmlHero>(Data.hero_id);
        XmlHeroLevelUp levelup = XmlModel.Get<XmlHeroLevelUp>(mTempHero.level_exp);

        if (Data.hero_level < GlobalModel.GetUser().max_level) {
            mAttribute.SetExpProgress((float)Data.exp / levelup.lv[Data.hero_level - 1]);
        } else {
            mAttribute.SetExpProgress(1);
        }

        mAttribute.SetExpLight(0);
        mAttribute.SetAttributeChangeActive(false);
        mAttribute.SetLevel(Data.hero_level);
        mSilverCost.text = "消耗銀幣:   0";
        mExpCount.text = "獲得經驗: 0";
        // Null stands for no selection. UpdateMaterialItem accepts it, OnAutoAdd recreates the
        // list, and UpdateMaterialText needs a list.
        mSelectItems = null;

        UpdateMaterialItem();
    }

    /// <summary>
    /// Tries to add one material. False tells the caller to stop: five slots are full, or the total
    /// exp would lift the hero above the user's level, e.g. hero 10, user 12, increase 3. A hero
    /// already chosen returns true without being re-added. exp is the caller's running total and
    /// grows before the level check.
    /// </summary>
    private bool AddMaterialItem(HeroValue value, ref int exp) {
        if (mSelectItems.Count >= 5) {
            return false;
        }

        if (mSelectItems.IndexOf(value) != -1) {
            return true;
        }

        exp = exp + HeroHelper.CalculateExperience(value);
        int levelIncrease = HeroHelper.CalculateLevelIncrease(Data, exp);

        if (Data.hero_level + levelIncrease > GlobalModel.GetUser().level) {
            return false;
        }

        mSelectItems.Add(value);
        return true;
    }

    /// <summary>
    /// Fills slots in selection order and blanks the rest; a null selection blanks all of them.
    /// </summary>
    private void UpdateMaterialItem() {
        for (int i = 0; i < mMaterialRenders.Length; i++) {
            if (mSelectItems != null && i < mSelectItems.Count) {
                mMaterialRenders[i].SetHero(mSelectItems[i] as HeroValue);
            } else {
                mMaterialRenders[i].SetHero(null);
            }
        }
    }

    /// <summary>
    /// Sums the exp of all selected materials. The silver cost label shows the same number as the
    /// gained experience.
    /// </summary>
    private void UpdateMaterialText() {
        XmlHero xmlHero = XmlModel.Get<XmlHero>(Data.hero_id);
        XmlHeroLevelUp levelup = XmlModel.Get<XmlHeroLevelUp>(xmlHero.level_exp);

        int totalExp = 0;

        for (int i = 0; i < mSelectItems.Count; i++) {
            totalExp += HeroHelper.CalculateExperience(mSelectItems[i] as HeroValue);
        }

        int levelIncrease = HeroHelper.CalculateLevelIncrease(Data, totalExp);
        int totalLevelExp = Data.exp + totalExp;

        mSilverCost.text = "消耗銀幣:   " + totalExp;
        mExpCount.text = "獲得經驗: " + totalExp;

        if (Data.hero_level < GlobalModel.GetUser().max_level) {
            // The fraction can exceed 1 when materials pass the next level, e.g. (300 + 900) /
            // 1000 = 1.2.
            mAttribute.SetExpLight((float)totalLevelExp / levelup.lv[Data.hero_level - 1]);
            mAttribute.SetAttributeChangeActive(levelIncrease > 0);
            mAttribute.SetLevel(Data.hero_level + levelIncrease);

            if (levelIncrease > 0) {
                UpdateChangeAttribute(levelIncrease);
            }
        } else {
            mAttribute.SetExpLight(0);
            mAttribute.SetAttributeChangeActive(false);
            mAttribute.SetLevel(Data.hero_level);

            if (levelIncrease > 0) {
                UpdateChangeAttribute(levelIncrease);
            }
        }
    }

    /// <summary>
    /// Previews spending soul to reach exactly the next level; only one level is ever previewed
    /// here.
    /// </summary>
    private void ResetSoul() {
        UserValue user = GlobalModel.GetUser();
        int totalExp = 0;

        // 未滿等
        if (Data.hero_level < user.max_level) {
            XmlHero xmlHero = XmlModel.Get<XmlHero>(Data.hero_id);
            XmlHeroLevelUp levelup = XmlModel.Get<XmlHeroLevelUp>(xmlHero.level_exp);
            int exp = levelup.lv[Data.hero_level - 1];
            int tempExp = Mathf.Max(0, exp - Data.exp);
            // Usable soul is capped by what is missing, e.g. need 1000, exp 400, so tempExp 600;
            // with soul 250, totalExp is 250 and the bar shows 0.65 with no level up.
            totalExp = Mathf.Max(0, Mathf.Min(user.hero_soul, tempExp));

            mSoulInfo.SetSoulCount(user.hero_soul);
            mSoulInfo.SetSoulCost(tempExp);
            mSoulInfo.SetSilverCost(tempExp);
            mSoulInfo.SetExpCount(totalExp);

            int total = Data.exp + totalExp;
            bool canLevelup = user.hero_soul >= tempExp;

            mAttribute.SetAttributeChangeActive(canLevelup);
            mAttribute.SetExpLight((float)total / levelup.lv[Data.hero_level - 1]);
            mAttribute.SetLevel(canLevelup ? Data.hero_level + 1 : Data.hero_level);

            if (canLevelup) {
                UpdateChangeAttribute(1);
            }

            // Strengthening counts as allowed when soul covers the rest, or when the hero is
            // already at or above the user's level. Otherwise the button switches to gold-fill
            // mode.
            mCanSoulStrengthen = user.hero_soul >= tempExp || Data.hero_level >= user.level;

            if (mCanSoulStrengthen) {
                mStrengthenLabel.text = "強   化";
                mStrengthenPrice.gameObject.SetActive(false);
            } else {
                // Gold price rounds up, e.g. tempExp 600 gives ceil(600/350) = 2.
                int price = Mathf.CeilToInt(tempExp / 350f);

                mStrengthenLabel.text = "金判補滿";
                mStrengthenPrice.text = price.ToString();
                mStrengthenPrice.gameObject.SetActive(true);
            }
        }
        // 已經滿等
        else {
            // Max level: nothing to spend. The flag stays true so the soul buttons send their
            // commands directly.
            mSoulInfo.SetSoulCount(user.hero_soul);
            mSoulInfo.SetSoulCost(0);
            mSoulInfo.SetSilverCost(0);
            mSoulInfo.SetExpCount(0);

            mAttribute.SetAttributeChangeActive(false);
            mAttribute.SetExpLight(0);
            mCanSoulStrengthen = true;
        }
    }

    /// <summary>
    /// Saves the current attributes in mSaveAttribute for ShowChangeAttribute after the upgrade. It
    /// then shows the gain up to the target level, with drops clamped to 0, e.g. damage 120 to 135
    /// shows +15.
    /// </summary>
    private void UpdateChangeAttribute(int change) {
        int level = Data.hero_level + change;

        mSaveAttribute = HeroHelper.CalculateAttribute(Data);
        AttributeValue changedAttribute = HeroHelper.CalculateLevelupAttribute(Data, level);

        // 升級的差異
        AttributeValue value = new AttributeValue();

        // 攻擊
        value.damage = Mathf.Max(0, changedAttribute.damage - mSaveAttribute.damage);

        // 生命
        value.hp = Mathf.Max(0, changedAttribute.hp - mSaveAttribute.hp);

        // 護甲
        value.phyDefend = Mathf.Max(0, changedAttribute.phyDefend - mSaveAttribute.phyDefend);

        // 魔防
        value.magDefend = Mathf.Max(0, changedAttribute.magDefend - mSaveAttribute.magDefend);

        mAttribute.SetAttributeChange(value);
    }

    /// <summary>
    /// Refreshes whichever mode is showing, judged by whether the materials panel is active.
    /// </summary>
    private void ResetHero() {
        if (mMaterials.activeSelf) {
            ResetMaterial();
        } else {
            ResetSoul();
        }
    }

    /// <summary>
    /// Runs only after a preview saved mSaveAttribute. It compares the updated Data with the saved
    /// values, floats the gains, and clears the save so they show once.
    /// </summary>
    private void ShowChangeAttribute() {
        if (mSaveAttribute == null) return;

        AttributeValue changedAttribute = HeroHelper.CalculateAttribute(Data);

        // 升級的差異
        LabelPopup.Show(new AttributeValue {
            // 攻擊
            damage = Mathf.Max(0, changedAttribute.damage - mSaveAttribute.damage),
            // 生命
            hp = Mathf.Max(0, changedAttribute.hp - mSaveAttribute.hp),
            // 護甲
            phyDefend = Mathf.Max(0, changedAttribute.phyDefend - mSaveAttribute.phyDefend),
            // 魔防
            magDefend = Mathf.Max(0, changedAttribute.magDefend - mSaveAttribute.magDefend)
        }, transform);

        mSaveAttribute = null;
    }

    /// <summary>
    /// onChange fires for both toggles when switching, so only the tab that became selected resets.
    /// </summary>
    private void OnChangeHero() {
        if (mTabHero.value) {
            ResetMaterial();
        }
    }

    private void OnChangeSoul() {
        if (mTabSoul.value) {
            // Hides the soul hint flag once the soul tab is opened.
            mFlag.SetActive(false);
            ResetSoul();
        }
    }

    // 自動加入靈魂
    private void OnAutoAdd() {
        // Does nothing when five materials are already chosen. The exp total starts from the
        // existing selection so the level cap counts them.
        AudioManager.PlayButtonSound();
        if (mSelectItems != null && mSelectItems.Count > 4) {
            return;
        }

        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        ListCollection heroes = new ListCollection(model.GetMaterialHeroes(Data.htid));
        heroes.Sort(Compare);
        int exp = 0;

        if (mSelectItems == null) {
            mSelectItems = new ArrayList();
        }

        for (int i = 0; i < mSelectItems.Count; i++) {
            exp += HeroHelper.CalculateExperience(mSelectItems[i] as HeroValue);
        }

        // Regular material heroes go in first, lowest quality first; the first rejection stops
        // this pass.
        for (int i = 0; i < heroes.Count; i++) {
            if (!AddMaterialItem(heroes[i] as HeroValue, ref exp)) {
                break;
            }
        }

        // Remaining slots are filled from exp material heroes in the same way.
        if (mSelectItems.Count < 5) {
            ListCollection exps = new ListCollection(model.GetExpMaterialHeroes(Data.htid));
            exps.Sort(Compare);

            for (int i = 0; i < exps.Count; i++) {
                if (!AddMaterialItem(exps[i] as HeroValue, ref exp)) {
                    break;
                }
            }
        }

        UpdateMaterialItem();
        UpdateMaterialText();
    }

    // 一般強化
    private void OnHeroStrengthen() {
        // Needs at least one material; otherwise it shows an alert and sends nothing.
        AudioManager.PlayButtonSound();
        if (mSelectItems == null || mSelectItems.Count == 0) {
            LabelAlert.Show("請選擇作為強化材料的卡牌");
            return;
        }

        if (Handler != null) {
            Handler("DoHeroStrengthen", Data, mSelectItems);
        }
    }

    // 靈魂強化
    private void OnSoulStrengthen() {
        // With too little soul, the player is asked first and the request goes out with 1 only
        // when the alert reports 1. With enough soul it goes out with 0.
        AudioManager.PlayButtonSound();
        if (!mCanSoulStrengthen) {
            Alert.Show("元氣不足，無法使夥伴升級，是否使用金判補滿經驗？", string.Empty, 3, null, (uint detail) => {
                if (detail == 1) {
                    if (Handler != null) {
                        Handler("DoHeroStrengthenSoul", Data, 1);
                    }
                }
            });
        } else {
            if (Handler != null) {
                Handler("DoHeroStrengthenSoul", Data, 0);
            }
        }
    }

    // 靈魂5次強化
    private void OnSoulMultiStrengthen() {
        // Uses the same soul check as single strengthening but shows only a message when it fails.
        AudioManager.PlayButtonSound();
        if (!mCanSoulStrengthen) {
            LabelAlert.Show("元氣不足，無法強化");
        } else {
            if (Handler != null) {
                Handler("DoHeroStrengthenSoulFive", Data);
            }
        }
    }

    public void Open() {
        PopupManager.AddPopup(gameObject);
    }

    /// <summary>
    /// The handler is notified before it is cleared. Clearing mInstance makes later static calls
    /// no-ops until the next Show.
    /// </summary>
    public void Close() {
        if (Handler != null) {
            Handler("CloseHeroStrengthen");
        }
        mSelectItems = null;
        Handler = null;
        Data = null;
        mInstance = null;
        PopupManager.RemovePopup(gameObject);
    }

    /// <summary>
    /// 播放動畫 播放完畢呼叫onFinish
    /// </summary>
    /// <param name="type"></param>
    /// <param name="onFinish"></param>
    public void PlayEffect(int type, EventDelegate.Callback onFinish) {
        if (mLocker == null) {
            mLocker = EffectManager.LockScreen(transform);
        }
        mLocker.SetActive(true);
        float delay = 0f;
        if (type == 1) {
            delay = 0.9f;
            for (int i = 0; i < mMaterialRenders.Length; ++i) {
                if (mMaterialRenders[i].heroItem.activeSelf) {
                    UIAnimation animations = EffectManager.Show("Strengthen", "release_", mMaterialRenders[i].transform);
                    animations.depth = 40;
                    animations.width = 80;
                    animations.height = 78;
                    animations.framerate = 12;
                    animations.Play();
                    AudioManager.GetInstance().PlaySound("qianghua");
                    UpdateManager.GetInstance().DelayCall((object arg) => {
                        UIAnimation ani = arg as UIAnimation;
                        // Converted into the animation parent's local space because TweenPosition
                        // moves local position.
                        Vector3 v = ani.transform.parent.InverseTransformPoint(mBodyRender.transform.position);
                        TweenScale.Begin(ani.gameObject, 0.4f, new Vector3(0.6f, 0.6f, 1f));
                        TweenPosition tp = TweenPosition.Begin(ani.gameObject, 0.4f, v);
                        tp.method = UITweener.Method.EaseOut;
                        EventDelegate.Add(tp.onFinished, () => {
                            Destroy(ani.gameObject);
                        }, true);

                    }, 0.5f, animations);
                }
            }
        }

        UpdateManager.GetInstance().DelayCall(() => {
            UIAnimation ua = EffectManager.Show("Strengthen", "hit_", mBodyRender.transform);
            ua.depth = 40;
            ua.width = 306;
            ua.height = 448;
            ua.framerate = 18;
            ua.destroyOnFinish = true;
            ua.loop = false;
            ua.Play();
            // On finish, the screen is unlocked, the saved attribute gains appear, the caller's
            // callback runs, and the success effect plays.
            ua.onFinished = () => {
                mLocker.SetActive(false);
                
                ShowChangeAttribute();
                if (onFinish != null) {
                    onFinish();
                }
                EffectManager.ShowName("strengthen_succ", mInstance.transform, 999);
            };
        }, delay);
    }

    /// <summary>
    /// Heroes whose XmlHero level_exp is 0 are refused. An open popup is reused, and its handler
    /// and data are replaced.
    /// </summary>
    public static void Show(HeroValue value, DataTypeEventHandler handler = null) {
        XmlHero mTempHero = XmlModel.Get<XmlHero>(value.hero_id);
        if (mTempHero.level_exp == 0) {
            LabelAlert.Show("此夥伴不能強化");
            return;
        }

		if (mInstance == null) {
			GameObject prefab = AssetManager.LoadAtControls ("HeroStrengthenPopup");
			GameObject obj = Instantiate (prefab) as GameObject;
			mInstance = obj.GetComponent<HeroStrengthenPopup> ();
			mInstance.Open ();
		}

        mInstance.Handler = handler;
        mInstance.Data = value;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// Called after the hero changes. It commits the new data and resets the current tab, which
    /// also clears any chosen materials.
    /// </summary>
    public static void Reset(HeroValue value) {
        if (mInstance != null) {
            mInstance.Data = value;
            mInstance.InvalidNow();
            mInstance.ResetHero();
        }
    }

    /// <summary>
    /// Does nothing when no popup is open.
    /// </summary>
    public static void ShowEffect(int type, EventDelegate.Callback onFinish) {
        if (mInstance != null) {
            mInstance.PlayEffect(type, onFinish);
        }
    }

    /// <summary>
    /// Closes through Close, so the handler still receives its close command.
    /// </summary>
    public static void Hide() {
        if (mInstance != null) {
            mInstance.Close();
        }
    }
}
