/*
 * Builds a smelting batch of heroes, equipment or treasures and sends it with
 * DragonModel.DoStartSmeltRequest. The three category buttons fill the selection from GlobalModel,
 * up to five items, taking eligible items sorted ascending by a config rank. Clicking a material
 * slot instead opens DragonSelectController with the current selection, and OnSmelt replaces the
 * selection with the returned list. Both paths render slots through SetMaterial, which passes
 * items of quality 5 or more to SetTips for a confirmation alert, and both build mSmelt_list as a
 * comma-terminated id string. mMajorType (7, 1, 3) drives rendering and the selector, while mType
 * (1, 2, 3) is what the request sends.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 神龍熔鍊
/// date:2016/8/8
/// name:DragonSmeltController
/// </summary>
public class DragonSmeltController : Controller
{
    private UIButton mBtnExplain;//規則
    /// <summary>
    /// Rules panel, shown by OnClickExplain and hidden by its own close button.
    /// </summary>
    private DragonSmeltExplainController mExplain;
    private GameObject mMaterials;//熔鍊列表
    /// <summary>
    /// Slot renderers under Materials; slot i shows mSelectItems[i] or is cleared with
    /// SetData(null).
    /// </summary>
    private DragonMaterial[] mMaterialRenders;
    private UIButton mBtnSmelt;//熔煉
    private TweenScale mTweenScale;
    private UISprite mBg;
    private UIButton mBtnHero;//夥伴
    private UIButton mBtnEquip;//裝備
    private UIButton mBtnTreasure;//寶物
    private UIButton mBtnShop;//商店
    private DragonModel mDragonModel;
    /// <summary>
    /// Current selection, expected to hold one kind of item matching mMajorType; SetMaterial skips
    /// entries of any other kind.
    /// </summary>
    private ArrayList mSelectItems;
    /// <summary>
    /// Smelt type sent with the request: 1 hero, 2 equipment, 3 treasure, and 0 while OnSmelt
    /// rebuilds it.
    /// </summary>
    private int mType;
    /// <summary>
    /// Category code passed to DragonSelectController and tested by SetMaterial and SetTips: 7
    /// hero, 1 equipment, 3 treasure.
    /// </summary>
    private int mMajorType = 7;//獲取的類型
    private string mSmelt_list = string.Empty;//目標id
    private string mStrNeedTips = string.Empty;//需要的提示
    private string mStrDesc = string.Empty;//所有描述
    private string mStrEnd = string.Empty;//結尾
    /// <summary>
    /// Set to 1 when any rendered item has quality 5 or more; makes OnClickSmelt ask for
    /// confirmation first.
    /// </summary>
    private int mNeedTip;//是否需要彈窗提示

    protected override void Start()
    { 
        base.Start();
 
        Transform bottom = UnityHelper.Get<Transform>(transform, "Bottom");
        // Places the bottom bar at y = 180 - Config.RealHeight so it follows the screen height.
        bottom.localPosition = new Vector3(0, -Config.RealHeight + 180, 0);

        mDragonModel = ModelManager.GetModel<DragonModel>();
        mBtnExplain = UnityHelper.Get<UIButton>(transform, "Border/BtnExplain");
        mExplain = UnityHelper.Get<DragonSmeltExplainController>(transform, "Explain");
        EventDelegate.Add(mBtnExplain.onClick, OnClickExplain);

        mBtnSmelt = UnityHelper.GetButton(transform, "Materials/BtnSmelt");
        // The smelt button stays disabled until a selection exists; SetTweenScale keeps its pulse
        // in step with that state.
        mBtnSmelt.isEnabled = false;
        EventDelegate.Add(mBtnSmelt.onClick, OnClickSmelt);
        mTweenScale = mBtnSmelt.GetComponentInChildren<TweenScale>();
        SetTweenScale(mBtnSmelt.isEnabled);

        mMaterials = UnityHelper.GetObject(transform, "Materials");
        mMaterialRenders = mMaterials.GetComponentsInChildren<DragonMaterial>();
        for(int i= 0;i< mMaterialRenders.Length; i++)
        {
            // Every slot opens the same selector; which slot was clicked is not used.
            UIEventListener.Get(mMaterialRenders[i].gameObject).onClick = OnClickRender;
        }

        mBtnHero = UnityHelper.GetButton(transform, "Bottom/BtnHero");
        EventDelegate.Add(mBtnHero.onClick, OnClickHero);
        mBtnEquip = UnityHelper.GetButton(transform, "Bottom/BtnEquip");
        EventDelegate.Add(mBtnEquip.onClick, OnClickEquip);
        mBtnTreasure = UnityHelper.GetButton(transform, "Bottom/BtnTreasure");
        EventDelegate.Add(mBtnTreasure.onClick, OnClickTreasure);

        mBtnShop = UnityHelper.GetButton(transform, "Border/BtnShop");
        EventDelegate.Add(mBtnShop.onClick, OnClickShop);

        mSelectItems = new ArrayList();

        //bg
        mBg = UnityHelper.GetSprite(transform, "Materials/Bg");
    }

    /// <summary>
    /// Enabled gives a ping-pong scale to 1.2; disabled gives a single tween to normal scale.
    /// Resetting and replaying applies the new target at once.
    /// </summary>
    private void SetTweenScale(bool Bool)
    {
        if (Bool)
        {
            mTweenScale.to = new Vector3(1.2f, 1.2f, 1.2f);
            mTweenScale.style = UITweener.Style.PingPong;
        }
        else
        {
            mTweenScale.to = Vector3.one;
            mTweenScale.style = UITweener.Style.Once;
        }
        mTweenScale.ResetToBeginning();
        mTweenScale.PlayForward();
    }
    public void SetVistable(bool Bool)
    {
        // Does nothing while the panel is inactive.
        if (this.gameObject.activeSelf == true)
        {
            mBtnSmelt.gameObject.SetActive(Bool);
            mBg.gameObject.SetActive(Bool);
        }
    }
    private void OnClickShop()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        ModuleManager.Show("SecretStore");
    }
    private void OnClickHero()
    {
        AudioManager.PlayButtonSound();
        // Keeps an existing hero selection so the button tops it up, but drops an equipment or
        // treasure selection.
        if (mSelectItems.Count >= 1)
        {
            if ((mSelectItems[0] is CopyEquipValue) || (mSelectItems[0] is TreasureValue))
            {
                mSelectItems.Clear();
            }
        }
        mBtnSmelt.isEnabled = false;
        SetTweenScale(mBtnSmelt.isEnabled);
        mType = 1;
        mSmelt_list = string.Empty;
        mStrNeedTips = string.Empty;
        mMajorType = 7;

        mNeedTip = 0;
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List<HeroValue> heroList = new List<HeroValue>();
        List<HeroValue> tmpHeroes = globalModel.Heroes;
        foreach(HeroValue obj in tmpHeroes)
        {
            XmlHero heroObj = XmlModel.Get<XmlHero>(obj.hero_id);
            // Eligible heroes have is_on equal to 8, relive_level 0 and decompose_able 1. Heroes
            // already selected (same htid) are removed again by the loop below.
            if ((obj.is_on == 8
                && obj.relive_level == 0
                && heroObj.decompose_able == 1))
            {
                heroList.Add(obj);
                for (var i = 0; i < mSelectItems.Count; i++) //過濾已選的
                {
                    if (mSelectItems[i] != null)
                    {
                        HeroValue hero = mSelectItems[i] as HeroValue;
                        if (hero.htid == obj.htid)
                        {
                            heroList.Remove(obj);
                        }
                    }
                }
            }
        }
        // Ascending by qualifications, so the lowest-ranked heroes come first and are the ones
        // auto-selected.
        var orderList = from a in heroList orderby XmlModel.Get<XmlHero>(a.hero_id).qualifications select a;
        ArrayList orderHeroes = new ArrayList();
        foreach (var item in orderList)
        {
            orderHeroes.Add(item);
        }
        // Takes only as many as fit in five slots. Example: with 2 already selected and 7
        // eligible, 3 are taken and the selection ends at 5.
        var selects = heroList.Count > (5 - mSelectItems.Count) ? (5 - mSelectItems.Count) : heroList.Count;
        for (var i = 0; i < selects; i++)
        {
            mSelectItems.Add(orderHeroes[i]);
        }

        // Redraws every slot; slots past the end of the selection are cleared.
        for (var i = 0; i < mMaterialRenders.Length; i++)
        {
            if (mSelectItems != null && i < mSelectItems.Count)
            {
                SetMaterial(i);
            }
            else
            {
                mMaterialRenders[i].SetData(null);
            }
        }
        // Rebuilds the id list from the whole selection, old and new items. Example: htids 101 and
        // 205 give "101,205,".
        for (var i = 0; i < mSelectItems.Count; i++)
        {
            HeroValue hero = mSelectItems[i] as HeroValue;
            if (hero != null)
            {
                mSmelt_list = mSmelt_list + hero.htid + ",";
            }
        }

        // The smelt button is enabled only when something was selected.
        if (mSelectItems.Count <= 0)
        {
            LabelAlert.Show("目前沒有符合熔鍊條件的夥伴", null);
        }
        else
        {
            mBtnSmelt.isEnabled = true;
            SetTweenScale(mBtnSmelt.isEnabled);
        }
    }
    private void OnClickEquip()
    {
        AudioManager.PlayButtonSound();        
        // Same flow as OnClickHero for equipment: backup equips with decompose_able 1,
        // deduplicated by etid, sorted by quality, fill up to five slots.
        if (mSelectItems.Count >= 1)
        {
            if ((mSelectItems[0] is HeroValue) || (mSelectItems[0] is TreasureValue))
            {
                mSelectItems.Clear();
            }
        }
        mBtnSmelt.isEnabled = false;
        SetTweenScale(mBtnSmelt.isEnabled);
        mType = 2;
        mSmelt_list = string.Empty;
        mStrNeedTips = string.Empty;
        mMajorType = 1;

        mNeedTip = 0;
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List<CopyEquipValue> equipList = new List<CopyEquipValue>();        
        List<EquipValue> tmpEquips = globalModel.GetBackupEquips();
        foreach (EquipValue obj in tmpEquips)
        {
            if (XmlModel.Get<XmlItemArm>(obj.item_id).decompose_able == 1)
            {
                // Each equip is copied into a new CopyEquipValue, so the duplicate check below
                // compares etid, not references.
                CopyEquipValue copyEquip = new CopyEquipValue();
                copyEquip.copy(obj);
                equipList.Add(copyEquip);
                for (var i = 0; i < mSelectItems.Count; i++)//過濾已選的
                {
                    if (mSelectItems[i] != null)
                    {
                        CopyEquipValue equip = mSelectItems[i] as CopyEquipValue;
                        if (equip.etid == copyEquip.etid)
                        {
                            equipList.Remove(copyEquip);
                        }
                    }
                }
            }
        }
        var orderList = from a in equipList orderby XmlModel.Get<XmlItemArm>(a.item_id).quality select a;
        ArrayList orderEquips = new ArrayList();
        foreach (var item in orderList)
        {
            orderEquips.Add(item);
        }
        var selects = equipList.Count > (5 - mSelectItems.Count) ? (5 - mSelectItems.Count) : equipList.Count;
        for (var i = 0; i < selects; i++)
        {
            mSelectItems.Add(orderEquips[i]);
        }
        for (var i = 0; i < mMaterialRenders.Length; i++)
        {
            if (mSelectItems != null && i < mSelectItems.Count)
            {
                SetMaterial(i);
            }
            else
            {
                mMaterialRenders[i].SetData(null);
            }
        } 
        for (var i = 0; i < mSelectItems.Count; i++)
        {
            CopyEquipValue equip = mSelectItems[i] as CopyEquipValue;
            if (equip != null)
            {
                mSmelt_list = mSmelt_list + equip.etid + ",";
            }
        }

        if (mSelectItems.Count <= 0)
        {
            LabelAlert.Show("目前沒有符合熔鍊條件的裝備", null);
        }
        else
        {
            mBtnSmelt.isEnabled = true;
            SetTweenScale(mBtnSmelt.isEnabled);
        }
    }
    private void OnClickTreasure()
    {
        AudioManager.PlayButtonSound();
        // Same flow for treasures, but the selection is emptied below in every case, so this
        // button always refills from scratch.
        if (mSelectItems.Count >= 1)
        {
            if ((mSelectItems[0] is HeroValue) || (mSelectItems[0] is CopyEquipValue))
            {
                mSelectItems.Clear();
            }
        }
        mBtnSmelt.isEnabled = false;
        SetTweenScale(mBtnSmelt.isEnabled);
        mType = 3;//寶物
        mSmelt_list = string.Empty;
        mStrNeedTips = string.Empty;
        mMajorType = 3;
        mNeedTip = 0;
        GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
        List<TreasureValue> treasureList = new List<TreasureValue>();
        mSelectItems.Clear();

        foreach (TreasureValue obj in globalModel.Treasures)
        {
            // Eligible treasures have hpos 0, refine 0, config quality of at least 5 and can_smelt
            // 1. Because of the quality rule, every auto-selected treasure triggers the
            // confirmation text in SetMaterial.
            if (obj.hpos == 0 && obj.refine == 0 && XmlModel.Get<XmlItemTreasure>(obj.item_id).quality >= 5 && XmlModel.Get<XmlItemTreasure>(obj.item_id).can_smelt == 1)
            {
                treasureList.Add(obj);
                for (var i = 0; i < mSelectItems.Count; i++)//过滤已选的
                {
                    if (mSelectItems[i] != null)
                    {
                        TreasureValue treasure = mSelectItems[i] as TreasureValue;
                        if (treasure.etid == obj.etid)
                        {
                            treasureList.Remove(obj);
                        }
                    }
                }
            }
        }
        var orderList = from a in treasureList orderby XmlModel.Get<XmlItemTreasure>(a.item_id).quality select a;
        ArrayList orderTreasures = new ArrayList();
        foreach (var item in orderList)
        {
            orderTreasures.Add(item);
        }
        var selects = treasureList.Count > (5 - mSelectItems.Count) ? (5 - mSelectItems.Count) : treasureList.Count;
        for (var i = 0; i < selects; i++)
        {
            mSelectItems.Add(orderTreasures[i]);
        }

        for (var i = 0; i < mMaterialRenders.Length; i++)
        {
            if (mSelectItems != null && i < mSelectItems.Count)
            {
                SetMaterial(i);
            }
            else
            {
                mMaterialRenders[i].SetData(null);
            }
        }
        for(var i = 0; i < mSelectItems.Count; i++)
        {
            TreasureValue obj = mSelectItems[i] as TreasureValue;
            if (obj != null)
            {
                mSmelt_list = mSmelt_list + obj.etid + ",";
            }
        }

        if (mSelectItems.Count <= 0)
        {
            LabelAlert.Show("目前沒有符合熔鍊條件的寶物", null);
        }
        else
        {
            mBtnSmelt.isEnabled = true;
            SetTweenScale(mBtnSmelt.isEnabled);
        }

    }
    /// <summary>
    /// 開始熔鍊結果
    /// </summary>
    public void OnStartSmeltResult()
    {
        // Resets the panel after a smelt result so the next batch starts empty.
        Clean();
    }
    /// <summary>
    /// 開始熔鍊
    /// </summary>
    private void OnClickSmelt()
    {  
        // With high-quality items, an alert lists them and passes its button result to DoSmelt;
        // otherwise DoSmelt runs as if confirmed.
        if (mNeedTip == 1)
        {
            //提示
            Alert.Show(mStrDesc + mStrNeedTips + mStrEnd, "提示", 1u, null, DoSmelt);
        }
        else
        {
            DoSmelt(1u);
        }
    }
    /// <summary>
    /// 請求熔鍊
    /// </summary>
    /// <param name="detail"></param>
    private void DoSmelt(uint detail)
    {
        // Sends only on result 1u, so any other alert answer sends nothing.
        if (detail == 1u)
        {
            ASObject param = new ASObject();
            param["type"] = mType;
            param["smelt_list"] = mSmelt_list;
            mDragonModel.DoStartSmeltRequest(param);
        }
    }
    /// <summary>
    /// 材料點擊
    /// </summary>
    /// <param name="go"></param>
    private void OnClickRender(GameObject go)
    {
        // Passes the current category and selection so the selector starts from them; the answer
        // comes back through OnSmelt.
        DragonSelectController.Show(mMajorType, OnSmelt, "Smelt", mSelectItems);
    }
    /// <summary>
    /// 選擇列表
    /// </summary>
    private void OnSmelt(string type, object sender, object data)
    {
        // Other event types from the selector are ignored.
        if (type == "Smelt")
        {      
            mSmelt_list = string.Empty;
            mStrNeedTips = string.Empty;
            mType = 0;
            mNeedTip = 0;

            // Copies the items into a new list instead of keeping the selector's instance.
            mSelectItems = new ArrayList();
            ArrayList sItems = (ArrayList)data;
            for(var i = 0; i < sItems.Count; i++)
            {
                mSelectItems.Add(sItems[i]);
            }
            // sender carries the category code chosen in the selector, which may differ from the
            // previous one.
            mMajorType = (int)sender;
            mBtnSmelt.isEnabled = true;
            SetTweenScale(mBtnSmelt.isEnabled);

            // Each branch redraws the slots and rebuilds mType and mSmelt_list for its category;
            // any other code leaves mType at 0 and the list empty.
            if (mMajorType == 7)
            {
                for (var i = 0; i < mMaterialRenders.Length; i++)
                {
                    if (mSelectItems != null && i < mSelectItems.Count)
                    {
                        SetMaterial(i);
                    }
                    else
                    {
                        mMaterialRenders[i].SetData(null);
                    }                    
                }
                mType = 1;//武將
                for (var i = 0; i < mSelectItems.Count; i++)
                {
                    HeroValue hero = mSelectItems[i] as HeroValue;
                    if (hero != null)
                    {
                        mSmelt_list = mSmelt_list + hero.htid + ",";
                    }
                }
            }
            if (mMajorType == 1)
            {
                for (var i = 0; i < mMaterialRenders.Length; i++)
                {
                    if (mSelectItems != null && i < mSelectItems.Count)
                    {
                        SetMaterial(i);
                    }
                    else
                    {
                        mMaterialRenders[i].SetData(null);
                    }                  
                }
                mType = 2;//裝備
                for (var i = 0; i < mSelectItems.Count; i++)
                {
                    CopyEquipValue equip = mSelectItems[i] as CopyEquipValue;
                    if (equip != null)
                    {
                        mSmelt_list = mSmelt_list + equip.etid + ",";
                    }
                }
            }
            if (mMajorType == 3)
            {
                for (var i = 0; i < mMaterialRenders.Length; i++)
                {
                    if (mSelectItems != null && i < mSelectItems.Count)
                    {
                        SetMaterial(i);
                    }
                    else
                    {
                        mMaterialRenders[i].SetData(null);
                    }
                }
                mType = 3;//寶物
                for (var i = 0; i < mSelectItems.Count; i++)
                {
                    TreasureValue obj = mSelectItems[i] as TreasureValue;
                    if (obj != null)
                    {
                        mSmelt_list = mSmelt_list + obj.etid + ",";
                    }
                }
            }
        }
    }
    /// <summary>
    /// 規則
    /// </summary>
    private void OnClickExplain()
    {
        AudioManager.GetInstance().PlaySound("icon_button");
        mExplain.gameObject.SetActive(true);
    }
    /// <summary>
    /// 清理數據
    /// </summary>
    public void Clean()
    {
        // Unity's object check: skips the UI reset once the button is gone, but the state below is
        // still cleared.
        if (mBtnSmelt)
        {
            mBtnSmelt.isEnabled = false;
            SetTweenScale(mBtnSmelt.isEnabled);
            for (var i = 0; i < mMaterialRenders.Length; i++)
            {
                mMaterialRenders[i].SetData(null);
            }
        }
        // mSmelt_list and mType keep their values; the next category click or selection rebuilds
        // them.
        mSelectItems.Clear();
        mStrNeedTips = string.Empty;
        mStrDesc = string.Empty;
        mStrEnd = string.Empty;
        mNeedTip = 0;
    }
    private void SetMaterial(int i)
    {
        // Renders slot i and, for quality 5 or above, sets mNeedTip and adds the name to the alert
        // text; an entry of the wrong kind for mMajorType leaves the slot unchanged.
        if (mMajorType == 7)
        {
            HeroValue hero = mSelectItems[i] as HeroValue;
            if (hero != null)
            {
                mMaterialRenders[i].SetData(mSelectItems[i] as HeroValue);
                if (XmlModel.Get<XmlHero>(hero.hero_id).quality >= 5)
                {
                    mNeedTip = 1;
                    SetTips(hero.hero_id);
                }
            }
        }
        if (mMajorType == 1)
        {
            CopyEquipValue equip = mSelectItems[i] as CopyEquipValue;
            if (equip != null)
            {
                mMaterialRenders[i].SetData(mSelectItems[i] as CopyEquipValue);
                if (XmlModel.Get<XmlItemArm>(equip.item_id).quality >= 5)
                {
                    mNeedTip = 1;
                    SetTips(equip.item_id);
                }
            }
        }
        if (mMajorType == 3)
        {
            TreasureValue obj = mSelectItems[i] as TreasureValue;
            if (obj != null)
            {
                mMaterialRenders[i].SetData(mSelectItems[i] as TreasureValue);
                if (XmlModel.Get<XmlItemTreasure>(obj.item_id).quality >= 5)
                {
                    mNeedTip = 1;
                    SetTips(obj.item_id);
                }
            }
        }
    }
    private void SetTips(int id)
    {
        // mStrDesc and mStrEnd are overwritten on each call, while mStrNeedTips gains one
        // quality-colored name plus a comma per item, so two such heroes put two names in the
        // alert.
        if (mMajorType == 7)
        {
            mStrDesc = "你要熔鍊的是" + ColorConfig.OrangeString + "5星[-]夥伴" + "\n";
            mStrNeedTips = mStrNeedTips + ColorConfig.FormatText("[" + XmlModel.Get<XmlHero>(id).name + "]", ColorConfig.GetColorStr(XmlModel.Get<XmlHero>(id).quality)) + ",";
            mStrEnd = "\n" + "多餘的夥伴可用於同名夥伴的進階，確定要熔鍊嗎?";
        }
        if (mMajorType == 1)
        {
            mStrDesc = "你要熔鍊的是" + ColorConfig.OrangeString + "5星[-]裝備" + "\n";
            mStrNeedTips = mStrNeedTips + ColorConfig.FormatText("[" + XmlModel.Get<XmlItemArm>(id).name + "]", ColorConfig.GetColorStr(XmlModel.Get<XmlItemArm>(id).quality)) + ",";
            mStrEnd = "\n" + "熔鍊後可獲得洗練石，是否要熔鍊?";
        }
        if (mMajorType == 3)
        {
            mStrDesc = "你要熔鍊的是" + ColorConfig.OrangeString + "5星[-]寶物" + "\n";
            mStrNeedTips = mStrNeedTips + ColorConfig.FormatText("[" + XmlModel.Get<XmlItemTreasure>(id).name + "]", ColorConfig.GetColorStr(XmlModel.Get<XmlItemTreasure>(id).quality)) + ",";
            mStrEnd = "\n" + "熔鍊後可獲得精煉5星寶物的寶物精華，是否要熔鍊?";
        }
    }   
}
