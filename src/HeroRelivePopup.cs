/*
 * Previews a hero's next relive step and only lets it be confirmed once its requirements are met.
 * The static Show checks eligibility, creates or reuses a single instance, stores the caller's
 * handler and the hero, and refreshes it. CommitData fills the before and after cards and
 * attributes and lists the required materials with owned/needed counts. It also records in mTips
 * why the relive cannot proceed. OnRelive passes the hero to the handler only when mTips is empty;
 * Close reports null to the handler and clears the shared instance.
 */
using System;
using UnityEngine;
using PartHeroPopup;

public class HeroRelivePopup : UIAutoCommitBehaviour
{
    private UIHeroBodyRender mSourceCard;
    private UIHeroBodyRender mTargetCard;
    private HeroReliveAttribute mSourceAttribute;
    private HeroReliveAttribute mTargetAttribute;
    private HeroReliveMaterial[] mMaterials;
    private UILabel mSilverCost;
    private UIGrid mMaterialGrid;
    /// <summary>
    /// Caller callback: it receives the hero when the relive is confirmed, or null when the popup
    /// closes.
    /// </summary>
    private EventHandler Handler;
    private HeroValue mData;

    /// <summary>
    /// Empty means every requirement is met; otherwise it holds the message shown instead of
    /// relieving.
    /// </summary>
    private string mTips = string.Empty;

    public HeroRelivePopup()
        : base()
    {
    }

    protected override void Start()
    {
        InitView();
        InitComponent();

        base.Start();
    }

