/*
 * Shows one equipment entry in the sell list, with a checkbox and price. CommitData fills the
 * widgets from a CopyEquipValue and its XmlItemArm row, and sets the checkbox from the value's
 * priceValue flag. Toggling the checkbox writes the new state back to that flag. It then raises
 * "Click_check" with a new SellItemValue holding the item id, count, price and major type. Stats
 * are split between a left and a right label, with mDttributeIndex passing where the left builder
 * stopped to the right builder.
 */
using UnityEngine;
 
public class UIEquipSellItemRenderer : UIItemRenderer
{
 
    // Define
    private UISprite mColor;
    private UISprite mBorder;
    private UISprite mIcon;
    private UILabel mName;
    private UILabel mLevel;
    private UILabel mLAttribute;
    private UILabel mRAttribute;
    private UILabel mQuality;
    private UISprite mQualification;
    private UILabel mSetupTips;
    protected UIToggle mCheckToggle;
    protected UILabel mCheckLabel;
    private UISprite mType;
    private GameObject mEffect;
    /// <summary>
    /// Values below 3 mean the left column holds every stat. Values 3 to 6 mark the last stat the
    /// left column placed: physical defense, magic defense, damage reduction, then attack bonus.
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
        mName = UnityHelper.Get<UILabel>(transform, "Name");
        mLevel = UnityHelper.Get<UILabel>(transform, "Level/Label");
        mLAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/LLabel");
        mRAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/RLabel");
        mQuality = UnityHelper.Get<UILabel>(transform, "Quality/Label");
        mQualification = UnityHelper.Get<UISprite>(transform, "Qualification/Sprite");
        mSetupTips = UnityHelper.Get<UILabel>(transform, "SetupTips");
        mCheckToggle = UnityHelper.Get<UIToggle>(transform, "CheckToggle");
        mCheckLabel = mCheckToggle.GetComponentInChildren<UILabel>();
        mType = UnityHelper.GetSprite(transform, "Type");
 
        // The toggle listener is wired after mCheckToggle and mCheckLabel are found above.
        EventDelegate.Add(mCheckToggle.onChange, OnCheckChange);
    }
    private void OnCheckChange()
    {
        CopyEquipValue tValue = mData as CopyEquipValue;
        SellItemValue sValue = new SellItemValue();
        // The check state is stored on the data object itself, so CommitData can restore it from
        // priceValue.
        tValue.priceValue = mCheckToggle.value;
        sValue.value = mCheckToggle.value;
        sValue.itid = tValue.etid;
        sValue.num = tValue.num;
        // The price is the config sell_num plus the item's own sellPrice, the same sum CommitData
        // shows on the check label.
        sValue.sellPrice = XmlModel.Get<XmlItemArm>(tValue.item_id).sell_num + tValue.sellPrice;
        sValue.sellType = XmlModel.Get<XmlItemArm>(tValue.item_id).major_type;
        eventHandler("Click_check", sValue);
    }
    
    protected override void CommitData()
    {
        if (mData != null && mData is CopyEquipValue)
        {
            CopyEquipValue tValue = mData as CopyEquipValue;
            XmlItemArm tItem = XmlModel.Get<XmlItemArm>(tValue.item_id);
 
            mEffect.SetActive(false);
            // The checkbox is restored from the stored flag instead of keeping whatever state the
            // widget last had.
            mCheckToggle.value = tValue.priceValue;
            mIcon.spriteName = tItem.head_icon;
            mColor.spriteName = "frame_color_" + tItem.quality;
            mBorder.spriteName = "item_frame_" + tItem.quality;
            mName.color = ColorConfig.GetColor(tItem.quality);
            mName.text = tItem.name;
            mQuality.text = "[4A190A]" + tItem.quality.ToString();
            mLevel.text = tValue.level.ToString();
            mLAttribute.text = "[4A190A]" + GetLeftAttributeString(EquipHelper.CalculateAttribute(tValue.GetEquipValue()), tValue.property_add);
            mRAttribute.text = "[4A190A]" + GetRightAttributeString(EquipHelper.CalculateAttribute(tValue.GetEquipValue()), tValue.property_add);
            mQualification.spriteName = "qualification_" + tItem.qualifications;
            mType.spriteName = "equiptype_" + tItem.minor_type;
            // The check label shows the same price sum that OnCheckChange sends.
            mCheckLabel.text = (XmlModel.Get<XmlItemArm>(tValue.item_id).sell_num + tValue.sellPrice).ToString();
            if (tValue.hpos > 0)
            {
                GlobalModel gModel = ModelManager.GetModel<GlobalModel>();
                HeroValue hero = gModel.GetHeroByHPos(tValue.hpos);
                if (hero != null)
                {
                    mSetupTips.text = "@ " + hero.hero_name;
                }
                mSetupTips.gameObject.SetActive(true);
            }
            else
            {
                mSetupTips.gameObject.SetActive(false);
            }
        }
    }
 
 
 
    /// <summary>
    /// 获得攻防属性值
    /// </summary>
    public string GetLeftAttributeString(AttributeValue value, AttributeAddValue add)
    {
        string s = string.Empty;
        // Hp and damage never stop the method, so the left column can take three lines. Example:
        // hp, damage, physical and magic defense all positive. The index counts to 3 at physical
        // defense, is set to 3, and the method returns three lines, leaving magic defense for the
        // right column.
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
        }
        if (value.phyDefend > 0)
        {
            s += "物防: +" + value.phyDefend + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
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
        // The two final bonuses add a line without raising the index, so they end the column only
        // when at least two base stats came first. With only hp present, the index stays 1 and
        // every line stays on the left.
        if(add.def_reduce > 0)
        {
            s += "最終免傷: +" + add.def_reduce + "\n";
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 5;
                return s;
            }
        }
        if (add.attack_add > 0)
        {
            s += "最終傷害: +" + add.attack_add + "\n";
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 6;
                return s;
            }
        }
        return s;
    }
    public string GetRightAttributeString(AttributeValue value, AttributeAddValue add)
    {
        string s = string.Empty;
        // The right column is filled only when the left one stopped early, which leaves a marker
        // of 3 or more.
        if (mDttributeIndex < 3) return s;
 
        // Each later stat is added only if its marker is greater than the stored one. With a
        // marker of 5, for example, only the attack bonus is added here.
        if (value.magDefend > 0&&mDttributeIndex<4)
        {
            s += "法防: +" + value.magDefend + "\n";
        }
        if (add.def_reduce > 0 && mDttributeIndex < 5)
        {
            s += "最終免傷: +" + add.def_reduce + "\n";
        }
        if (add.attack_add > 0 && mDttributeIndex < 6)
        {
            s += "最終傷害: +" + add.attack_add + "\n";
        }
        return s;
    }
}
