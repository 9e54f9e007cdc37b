/*
 * Shows one reused popup for strengthening an equipment item: its level against a cap of twice the
 * user level, before/after attribute rows for one more level, and the silver cost of the next
 * level. Show creates the instance once and sets Data, which CommitData renders. The buttons ask
 * EquipModel for a single or automatic upgrade, and replies return through two model observers.
 * Each reply step plays a callback chain: hammer animation, strengthen animation, crit and
 * level-gain text, then a one-second timer that stores the item and re-enables the buttons.
 */
using UnityEngine;

public class EquipStrengthenPopup : UIAutoCommitBehaviour
{
	private static EquipStrengthenPopup mInstance = null;
	
	private UIEquipBodyRender mEquipCard;
	private UIButton mReturnBtn;
    private UIButton mAutomatiBtn;
    private UIButton mStrengthenBtn;
	
	private UILabel mItemName, mLvLabel, mInfoLabel, mSliverNum;

    private UISprite mCrit;
    private UISprite mLevelUp;


    private UILabel mLevelUpNum;
    private UILabel mAdd;
    private UISprite mCollection;

    private UISprite mHammerEffects;
    private UIAnimation mHammerEffect;

    private UISprite mEquipStrengthenEffects;
    private UIAnimation mEquipStrengthenEffect;
    
    /// <summary>
    /// True while an automatic run is being replayed; single and automatic upgrade requests are
    /// ignored while it is set.
    /// </summary>
    protected bool mAuto = false;

    /// <summary>
    /// The EquipValue being shown, held as object; CommitData and the upgrade handlers cast it
    /// back.
    /// </summary>
    private object Data;
    
    private EquipModel mModel = null;

    private EventHandler mCloseHandler;

    protected UIListContent mListContent;

    /// <summary>
    /// The reply step being animated, kept from OnShowHammerEffects until the chain reaches
    /// OnUpItemLevel and OnUpItemLevelEnd.
    /// </summary>
    object mUpItemData = null;
    /// <summary>
    /// Steps of an automatic run taken from proc_list, each read for nlv, dodge and d_lv; mAutoNum
    /// is the index of the next step to replay.
    /// </summary>
    protected object[] mAutoList;
    protected int mAutoNum = 0;

    /// <summary>
    /// InitComponent must run before the observers and button hooks below, since both use the
    /// fields it fills.
    /// </summary>
    protected override void Start()
    {
        this.InitView();
        this.InitComponent();

        mListContent = base.gameObject.GetComponentInChildren<UIListContent>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("LvUpChangeItemRenderer", "Equip");
        mListContent.DataProvider = null;

        mModel = ModelManager.GetModel<EquipModel>();
        mModel.AddObserver("Up_item_level", OnOneUpItem);
        mModel.AddObserver("Auto_up_item_level", OnAutoUpItem);

        EventDelegate.Add(mReturnBtn.onClick, OnClose);
        EventDelegate.Add(mAutomatiBtn.onClick, OnAutomati);
        EventDelegate.Add(mStrengthenBtn.onClick, OnStrengthen);

        base.Start();
    }