    public HeroValue Data
    {
        set
        {
            mData = value;
        }
        get
        {
            return mData;
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlHero xmlHero = XmlModel.Get<XmlHero>(Data.hero_id);
            XmlAwakeLevelUp awakeBase = XmlModel.Get<XmlAwakeLevelUp>(xmlHero.awake_consume);
            // The next level is capped at 7, the top relive level, so a hero already at 7 reads
            // the level 7 entries again. For example, relive_level 2 gives newLevel 3, which reads
            // index 2 of each table.
            int newLevel = Math.Min(Data.relive_level + 1, 7);
            string loseResource = awakeBase.spend_resouce_lv[newLevel - 1];
            string selfCost = awakeBase.spend_oneself_lv[newLevel - 1];
            int mergeToOther = awakeBase.change_charter_lv[newLevel - 1];
            int levelLimit = awakeBase.level_limit_lv[newLevel - 1];

            UserValue userValue = GlobalModel.GetUser();
            GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
            
            HeroValue nextRelive = new HeroValue();
            nextRelive.relive_level = newLevel;
            // A change_charter_lv value of 1 means this step turns the hero into another one, so
            // the target card shows change_hero_id instead.
            if (mergeToOther != 1)
            {
                nextRelive.hero_id = Data.hero_id;
            }
            else
            {
                nextRelive.hero_id = xmlHero.change_hero_id;
            }

            mSourceCard.Data = Data;
            mTargetCard.Data = nextRelive;

            string reliveHeroName = xmlHero.name;
            if (Data.hero_name != null && Data.hero_name != string.Empty)
            {
                reliveHeroName = Data.hero_name;
            }
            AttributeValue attribute = HeroHelper.CalculateAttribute(Data);
            mSourceAttribute.SetHeroName(reliveHeroName);
            mSourceAttribute.SetReliveLevel(Data.relive_level);
            mSourceAttribute.SetQualification(xmlHero.qualifications);
            mSourceAttribute.SetAttribute(Data.hero_level, attribute);

            AttributeValue nextAttribute = HeroHelper.CalculateAwakeAttribute(Data, newLevel);
            mTargetAttribute.SetHeroName(reliveHeroName);
            mTargetAttribute.SetReliveLevel(newLevel);
            mTargetAttribute.SetQualification(xmlHero.qualifications);
            mTargetAttribute.SetAttribute(Data.hero_level, attribute);
            mTargetAttribute.SetAttributeChange(attribute, nextAttribute);

            //材料
            string[] lose = loseResource.Split(new char[1] { '|' });

            // The cost string is '|'-separated entries of 'type,id,count'. Every material slot is
            // hidden first, so only the slots filled below end up visible.
            for (int i = 0; i < mMaterials.Length; i++)
            {
                mMaterials[i].SetActive(false);
            }

            mTips = string.Empty;
            int itemIndex = 0;
            // itemIndex shifts the slot each entry uses. Silver has its own label rather than a
            // slot, so it decrements itemIndex and the next entry takes the slot silver would have
            // used. For '9,0,5000|3,101,2', entry 0 is silver (itemIndex becomes -1) and entry 1
            // fills slot 0.
            for (int i = 0; i < lose.Length; i++)
            {
                if (lose[i] != string.Empty)
                {
                    string[] sub = lose[i].Split(new char[1] { ',' });
                    if (sub.Length < 3)
                    {
                        continue;
                    }
                    int itemID = int.Parse(sub[1]);
                    int needCount = int.Parse(sub[2]);
                    int ownCount = 0;
                    // Type 9 is silver, compared against the user's silver balance.
                    if (sub[0] == "9")
                    {
                        ownCount = userValue.silver;
                        mSilverCost.text = "消耗銀幣:   " + needCount;
                        if (ownCount < needCount)
                        {
                            mTips = "銀幣不足";
                        }
                        itemIndex--;
                    }
                    else if (sub[0] == "3")
                    {
                        // Type 3 is a treasure. The owned count is the number of matching backup
                        // treasures, shown green when enough are owned and red otherwise.
                        XmlItemTreasure treasure = XmlModel.Get<XmlItemTreasure>(itemID);
                        ownCount = globalModel.GetBackupTreasuresByID(itemID, 0).Count;
                        Color color = ownCount >= needCount ? ColorConfig.Green : ColorConfig.Red;
                        mMaterials[i + itemIndex].SetIcon(treasure.head_icon, treasure.quality, treasure.major_type);
                        mMaterials[i + itemIndex].SetNumber(ownCount + "/" + needCount, color);
                        mMaterials[i + itemIndex].SetActive(true);
                        mMaterials[i + itemIndex].SetItem(itemID, treasure.major_type);
                        if (ownCount < needCount)
                        {
                            mTips = "材料不足";
                        }
                    }
					else if (sub[0] == "6")
                    {
                        // Type 6 is a direct item; a missing DirectValue counts as zero owned.
                        DirectValue direct = globalModel.GetDirectByID(itemID);
                        XmlItemDirect item = XmlModel.Get<XmlItemDirect>(itemID);
                        if (direct != null)
                        {
                            ownCount = direct.num;
                        }
                        Color color = ownCount >= needCount ? ColorConfig.Green : ColorConfig.Red;
                        mMaterials[i + itemIndex].SetIcon(item.head_icon, item.quality, item.major_type);
                        mMaterials[i + itemIndex].SetNumber(ownCount + "/" + needCount, color);
                        mMaterials[i + itemIndex].SetActive(true);
                        mMaterials[i + itemIndex].SetItem(itemID, item.major_type);
                        if (ownCount < needCount)
                        {
                            mTips = "材料不足";
                        }
                    }
                }
            }

            // A selfCost of '1,n' means the step also consumes n copies of this same hero. This is
            // always shown in the last material slot, whatever the other entries used. Any other
            // first field means no copy is needed.
            string[] costSelf = selfCost.Split(new char[1] { ',' });
            if (costSelf.Length > 1 && costSelf[0] == "1")
            {
                int selfID = globalModel.GetHeroesCountByID(Data.hero_id, Data.htid);
                int selfNeed = int.Parse(costSelf[1]);

                Color Scolor = selfID >= selfNeed ? ColorConfig.Green : ColorConfig.Red;
                mMaterials[mMaterials.Length - 1].SetIcon(xmlHero.head_icon, xmlHero.quality, xmlHero.major_type);
                mMaterials[mMaterials.Length - 1].SetNumber(selfID + "/" + selfNeed, Scolor);
                mMaterials[mMaterials.Length - 1].SetActive(true);
                mMaterials[mMaterials.Length - 1].SetItem(xmlHero.id, xmlHero.major_type);
                if (selfID < int.Parse(costSelf[1]))
                {
                    mTips = "材料不足";
                }
            }

            // These checks run after the material checks and overwrite mTips. So the level-limit
            // message outranks a shortage, and the max-level message outranks both.
            if (Data.hero_level < levelLimit)
            {
                mTips = levelLimit + "級才能繼續進階";
            }

            if (Data.relive_level >= 7)
            {
                mTips = "此夥伴已進階至最高等級";
            }
            
            // Called last, after the slots have been shown or hidden, so the grid lays out the
            // final set.
            mMaterialGrid.Reposition();
        }
    }

    private void InitView()
    {
        UISprite bg = UnityHelper.GetSprite(transform, "Background");
        bg.height = (int)Config.RealHeight;

        // The layout scales linearly with screen height around a base of 852. At 852 the content
        // scale is 0.8 and the card sits at y 270. At 1136 (284 more) the scale is about 0.999 and
        // the card is at about 295.
        float scale = (Config.RealHeight - 852f)*0.0007f + 0.8f;
        Transform content = transform.Find("Content");
        content.localScale = new Vector3(scale, scale, 0);

        Transform card = content.Find("Card");
        float cardY = (Config.RealHeight - 852f)*0.0880f + 270f;
        card.localPosition = new Vector3(0, cardY, 0);

        // The attribute and silver blocks move down as the height grows, starting at -45 and -250
        // at the base height.
        float attributeY = -(Config.RealHeight - 852f) * 0.0352f - 45f;
        Transform attribute = content.Find("Attribute");
        attribute.localPosition = new Vector3(0, attributeY, 0);

        float silverY = -(Config.RealHeight - 852f) * 0.1584f - 250f;
        Transform silver = content.Find("Silver");
        silver.localPosition = new Vector3(0, silverY, 0);
    }

