/*
 * Runs the popup that levels up a treasure by spending other treasures as material, with one
 * shared instance driven through the static Show, Reset, ShowEffect and Hide methods. Show stores
 * the treasure, the strengthen callback and the close callback, then calls InvalidNow; CommitData
 * draws the treasure's name, level, experience bar and attributes. The player fills the material
 * slots either through StrengthenMaterialPopup, whose result arrives in ConfirmHandler, or with
 * auto-add; both then run UpdateItem to fill the slots and UpdateText to preview experience,
 * silver cost and level gain. The strengthen button passes the treasure and the selection to the
 * callback, and the caller can then play PlayEffect and reload the result with Reset.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using PartTreasurePopup;

public class TreasureStrengthenPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// The one live popup used by the static methods; Close sets it back to null, so a later Show
    /// builds a new instance.
    /// </summary>
    private static TreasureStrengthenPopup mInstance = null;

    /// <summary>
    /// Screen locker, created on the first PlayEffect and reused after that; it is shown while the
    /// effect plays and hidden when the hit animation ends.
    /// </summary>
    private GameObject mLocker;             //锁屏

    private UITreasureBodyRender mBodyRender;
    private TreasureStrengthenAttribute mAttribute;
    private UILabel mSilverCost;
    private UILabel mExpCount;

    private TreasureStrengthenMaterial[] mMaterials;

    private DataEventHandler Handler;
    private TreasureValue Data;
    /// <summary>
    /// Selected materials as TreasureValue objects; it stays null until ConfirmHandler or OnAutoAdd
    /// sets it, and UpdateItem and UpdateText read it without a null check.
    /// </summary>
    private ArrayList mSelectItems;
    /// <summary>
    /// Level-up label text prepared by UpdateText when the preview gains a level;
    /// ShowChangeAttribute shows it once after the effect and then clears it.
    /// </summary>
    private string mChangeAttribute;
    private EventHandler mCloseHandler;

    public EventHandler CloseHandler
    {
        set
        {
            mCloseHandler = value;
        }
    }

    /// <summary>
    /// Comparison used to sort auto-add candidates by quality, lowest first, so low-quality
    /// treasures are used up before better ones; both arguments must be TreasureValue objects.
    /// </summary>
    private static int Compare(object objA, object objB)
    {
        TreasureValue itemValueA = objA as TreasureValue;
        TreasureValue itemValueB = objB as TreasureValue;

        XmlItemTreasure itemTreasureA = XmlModel.Get<XmlItemTreasure>(itemValueA.item_id);
        XmlItemTreasure itemTreasureB = XmlModel.Get<XmlItemTreasure>(itemValueB.item_id);

        int result = itemTreasureA.quality.CompareTo(itemTreasureB.quality);
        return result;
    }

    /// <summary>
    /// InitView and InitComponent run before base.Start, so the layout and the widget fields exist
    /// by the time base.Start runs.
    /// </summary>
    protected override void Start()
    {
        InitView();
        InitComponent();

        base.Start();
    }

    /// <summary>
    /// The bar fills as exp divided by the experience needed at the current level, taken from the
    /// level table named by level_exp; exp 150 against 600 needed gives 0.25. At level 40 or above
    /// the bar shows full and the table is not read.
    /// </summary>
    protected override void CommitData()
    {
        if (null != Data)
        {
            XmlItemTreasure itemTreasure = XmlModel.Get<XmlItemTreasure>(Data.item_id);
            XmlHeroLevelUp heroLevelUp = XmlModel.Get<XmlHeroLevelUp>(itemTreasure.level_exp);

            mBodyRender.Data = Data;

            if (Data.level < 40)
            {
                mAttribute.SetExpProgress((float)Data.exp / heroLevelUp.lv[Data.level]);
            }
            else
            {
                mAttribute.SetExpProgress(1.0f);
            }

            mAttribute.SetName(itemTreasure.name, itemTreasure.quality);
            mAttribute.SetLevel(Data.level);
            mAttribute.SetAddition(Data.refine);

            mAttribute.SetAttribute(TreasureHelper.GetBaseAttributeString(Data));
            mAttribute.SetSkill(TreasureHelper.GetAwawkeAttributeString(Data));
        }
    }
     
    /// <summary>
    /// Positions are scaled from a reference height of 852. For a RealHeight of 1052 the difference
    /// is 200, which gives info y 182.2, material y -163.2 and text y -264.4.
    /// </summary>
    private void InitView()
    {
        UISprite background = UnityHelper.GetSprite(this.transform, "Background");
        background.height = (int)Config.RealHeight;
   
        Transform contentInfo = this.transform.Find("Content/TreasureInfo");
        Vector3 pos = Vector3.zero;
        pos.y = (Config.RealHeight - 852.0f) * 0.211f + 140.0f;
        contentInfo.localPosition = pos;

        Transform material = this.transform.Find("Content/Material");
        pos.y = -(Config.RealHeight - 852.0f) * 0.316f - 100f;
        material.localPosition = pos;

        Transform text = this.transform.Find("Content/Text");
        pos.y = -(Config.RealHeight - 852.0f) * 0.422f - 180f;
        text.localPosition = pos;
    }

    /// <summary>
    /// Every TreasureStrengthenMaterial under Material gets the same click handler, so tapping any
    /// slot opens the same picker.
    /// </summary>
    private void InitComponent()
    {
        GameObject content = UnityHelper.GetObject(this.transform, "Content");
 
        mBodyRender = UnityHelper.Get<UITreasureBodyRender>(content, "TreasureInfo/TreasureBodyRender");
        mAttribute = UnityHelper.Get<TreasureStrengthenAttribute>(content, "TreasureInfo/Attribute");
        
        mSilverCost = UnityHelper.GetLabel(content, "Text/SilverCost");
        mExpCount = UnityHelper.GetLabel(content, "Text/ExpCount");

        GameObject materials = UnityHelper.GetObject(content, "Material");
        mMaterials = materials.GetComponentsInChildren<TreasureStrengthenMaterial>();
        for (int i = 0; i < mMaterials.Length; ++i)
        {
            UIEventListener.Get(mMaterials[i].gameObject).onClick = OnClickRender;
        }

        GameObject bottom = UnityHelper.GetObject(this.transform, "Border/Bottom");
        UIButton strengthen = UnityHelper.GetButton(bottom, "Strengthen");
        UIButton autoAdd = UnityHelper.GetButton(bottom, "AutoAdd");
        UIButton back = UnityHelper.GetButton(bottom, "Back");
  
        EventDelegate.Add(strengthen.onClick, OnStrengthen);
        EventDelegate.Add(autoAdd.onClick, OnAutoAdd);
        EventDelegate.Add(back.onClick, OnBack);
    }
  
    /// <summary>
    /// Passes the current selection, which may be null, to the picker; the picked list comes back
    /// through ConfirmHandler.
    /// </summary>
    private void OnClickRender(GameObject go)
    {
        StrengthenMaterialPopup.Show(Data, mSelectItems, ConfirmHandler);
    }

    /// <summary>
    /// Copies the picked items into a new ArrayList, so later auto-add changes do not alter the
    /// collection the picker handed back.
    /// </summary>
    private void ConfirmHandler(object data)
    {
        mSelectItems = new ArrayList(data as ICollection);
        UpdateItem();
        UpdateText();
    }

    /// <summary>
    /// Shows the level-up label once and then clears it, so a second call shows nothing.
    /// </summary>
    private void ShowChangeAttribute()
    {
        if (mChangeAttribute != null)
        {
            LabelPopup.Show(mChangeAttribute, this.transform);
            mChangeAttribute = null;
        }
    }

    /// <summary>
    /// Empties the selection and the preview but keeps the popup open; Reset calls this before it
    /// loads the updated treasure.
    /// </summary>
    public void Clear()
    {
        Data = null;
        mSelectItems = null;

        mSilverCost.text = "消耗銀幣:   0";
        mExpCount.text = "獲得經驗: 0";
        mAttribute.SetExpLight(0);
        mAttribute.SetAttributeChange(null);
        for (int i = 0; i < mMaterials.Length; ++i)
        {
            mMaterials[i].SetTreasure(null);
        }
    }

    /// <summary>
    /// Slot i shows selected item i, and slots past the end of the selection are emptied; selected
    /// items beyond the number of slots get no slot.
    /// </summary>
    public void UpdateItem()
    {
        for (int i = 0; i < mMaterials.Length; ++i)
        {
            if (i < mSelectItems.Count)
            {
                mMaterials[i].SetTreasure(mSelectItems[i] as TreasureValue);
            }
            else
            {
                mMaterials[i].SetTreasure(null);
            }
        }
    }
    
    /// <summary>
    /// Sums the experience each material gives, and the cost is 15 silver per point: materials
    /// worth 100 and 250 give 350 experience for 5250 silver. The light bar uses the current exp
    /// plus this gain over the same level requirement, so it can go past 1 when a level is gained.
    /// </summary>
    public void UpdateText()
    {
        XmlItemTreasure itemTreasure = XmlModel.Get<XmlItemTreasure>(Data.item_id);
        XmlHeroLevelUp heroLevelUp = XmlModel.Get<XmlHeroLevelUp>(itemTreasure.level_exp);

        int experience = 0;
        for (int i = 0; i < mSelectItems.Count; ++i)
        {
            experience += TreasureHelper.CalculateExperience(mSelectItems[i] as TreasureValue);
        }
        int level = TreasureHelper.CalculateLevelIncrease(Data, experience);
        int exp = Data.exp + experience;

        mSilverCost.text = "消耗銀幣:   " + experience * 15;
        mExpCount.text = "獲得經驗: " + experience;

        if (Data.level < 40)
        {
            mAttribute.SetExpLight((float)exp / heroLevelUp.lv[Data.level]);
        }
        else
        {
            mAttribute.SetExpLight(0);
        }

        // With a gain, the attribute change and the projected level are previewed, and the label
        // text is kept for after the effect; without one, everything returns to the treasure's
        // current values.
        if (level > 0)
        {
            string attribute = TreasureHelper.GetLevelupAttributeString(Data, level);
            mChangeAttribute = TreasureHelper.GetLevelupAttributeLabel(Data, level);

            mAttribute.SetAttributeChange(attribute);
            mAttribute.SetLevel(Data.level + level);

        }
        else
        {
            mChangeAttribute = null;
            mAttribute.SetAddition(Data.refine);
            mAttribute.SetAttributeChange(null);
            mAttribute.SetLevel(Data.level);
        }
    }

    /// <summary>
    /// Fills the selection up to five items; with five already chosen it does nothing. Candidates
    /// come from the treasure's minor_type and etid, and are sorted lowest quality first.
    /// </summary>
    private void OnAutoAdd()
    {
        AudioManager.PlayButtonSound();

        if (mSelectItems != null && mSelectItems.Count > 4)
        {
            return;
        }

        GlobalModel global = ModelManager.GetModel<GlobalModel>();
        XmlModel xml = ModelManager.GetModel<XmlModel>();

        XmlItemTreasure xmlTreasure = xml.GetXmlItem<XmlItemTreasure>(Data.item_id);
        ListCollection materials = new ListCollection(global.GetExpMaterialTreasures(xmlTreasure.minor_type, Data.etid));
        materials.Sort(Compare);

        if (mSelectItems == null)
        {
            mSelectItems = new ArrayList();
        }
        
        for (int i = 0; i < materials.Count; ++i)
        {
            // Five is the cap, which matches the early return above.
            if (mSelectItems.Count == 5)
            {
                break;
            }

            // Skips candidates that are already selected, so the picker's choices are kept and
            // nothing is added twice.
            if (mSelectItems.IndexOf(materials[i]) == -1)
            {
                mSelectItems.Add(materials[i]);
            }
        }

        UpdateItem();
        UpdateText();
    }

    /// <summary>
    /// Checks that at least one material is chosen and that the level is below 40. The strengthen
    /// request itself goes to Handler; this popup does not change the treasure.
    /// </summary>
    private void OnStrengthen()
    {
        AudioManager.PlayButtonSound();

        if ((mSelectItems == null) || (mSelectItems.Count == 0))
        {
            LabelAlert.Show("請選擇作為強化材料的寶物", null);
            return;
        }

        if (Data.level >= 40)
        {
            LabelAlert.Show("當前寶物已達到頂級", null);
            return;
        }

        if (Handler != null)
        {
            Handler(Data, mSelectItems);
        }
    }

    private void OnBack()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    public void Open()
    {
        PopupManager.AddPopup(this.gameObject, true, false);
    }
    
    /// <summary>
    /// Calls the close callback with null, then drops the callbacks, the data and the shared
    /// instance before removing the popup, so static calls made afterwards do nothing.
    /// </summary>
    public void Close()
    {
        if (mCloseHandler != null)
        {
            mCloseHandler.Invoke(null);
        }
        mCloseHandler = null;
        Handler = null;
        Data = null;

        mInstance = null;
        PopupManager.RemovePopup(this.gameObject, true);
    }

    /// <summary>
    /// Locks the screen, then plays a release animation on each visible material slot. After 0.5 s
    /// each one shrinks to 0.6 scale and moves onto the treasure over 0.4 s, then is destroyed. At
    /// 0.9 s, when the moves end, the hit animation plays on the treasure; when it finishes, the
    /// screen unlocks, the level-up label shows and onFinish runs.
    /// </summary>
    public void PlayEffect(EventDelegate.Callback onFinish)
    {
       
        if (mLocker == null)
        {
            mLocker = EffectManager.LockScreen(transform);
        }
        mLocker.SetActive(true);
 
        for (int i = 0; i < mMaterials.Length; ++i)
        {
            if (mMaterials[i].treasureItem.activeSelf)
            {
                UIAnimation ani = EffectManager.Show("Strengthen", "release_", mMaterials[i].transform);
                ani.depth = 40;
                ani.width = 80;
                ani.height = 78;
                ani.framerate = 12;
                ani.Play();
                AudioManager.GetInstance().PlaySound("qianghua");

                UpdateManager.GetInstance().DelayCall((arg) =>
                {
                    UIAnimation aAni = arg as UIAnimation;
                    // Turns the treasure's world position into the animation parent's local space,
                    // because the position tween moves the object in local coordinates.
                    Vector3 center = aAni.transform.parent.InverseTransformPoint(mBodyRender.transform.position);

                    TweenScale scale = TweenScale.Begin(aAni.gameObject, 0.4f, new Vector3(0.6f, 0.6f, 1));
                    TweenPosition position = TweenPosition.Begin(aAni.gameObject, 0.4f, center);
                    position.method = UITweener.Method.EaseOut;
                    EventDelegate.Add(position.onFinished, () =>
                    {
                        Destroy(aAni.gameObject);
                    }, true);
                }, 0.5f, ani);//play move anim
            }
        }

        UpdateManager.GetInstance().DelayCall(() =>
        {
            UIAnimation ani = EffectManager.Show("Strengthen", "hit_", mBodyRender.transform);
            ani.depth = 40;
            ani.width = 306;
            ani.height = 448;
            ani.framerate = 18;
            ani.destroyOnFinish = true;
            ani.loop = false;
            ani.Play();
            ani.onFinished = () =>
            {
                mLocker.SetActive(false);
                ShowChangeAttribute();//attribute strengthen

                if (onFinish != null)
                {
                    onFinish();
                }
                // Uses the shared instance rather than this, so the success name is placed on
                // whichever popup is live at that time.
                EffectManager.ShowName("strengthen_succ", mInstance.transform, 999);
            };
        }, 0.9f);
    }

    /// <summary>
    /// Treasures whose level_exp is 0 cannot be strengthened. The prefab is built and opened only
    /// when no instance exists; every call replaces the callbacks and data, but an existing
    /// selection is kept.
    /// </summary>
    public static void Show(TreasureValue value, DataEventHandler handler = null, EventHandler closeHandler = null)
    {
        XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(value.item_id);
        if (xmlTreasure.level_exp == 0)
        {
            LabelAlert.Show("該寶物不能強化", null);
            return;
        }

        if (mInstance == null)
        {
            GameObject popup = AssetManager.LoadAtControls("TreasureStrengthenPopup");
            GameObject instance = Instantiate(popup) as GameObject;
            mInstance = instance.GetComponent<TreasureStrengthenPopup>();

            mInstance.Open();
        }

        mInstance.Handler = handler;
        mInstance.CloseHandler = closeHandler;
        mInstance.Data = value;
        mInstance.InvalidNow();
    }

    /// <summary>
    /// Reloads the popup with the updated treasure and an empty selection; it does nothing when no
    /// popup is open.
    /// </summary>
    public static void Reset(TreasureValue value)
    {
        if (mInstance != null)
        {
            mInstance.Clear();
            mInstance.Data = value;
            mInstance.InvalidNow();
        }
    }

    public static void ShowEffect(EventDelegate.Callback onFinish)
    {
        if (mInstance != null)
        {
            mInstance.PlayEffect(onFinish);
        }
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.Close();
        }
    }
}