    /// <summary>
    /// Unregisters both model observers and both timer handlers this class adds, so none of them
    /// calls back after the popup is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Up_item_level", OnOneUpItem);
            mModel.RemoveObserver("Auto_up_item_level", OnAutoUpItem);
        }
        UpdateManager.GetInstance().RemoveTimerHandler(OnUpItemLevelEnd);
        UpdateManager.GetInstance().RemoveTimerHandler(OnAddTimer);
    }
     
	private void InitView()
	{
        
	}
	
	private void InitComponent()
	{
        this.mEquipCard = UnityHelper.Get<UIEquipBodyRender>(transform, "CenterCanvas/EquipBodyRender");
        this.mReturnBtn = UnityHelper.GetButton(transform, "buttonGroup/ReturnBtn");
        this.mAutomatiBtn = UnityHelper.GetButton(transform, "buttonGroup/AutomaticBtn");
        this.mStrengthenBtn = UnityHelper.GetButton(transform, "buttonGroup/StrengthenBtn");

        UnityEngine.Transform t = UnityHelper.Get<UnityEngine.Transform>(transform, "CenterCanvas/RightPanel/WhitePanel");
        this.mItemName = UnityHelper.GetLabel(t, "ItemName");
        this.mLvLabel = UnityHelper.GetLabel(t, "LvLabel");
        this.mInfoLabel = UnityHelper.GetLabel(t, "InfoLabel");
        // Fixed hint that smelting or selling returns the whole strengthening cost.
        mInfoLabel.text = "[006600]熔鍊或出售將返\n還全部強化花費";
        this.mSliverNum = UnityHelper.GetLabel(t, "SliverNum");

        this.mCollection = UnityHelper.GetSprite(transform, "AniPanel/Collection");
        this.mCrit = UnityHelper.GetSprite(mCollection, "Crit");
        this.mLevelUp = UnityHelper.GetSprite(mCollection, "LevelUp");
        this.mLevelUpNum = UnityHelper.GetLabel(mCollection, "LevelUp/Label");
        this.mAdd = UnityHelper.GetLabel(transform, "AniPanel/Add");
      

        this.mHammerEffects = UnityHelper.GetSprite(transform, "CenterCanvas/HammerEffects");
        // Both effect sprites start hidden and are shown only while their animation plays.
        this.mHammerEffects.gameObject.SetActive(false);
        this.mHammerEffect = this.mHammerEffects.GetComponent<UIAnimation>();

        this.mEquipStrengthenEffects = UnityHelper.GetSprite(transform, "CenterCanvas/EquipStrengthenEffects");
        this.mEquipStrengthenEffects.gameObject.SetActive(false);
        this.mEquipStrengthenEffect = this.mEquipStrengthenEffects.GetComponent<UIAnimation>();
	}
		
	protected override void CommitData()
	{
        if (Data != null)
        {
            EquipValue equip = Data as EquipValue;
            XmlItemArm xml = XmlModel.Get<XmlItemArm>(equip.item_id);
            GlobalModel gmodel = ModelManager.GetModel<GlobalModel>();
            this.mEquipCard.Data = equip;
            this.mItemName.text = xml.name;
            this.mItemName.color = ColorConfig.GetColor((int)xml.quality);

            // The number after the slash is twice the user's level, e.g. a level 12 item for a
            // level 30 user shows 12/60.
            mLvLabel.text = "[0033ff]等級[-][000000]" + equip.level + "/" + gmodel.User.level * 2 + "[-]";
            mListContent.DataProvider = CreateLvChangeData(equip);
            XmlReinforceFee costxml = XmlModel.Get<XmlReinforceFee>(xml.strengthenfee_id);
            // Costs are indexed by level - 1: with 50 entries, level 50 reads index 49, while
            // level 51 gives 50 > 49 and shows the cap text instead.
            if (equip.level - 1 > costxml.upgrade_cost_lv.Length - 1)
            {
                this.mSliverNum.text = "[4A190A]強化已到上限";
            }
            else
            {
                this.mSliverNum.text = "[4A190A]" + costxml.upgrade_cost_lv[equip.level-1];
            }
        }
	}

    /// <summary>
    /// Builds the list rows: one for level when it is above zero, and one for each attribute whose
    /// base value from CalculateEquipAttribute is above zero.
    /// </summary>
    private ListCollection CreateLvChangeData(EquipValue val)
    {
        CopyEquipValue copy = new CopyEquipValue();
        copy.copy(val as object);

        EquipValue copyval = copy.GetEquipValue();
        EquipValue copyUpval = copy.GetEquipValue();
        // Only the second value gets the extra level and feeds the after column; each current
        // attribute is floored, e.g. 152.7 before and 160.2 after show as 152 and 160.
        copyUpval.level++;

        AttributeValue value = EquipHelper.CalculateEquipAttribute(copyval);

        ListCollection collection = new ListCollection();
        if (copyval.level > 0)
        {
            LvUpChangeValue lvVal = new LvUpChangeValue();
            lvVal.beforeStr = "[4A190A]等級[-][000000]" + copyval.level + "[-]";
            lvVal.afterStr  = "[4A190A]" + copyUpval.level + "[-]";
            collection.Add(lvVal);
        }
        if (value.hp > 0)
        {
            LvUpChangeValue lvVal = new LvUpChangeValue();
            lvVal.beforeStr = "[4A190A]生命[-][000000]" + Mathf.Floor(EquipHelper.CalculateCurrentAttribute(copyval).hp) + "[-]";
            lvVal.afterStr = "[4A190A]" + Mathf.Floor(EquipHelper.CalculateCurrentAttribute(copyUpval).hp) + "[-]";
            collection.Add(lvVal);
        }

        if (value.damage > 0)
        {
            LvUpChangeValue lvVal = new LvUpChangeValue();
            lvVal.beforeStr = "[4A190A]攻擊[-][000000]" + Mathf.Floor(EquipHelper.CalculateCurrentAttribute(copyval).damage) + "[-]";
            lvVal.afterStr = "[4A190A]" + Mathf.Floor(EquipHelper.CalculateCurrentAttribute(copyUpval).damage) + "[-]";
            collection.Add(lvVal);
        }

        if (value.magDefend > 0)
        {
            LvUpChangeValue lvVal = new LvUpChangeValue();
            lvVal.beforeStr = "[4A190A]法防[-][000000]" + Mathf.Floor(EquipHelper.CalculateCurrentAttribute(copyval).magDefend) + "[-]";
            lvVal.afterStr = "[4A190A]" + Mathf.Floor(EquipHelper.CalculateCurrentAttribute(copyUpval).magDefend) + "[-]";
            collection.Add(lvVal);
        }

        if (value.phyDefend > 0)
        {
            LvUpChangeValue lvVal = new LvUpChangeValue();
            lvVal.beforeStr = "[4A190A]物防[-][000000]" + Mathf.Floor(EquipHelper.CalculateCurrentAttribute(copyval).phyDefend) + "[-]";
            lvVal.afterStr = "[4A190A]" + Mathf.Floor(EquipHelper.CalculateCurrentAttribute(copyUpval).phyDefend) + "[-]";
            collection.Add(lvVal);
        }

        return collection;
    }
    
    /// <summary>
    /// Clears the automatic flag and pushes Data into GlobalModel before the close handler receives
    /// it, so the caller gets the upgraded item.
    /// </summary>
    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        mAuto = false;
        UpdateEquip(Data as EquipValue);
        if (mCloseHandler != null)
        {
            mCloseHandler(this.Data);
        }
        PopupManager.RemovePopup(gameObject, true);
    }
    
    private void OnAutomati()
    {
        AudioManager.PlayButtonSound();
        // A request goes out only when no automatic run is replaying; its result arrives through
        // the observers registered in Start.
        if (!mAuto)
        {
            mModel.DoAutoUpItemLevel((Data as EquipValue).etid);
        }
    }
    
    private void OnStrengthen()
    {
        AudioManager.PlayButtonSound();
        if (!mAuto)
        {
            mModel.DoUpItemLevel((Data as EquipValue).etid);
        }
    }

    /// <summary>
    /// Entry of the effect chain for one upgrade step; both upgrade buttons stay disabled until
    /// OnUpItemLevelEnd. The effect atlas is loaded on first use only.
    /// </summary>
    private void OnShowHammerEffects(object data)
    {
        this.mStrengthenBtn.enabled = false;
        this.mAutomatiBtn.enabled = false;
        this.mUpItemData = data;
        this.mHammerEffects.gameObject.SetActive(true);
        if (this.mHammerEffects.atlas == null)
        {
            string url = AssetURI.GetUIEffectsPath("HammerEffects");
            UIAtlas atlas = AssetManager.Load<UIAtlas>(url);
            this.mHammerEffects.atlas = atlas;
        }

        this.mHammerEffect.onFinished = OnHammerEffectFinish;
        this.mHammerEffect.Play();
    }

    /// <summary>
    /// Hides and rewinds the hammer so it can replay on the next step, then starts the second
    /// effect.
    /// </summary>
    private void OnHammerEffectFinish()
    {
        this.mHammerEffects.gameObject.SetActive(false);
        this.mHammerEffect.ResetToBeginning();
        this.OnShowEquipStrengthenEffects();
    }

    private void OnShowEquipStrengthenEffects()
    {
        this.mEquipStrengthenEffects.gameObject.SetActive(true);
        if (this.mEquipStrengthenEffects.atlas == null)
        {
            string url = AssetURI.GetUIEffectsPath("EquipStrengthenEffects");
            UIAtlas atlas = AssetManager.Load<UIAtlas>(url);
            this.mEquipStrengthenEffects.atlas = atlas;
        }
        AudioManager.GetInstance().PlaySound("qianghua");
        this.mEquipStrengthenEffect.onFinished = OnEquipStrengthenEffectFinish;
        this.mEquipStrengthenEffect.Play();
    }

    /// <summary>
    /// The end of the second effect hands the stored step data to OnUpItemLevel.
    /// </summary>
    private void OnEquipStrengthenEffectFinish()
    {
        this.mEquipStrengthenEffects.gameObject.SetActive(false);
        this.mEquipStrengthenEffect.ResetToBeginning();
        this.OnUpItemLevel(mUpItemData);
    }

    /// <summary>
    /// A single upgrade stores the new item from itemvo at once, but the view redraws with it only
    /// when the chain reaches OnUpItemLevelEnd.
    /// </summary>
    private void OnOneUpItem(object data)
    {
        Data = ObjectHelper.Get<EquipValue>((data as ASObject)["itemvo"]);
        OnShowHammerEffects(data);
    }

    /// <summary>
    /// The final item from itemvo is stored first, then proc_list is replayed; the timer repeats
    /// every 1.5 seconds, and the direct call starts the first step without waiting.
    /// </summary>
    private void OnAutoUpItem(object data)
    {
        mAuto = true;
        UpdateEquip(ObjectHelper.Get<EquipValue>((data as ASObject)["itemvo"]));
        mAutoNum = 0;
        this.mAutoList = (data as ASObject)["proc_list"] as object[];
        UpdateManager.GetInstance().AddTimerHandler(OnAddTimer, 1.5f, -1);
        OnAddTimer();
    }

    /// <summary>
    /// Clears a pending end timer and stops leftover tweens from the previous step, then resets
    /// scale, alpha and the Add label's height so each step animates from the same start.
    /// </summary>
    private void OnUpItemLevel(object data)
    {
        UpdateManager.GetInstance().RemoveTimerHandler(OnUpItemLevelEnd);
        OnTweenEnabledFalse();
        mCollection.transform.localScale = new Vector3(1, 1, 1);
        mCollection.alpha = 1;
        mAdd.alpha = 1;
        mAdd.transform.localPosition = new Vector3(mAdd.transform.position.x, -69, 0);
        // A dodge value of 1 shows the crit sprite; any other value hides it.
        if ((int)((data as ASObject)["dodge"]) == 1)
        {
            mCrit.gameObject.SetActive(true);
        }
        else
        {
            mCrit.gameObject.SetActive(false);
        }

        // d_lv is the number of levels gained in this step and also scales the growth text below.
        mLevelUpNum.text = "[de11ff]" + (int)((data as ASObject)["d_lv"]) + "[-]";
        mLevelUp.gameObject.SetActive(true);
        mCollection.transform.localScale = new Vector3(1, 1, 1);
        // mCollection grows to 1.5 times its size in 0.1 s, and OnUpItemLevelAfter shrinks it back
        // over another 0.1 s.
        TweenScale scale = TweenScale.Begin(mCollection.transform.gameObject, 0.1f, new Vector3(1.5f, 1.5f, 1));
        scale.SetOnFinished(OnUpItemLevelAfter);
        mAdd.text = GetLvUpGrowString(XmlModel.Get<XmlItemArm>((Data as EquipValue).item_id), (int)((data as ASObject)["d_lv"]));
        mAdd.gameObject.SetActive(true);
        // The growth text rises 15 units in 0.5 s, then OnUpItemLevelPosEnd lifts it 30 more while
        // it fades over 1.5 s.
        TweenPosition pos = TweenPosition.Begin(mAdd.gameObject, 0.5f, new Vector3(mAdd.transform.position.x, mAdd.transform.position.y + 15, 0));
        pos.SetOnFinished(OnUpItemLevelPosEnd);
    }

    private void OnUpItemLevelAfter()
    {
        TweenScale scale = TweenScale.Begin(mCollection.transform.gameObject, 0.1f, new Vector3(1, 1, 1));
        scale.SetOnFinished(OnUpItemLevelAfter1);
    }

    /// <summary>
    /// Drops the TweenScale left on mCollection and waits one second, run once, before the step
    /// ends.
    /// </summary>
    private void OnUpItemLevelAfter1()
    {
        if (this.mCollection.GetComponent<TweenScale>() != null)
        {
            Object.Destroy(this.mCollection.GetComponent<TweenScale>());
        }

        UpdateManager.GetInstance().AddTimerHandler(OnUpItemLevelEnd, 1f, 1);
    }

    /// <summary>
    /// Fades the crit and level text, stores the item if the step carries itemvo, and re-enables
    /// the buttons. An automatic step without itemvo stores nothing, since OnAutoUpItem already
    /// stored the final item.
    /// </summary>
    private void OnUpItemLevelEnd()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(OnUpItemLevelEnd);
        TweenAlpha.Begin(mCollection.transform.gameObject, 0.5f, 0);

        if ((mUpItemData as ASObject).ContainsKey("itemvo"))
        {
            UpdateEquip(ObjectHelper.Get<EquipValue>((mUpItemData as ASObject)["itemvo"]));
        }

        this.mStrengthenBtn.enabled = true;
        this.mAutomatiBtn.enabled = true;
    }

    private void OnUpItemLevelPosEnd()
    {
        TweenPosition.Begin(mAdd.gameObject, 0.5f, new Vector3(mAdd.transform.position.x, mAdd.transform.position.y + 30, 0));
        TweenAlpha.Begin(mAdd.transform.gameObject, 1.5f, 0);
    }

    /// <summary>
    /// Disables tweens still running on mCollection and mAdd so they cannot overwrite the values
    /// OnUpItemLevel resets.
    /// </summary>
    private void OnTweenEnabledFalse()
    {
        if (this.mCollection.GetComponent<TweenScale>() != null)
        {
            this.mCollection.GetComponent<TweenScale>().enabled = false;
        }

        if (this.mCollection.GetComponent<TweenAlpha>() != null)
        {
            this.mCollection.GetComponent<TweenAlpha>().enabled = false;
        }

        if (this.mAdd.GetComponent<TweenAlpha>() != null)
        {
            this.mAdd.GetComponent<TweenAlpha>().enabled = false;
        }

        if (this.mAdd.GetComponent<TweenPosition>() != null)
        {
            this.mAdd.GetComponent<TweenPosition>().enabled = false;
        }
    }
    
    /// <summary>
    /// Keeps Data and GlobalModel's entry in step, then sets mInvalidate and calls Validate so the
    /// base class commits the new Data.
    /// </summary>
    private void UpdateEquip(EquipValue data)
    {
        Data = data;
        GlobalModel model = ModelManager.GetModel<GlobalModel>();
        model.UpdateEquip(data);
        this.mInvalidate = true;
        Validate();
    }

    /// <summary>
    /// Replays one automatic step per timer tick. It starts the effect chain for that step and
    /// previews level nlv on a CopyEquipValue result. Labels, rows and cost then show the
    /// intermediate level while Data already holds the final item.
    /// </summary>
    private void OnAddTimer()
    {
        if (mAutoList.Length > 0 && mAutoNum < mAutoList.Length)
        {
            OnShowHammerEffects(mAutoList[mAutoNum]);
            CopyEquipValue cv = new CopyEquipValue();
            cv.copy(Data);
            EquipValue value = cv.GetEquipValue();
            value.level = (int)((mAutoList[mAutoNum] as ASObject)["nlv"]);
            XmlItemArm xml = XmlModel.Get<XmlItemArm>(value.item_id); 
            GlobalModel gmodel = ModelManager.GetModel<GlobalModel>();
            mLvLabel.text = "[0033ff]等級[-][000000]" + value.level + "/" + gmodel.User.level * 2 + "[-]";
            mListContent.DataProvider = CreateLvChangeData(value);
            
            XmlReinforceFee costxml = XmlModel.Get<XmlReinforceFee>(xml.strengthenfee_id);
            if (value.level - 1 > costxml.upgrade_cost_lv.Length - 1)
            {
                this.mSliverNum.text = "[006600]強化已到上限";
            }
            else
            {
                this.mSliverNum.text = "[006600]" + costxml.upgrade_cost_lv[value.level - 1];
            }
            mAutoNum++;
        }
        else
        {
            // After the last step, a level still under twice the user level shows the alert saying
            // silver is short; the timer is then removed and upgrade requests are accepted again.
            EquipValue value = Data as EquipValue;
            if (value.level < GlobalModel.GetUser().level * 2)
            {
                LabelAlert.Show("銀幣不足", null);
            }
            UpdateManager.GetInstance().RemoveTimerHandler(OnAddTimer);
            mAuto = false;
        }
    }


    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }

    public void Open(Transform transform)
    {
        PopupManager.AddPopup(gameObject, false, false, transform);
    }
    /// <summary>
    /// The first call loads the prefab, instantiates it and opens it through PopupManager; later
    /// calls reuse the cached instance. Every call replaces Data and the close handler, then calls
    /// InvalidNow.
    /// </summary>
    public static void Show(object data,Transform transform, EventHandler closeHandler = null)
    {
        if (mInstance == null)
        {
            GameObject obj = AssetManager.LoadAtModule("EquipStrengthenPopup", "Equip");
            GameObject go = Instantiate(obj) as GameObject;
            mInstance = go.GetComponent<EquipStrengthenPopup>();
            mInstance.Open(transform);
        }
        mInstance.Data = data;
        mInstance.CloseHandler = closeHandler;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// Builds the growth lines for the levels gained, skipping any grow value that is not positive;
    /// each is divided by 100 then multiplied by level, e.g. grow_hp 500 with level 2 gives "生命:
    /// +10". A null item gives an empty string.
    /// </summary>
    public string GetLvUpGrowString(XmlItemArm xmlItem, int level)
    {
        string str = string.Empty;
        if (xmlItem == null)
        {
            return str;
        }
        if (xmlItem.grow_hp > 0)
        {
            str += "生命: +" + (xmlItem.grow_hp / 100) * level + "\n";
        }
        if (xmlItem.grow_attack > 0)
        {
            str += "攻擊: +" + (xmlItem.grow_attack / 100) * level + "\n";
        }
        if (xmlItem.grow_physical_defend > 0)
        {
            str += "物防: +" + (xmlItem.grow_physical_defend / 100) * level + "\n";
        }

        if (xmlItem.grow_magic_defend > 0)
        {
            str += "法防: +" + (xmlItem.grow_magic_defend / 100) * level + "\n";
        }

        return str;
    }
}
