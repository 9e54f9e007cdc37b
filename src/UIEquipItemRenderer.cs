/*
 * Shows one equipment entry in the bag list. Start looks up the child widgets and wires the
 * strengthen button, the refine button and an icon tap to named events sent through eventHandler.
 * CommitData then fills the widgets from a CopyEquipValue and its XmlItemArm config row. The
 * attack and defense stats are split between a left and a right label. The left builder records in
 * mDttributeIndex where it stopped, and the right builder reads that value, so the left one must
 * run first. A bottom label shows how much of the forge ceiling the item's added properties have
 * used.
 */
using UnityEngine;
using System;
 
/// <summary>
/// 背包界面子项
/// </summary>
 
public class UIEquipItemRenderer : UIItemRenderer
{
    // Define
    private UISprite mColor;
    private UISprite mBorder;
    private UISprite mIcon;
    private GameObject mNew;
    private UILabel mName;
    private UILabel mLevel;
    private UILabel mLAttribute;
    private UILabel mRAttribute;
    private UILabel mBAttribute;
    private UILabel mQuality;
    private UISprite mQualification;
    private UILabel mQualificationTitle;
    private UILabel mSetupTips;
    private UIButton mButtonStrengthen;
    private UIButton mButtonRefine;
    private UISprite mType;
    private GameObject mEffect;
    private UISprite mForgeQuality;
 
    /// <summary>
    /// Written by GetLeftAttributeString and read by GetRightAttributeString. Values 0 or 1 mean
    /// the left column holds every stat. A value of 2, 3 or 4 means the left column stopped after
    /// damage, physical defense or magic defense.
    /// </summary>
    private int mDttributeIndex;
    protected override void Start()
    {
        Initialize();
        base.Start();
    }
    
    protected virtual void Initialize()
    {
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mEffect = UnityHelper.GetObject(transform, "Item/Effect");
        mNew = UnityHelper.GetObject(transform, "Item/New");
        mName = UnityHelper.Get<UILabel>(transform, "Name");
        mLevel = UnityHelper.Get<UILabel>(transform, "Level/Label");
        mLAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/LLabel");
        mRAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/RLabel");
        mBAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/BLabel");
        mQuality = UnityHelper.Get<UILabel>(transform, "Quality/Label");
        mQualification = UnityHelper.Get<UISprite>(transform, "Qualification/Sprite");
        mQualificationTitle = UnityHelper.Get<UILabel>(transform, "Qualification/Title");
        mSetupTips = UnityHelper.Get<UILabel>(transform, "SetupTips");
        mButtonStrengthen = UnityHelper.Get<UIButton>(transform, "ButtonStrengthen");
        mButtonRefine = UnityHelper.Get<UIButton>(transform, "ButtonRefine");
        mType = UnityHelper.GetSprite(transform, "Type");
        mForgeQuality = UnityHelper.GetSprite(transform, "Item/ForgeFlag");
 
        // The button handlers depend on Initialize having run, since both the buttons and the icon
        // are looked up just above.
        EventDelegate.Add(mButtonStrengthen.onClick, OnStrengthen);
        EventDelegate.Add(mButtonRefine.onClick, OnSuccinct);
 
        // The icon tap goes through UIEventListener, so its handler receives the tapped GameObject
        // instead of taking no arguments.
        UIEventListener.Get(mIcon.gameObject).onClick = OnShowItem;
    }
 
 
 