    private void InitComponent()
    {
        GameObject content = UnityHelper.GetObject(transform, "Content");
        mSourceAttribute = UnityHelper.Get<HeroReliveAttribute>(content, "Attribute/Source");
        mTargetAttribute = UnityHelper.Get<HeroReliveAttribute>(content, "Attribute/Target");
        mSilverCost = UnityHelper.GetLabel(content, "Silver/Label");
        mMaterialGrid = UnityHelper.Get<UIGrid>(content, "Attribute/Materials/Grid");
        // The material slots are the grid's HeroReliveMaterial children in child order; CommitData
        // addresses them by index.
        mMaterials = mMaterialGrid.GetComponentsInChildren<HeroReliveMaterial>();

        Transform card = content.transform.Find("Card");
        // Two cards sit side by side at x -170 and 170: the current hero on the left and the
        // relive result on the right.
        mSourceCard = CreateBodyRender(card.transform, new Vector3(-170, 0, 0));
        mTargetCard = CreateBodyRender(card.transform, new Vector3(170, 0, 0));

        UIButton previewMaterialBtn = UnityHelper.GetButton(content, "Attribute/Materials/Preview");
        UIButton reliveBtn = UnityHelper.GetButton(transform, "Border/Bottom/Relive");
        UIButton backBtn = UnityHelper.GetButton(transform, "Border/Bottom/Back");

        EventDelegate.Add(previewMaterialBtn.onClick, OnClickPreview);
        EventDelegate.Add(reliveBtn.onClick, OnRelive);
        EventDelegate.Add(backBtn.onClick, OnBack);
    }

    private UIHeroBodyRender CreateBodyRender(Transform parent, Vector3 pos)
    {
        GameObject prefab = AssetManager.LoadAtControls("HeroBodyRender");
        GameObject card = UnityEngine.Object.Instantiate(prefab) as GameObject;
        card.transform.parent = parent;
        card.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        card.transform.localPosition = pos;
        return card.GetComponent<UIHeroBodyRender>();
    }

    private void OnClickPreview()
    {
        HeroReliveMaterialPopup.Show(mData.hero_id);
    }

    private void OnRelive()
    {
        AudioManager.PlayButtonSound();
        // A pending requirement message blocks the relive and is shown instead. Otherwise the hero
        // goes to the handler, and the popup stays open.
        if (mTips != string.Empty)
        {
            LabelAlert.Show(mTips);
            return;
        }
        if (Handler != null)
        {
            Handler(Data);
        }
    }

    private void OnBack()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    private void Open()
    {
        PopupManager.AddPopup(gameObject, true);
    }

    private void Close()
    {
        // Notifying with null lets the caller tell a cancel from a confirm. Clearing mInstance
        // makes the next Show build a new popup.
        if (Handler != null)
        {
            Handler(null);
        }
        Handler = null;
        mData = null;
        mInstance = null;
        PopupManager.RemovePopup(gameObject);
    }

    #region static
    public static void Show(HeroValue value, EventHandler handler = null)
    {
        XmlHero hero = XmlModel.Get<XmlHero>(value.hero_id);
        // Heroes without an awake_consume entry cannot relive, nor can heroes whose is_on is not 1
        // and whose quality is below 4.
        if (hero.awake_consume == 0 || (value.is_on != 1 && hero.quality < 4))
        {
            LabelAlert.Show("此夥伴不能進階");
            return;
        }

        if (value.relive_level >= 7)
        {
            LabelAlert.Show("此夥伴已進階至最高等級");
            return;
        }

        // Only one instance exists at a time. A repeat Show reuses it, replacing the handler and
        // data and refreshing it with InvalidNow.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtControls("HeroRelivePopup");
            GameObject item = UnityEngine.Object.Instantiate(prefab) as GameObject;
            mInstance = item.GetComponent<HeroRelivePopup>();
            mInstance.Open();
        }
        mInstance.Handler = handler;
        mInstance.Data = value;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// Refreshes an open popup with new hero data; it does nothing when no popup is open.
    /// </summary>
    public static void Reset(HeroValue value)
    {
        if (mInstance != null)
        {
            mInstance.Data = value;
            mInstance.InvalidNow();
        }
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }

    private static HeroRelivePopup mInstance = null;
    #endregion
}