    private void OnShowItem(GameObject go)
    {
        AudioManager.PlayButtonSound();
 
        if (eventHandler != null)
        {
            eventHandler("Show_equip_item", mData);
        }
    }
 
 
    private void OnStrengthen()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Open_strengthen_win", mData);
    }
 
    private void OnSuccinct()
    {
        AudioManager.PlayButtonSound();
        // This casts mData to CopyEquipValue, and it sends the unwrapped EquipValue, not the
        // wrapper sent by the other two events.
        eventHandler("Open_succinct_win", (mData as CopyEquipValue).GetEquipValue());
    }
    
    protected override void CommitData()
    {
        // With null data nothing is redrawn, and data that is not a CopyEquipValue is skipped by
        // the type check below.
        if (mData == null) return;
 
        XmlModel tXmlModel = ModelManager.GetModel<XmlModel>();
        if (mData is CopyEquipValue)
        {
            CopyEquipValue tValue = mData as CopyEquipValue;
            XmlItemArm tItem = tXmlModel.GetXmlItem<XmlItemArm>(tValue.item_id);
            // The forge flag shows only when evolve_lv is positive; its sprite name is built from
            // that level.
            mForgeQuality.gameObject.SetActive(tValue.evolve_lv > 0);
            mForgeQuality.spriteName = "forge_quality_" + tValue.evolve_lv;
            
            mEffect.SetActive(false);
            mNew.SetActive(tValue.isNew);
            mIcon.spriteName = tItem.head_icon;
            mColor.spriteName = "frame_color_" + tItem.quality;
            mBorder.spriteName = "item_frame_" + tItem.quality;
            mName.color = ColorConfig.GetColor(tItem.quality);
            mName.text = tItem.name;
            // The bracketed hex prefix is an NGUI colour tag that the label renders as text
            // colour, not as characters.
            mQuality.text = "[4A190A]" + tItem.quality.ToString();
            mLevel.text = tValue.level.ToString();
            // The left string has to be built before the right one, because building it sets the
            // mDttributeIndex value the right builder reads.
            mLAttribute.text = "[4A190A]" + GetLeftAttributeString(EquipHelper.CalculateAttribute(tValue.GetEquipValue()), tValue.property_add);
            mRAttribute.text = "[4A190A]" + GetRightAttributeString(EquipHelper.CalculateAttribute(tValue.GetEquipValue()), tValue.property_add);
            // This is empty when the item cannot be forged or nothing has been added yet.
            mBAttribute.text = "[FFFFFF]" + GetBomAttributeString(tValue.property_add, tValue.GetEquipValue());
            mQualification.spriteName = "qualification_" + tItem.qualifications;
            mQualification.MakePixelPerfect();
            mQualificationTitle.text = "[4A190A]品";
            mType.spriteName = "equiptype_" + tItem.minor_type;
            // A positive hpos means a hero has the item equipped. The tip then shows that hero's
            // name, and both buttons move to a layout that leaves room for it.
            if (tValue.hpos > 0)
            {
                GlobalModel gModel = ModelManager.GetModel<GlobalModel>();
                HeroValue hero = gModel.GetHeroByHPos(tValue.hpos);
                if (hero != null)
                {
                    mSetupTips.text = "@" + hero.hero_name;
                }
                mSetupTips.gameObject.SetActive(true);
                mButtonStrengthen.transform.localPosition = new Vector3(235.5f, -62f, 0);
                mButtonRefine.transform.localPosition = new Vector3(235.5f, -117f, 0);
            }
            else
            {
                // Both branches set the tip's visibility and both button positions, so the layout
                // never depends on what was drawn before.
                mSetupTips.gameObject.SetActive(false);
                mButtonStrengthen.transform.localPosition = new Vector3(235.5f, -50f, 0);
                mButtonRefine.transform.localPosition = new Vector3(235.5f, -110f, 0);
            }
        }
    }
    /// <summary>
    /// 获得攻防属性值
    /// </summary>
    public string GetLeftAttributeString(AttributeValue value, AttributeAddValue add)
    {
        string s = string.Empty;
        // Example: hp 100, damage 0, physical defense 30, magic defense 20. Hp brings the index to
        // 1 and damage is skipped. Physical defense brings it to 2, is stored as 3 and the method
        // returns, so the left column shows hp and physical defense.
        mDttributeIndex = 0;
        if (value.hp > 0)
        {
            s += "生命: +" + value.hp + "\n";
            mDttributeIndex++;
        }
        if (value.damage > 0)
        {
            s += "攻擊: +" + value.damage + "\n";
            mDttributeIndex++;
            // The left column holds at most two lines. Once a second line is added, the method
            // stops and stores a marker naming the last stat placed.
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 2;
                return s;
            }
        }
        if (value.phyDefend > 0)
        {
            s += "物防: +" + value.phyDefend + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                // A marker of 3 leaves only magic defense for the right column; a marker of 4
                // leaves nothing.
                mDttributeIndex = 3;
                return s;
            }
        }
        if (value.magDefend > 0)
        {
            s += "法防: +" + value.magDefend + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 4;
                return s;
            }
        }
        return s;
    }
    /// <summary>
    /// 获得攻防属性值2
    /// </summary>
    public string GetRightAttributeString(AttributeValue value, AttributeAddValue add)
    {
        string s = string.Empty;
        // With fewer than two left-column lines, every stat is already on the left, so nothing
        // goes on the right.
        if (mDttributeIndex < 2) return s;
 
        // Each stat is added only if the left column stopped before it. In the example above the
        // marker is 3, so physical defense is skipped and magic defense (20) goes here.
        if (value.phyDefend > 0 && mDttributeIndex < 3)
        {
            s += "物防: +" + value.phyDefend + "\n";
        }
        if (value.magDefend > 0 && mDttributeIndex < 4)
        {
            s += "法防: +" + value.magDefend + "\n";
        }
        return s;
    }
    /// <summary>
    /// 获得洗练程度
    /// </summary>
    public string GetBomAttributeString(AttributeAddValue add, EquipValue item)
    {
        string s = string.Empty;
        // Items whose config marks them as not forgeable get an empty bottom line.
        if (XmlModel.Get<XmlItemArm>(item.item_id).forge_able ==0)
        {
            return s;
        }
        // This sums all six added-property fields. GetMax sums the six matching ceilings from the
        // config row.
        float total = add.attack_add + add.attack_area + add.def_reduce + add.hp_area + add.mag_def + add.phy_def;
        float max = GetMax(XmlModel.Get<XmlItemArm>(item.item_id), item.level);
 
        // Example: total 45 and max 300 give 15, shown as "洗練程度:15%".
        float s2 = (total / max) * 100;
        // Any nonzero progress under 1% shows as 1%, and anything between 99% and 100% shows as
        // 99%. Only an exact 100 can show as 100%, and zero or negative progress shows nothing.
        if (s2 > 0 && s2 < 1)
        {
            s2 = 1;
        }
        else if (s2 > 99 && s2 < 100)
        {
            s2 = 99;
        }
        else if (s2 <= 0)
        {
            return s;
        }
        s = "洗練程度:" + (int)s2 + "%";
        return s;
    }
    /// <summary>
    /// 计算打造值
    /// </summary>
    int ComputingSuccinctCeiling(string ceiling, int level)
    {
        // An empty ceiling string adds 0 to the sum in GetMax.
        if (ceiling == string.Empty)
        {
            return 0;
        }
        string[] str = ceiling.Split(',');
        // The string holds three comma-separated integers. The second is the base, and the third
        // is added once for every whole multiple of the first in level, using integer division.
        // Example: "10,50,5" at level 25 gives 50 + 5 × (25 / 10) = 50 + 5 × 2 = 60.
        return int.Parse(str[1]) + int.Parse(str[2]) * (level / int.Parse(str[0]));
    }
    private int GetMax(XmlItemArm item, int lv)
    {
        // The ceiling depends on the item's current level, so the same added total shows a lower
        // percentage at a higher level.
        int max = ComputingSuccinctCeiling(item.forge_hp_limit, lv)
             + ComputingSuccinctCeiling(item.forge_atk_limit, lv)
             + ComputingSuccinctCeiling(item.forge_magic_defend_limit, lv)
             + ComputingSuccinctCeiling(item.forge_physical_defend_limit, lv)
             + ComputingSuccinctCeiling(item.forge_atklast_limit, lv)
             + ComputingSuccinctCeiling(item.forge_deflast_limit, lv);
        return max;
    }
}
