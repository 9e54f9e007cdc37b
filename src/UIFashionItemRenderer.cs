/*
 * Shows one fashion item in the bag list from a CopyEquipDressValue and its XmlDress config row.
 * Start looks up the widgets, then wires the dress button to open the "Dress" module and the item
 * button to raise "Show_dress_item". Up to seven base stats are spread over three labels. The
 * three builders must run in order, one after another, because each reads the mDttributeIndex left
 * by the one before.
 */
using UnityEngine;
 
/// <summary>
/// 背包界面子项
/// </summary>
public class UIFashionItemRenderer : UIItemRenderer
{
 
    // Define
    private UISprite mColor;
    private UISprite mBorder;
    private UISprite mIcon;
    private UILabel mName;
    private UILabel mLevel;
    private UILabel mLAttribute;
    private UILabel mCAttribute;
    private UILabel mRAttribute;
    private UILabel mQuality;
    private UISprite mQualification;
    private UILabel mSetupTips;
    private UIButton mButtonItem;
    protected UIButton mDressBtn;
    protected UILabel mDressLabel;
    /// <summary>
    /// After the first builder this is the total number of positive stats. The second builder
    /// rebuilds it, and the third reads what the second leaves.
    /// </summary>
    private int mDttributeIndex;
 
 
    protected override void Start()
    {
        Initialize();
        // Initialize has to run before these calls, because it assigns the buttons they reference.
        EventDelegate.Add(mDressBtn.onClick, OnDress);
        EventDelegate.Add(mButtonItem.onClick, OnShowItem);
 
        base.Start();
    }
 
 
    protected virtual void Initialize()
    {
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mName = UnityHelper.Get<UILabel>(transform, "Name");
        mLevel = UnityHelper.Get<UILabel>(transform, "Level");
        mLAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/LLabel");
        mCAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/CLabel");
        mRAttribute = UnityHelper.Get<UILabel>(transform, "Attribute/RLabel");
        mQuality = UnityHelper.Get<UILabel>(transform, "Quality/Label");
        mQualification = UnityHelper.Get<UISprite>(transform, "Qualification/Grade");
        mSetupTips = UnityHelper.Get<UILabel>(transform, "SetupTips");
        mButtonItem = UnityHelper.Get<UIButton>(transform, "Item");
        mDressBtn = UnityHelper.Get<UIButton>(transform, "DressBtn");
        mDressLabel = mDressBtn.GetComponentInChildren<UILabel>();
    }
    
    protected override void CommitData()
    {
        if (mData != null)
        {
            // The data is cast without a type check, so anything other than a CopyEquipDressValue
            // leaves tValue null.
            CopyEquipDressValue tValue = mData as CopyEquipDressValue;
            XmlModel tXmlModel = ModelManager.GetModel<XmlModel>();
            XmlDress tItem = tXmlModel.GetXmlItem<XmlDress>(tValue.item_id);
 
            mIcon.spriteName = tItem.head_icon;
            mColor.spriteName = "frame_color_" + tItem.quality;
            mBorder.spriteName = "item_frame_" + tItem.quality;
            mName.color = ColorConfig.GetColor(tItem.quality);
            mName.text = tItem.name;
            mQuality.text = tItem.quality.ToString();
            mLevel.text = tValue.level.ToString();
            // These three calls must stay in this order, because each builder depends on the index
            // left by the previous one.
            mLAttribute.text = GetAttributeStringOne(tItem);
            mCAttribute.text = GetAttributeStringTwo(tItem);
            mRAttribute.text = GetAttributeStringThree(tItem);
            mQualification.spriteName = "qualification_" + tItem.qualifications;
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
 
    private void OnDress()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Dress");
    }
 
    private void OnShowItem()
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("Show_dress_item", mData);
    }
 
    /// <summary>
    /// 获得属性值
    /// </summary>
    public string GetAttributeStringOne(XmlDress value)
    {
        string s = string.Empty;
        // Each column takes up to three stat lines. The index counts every stat line; the second
        // builder reads it, and the third reads the total the second leaves.
        mDttributeIndex = 0;
        // Example: physical, hp, magic defense, physical defense and attack are positive.
        // Physical, hp and magic defense are written here, and the index ends at 5.
        if (value.base_physical > 0)
        {
            if (mDttributeIndex < 3) s += "體力+" + value.base_physical + "\n";
            mDttributeIndex++;
        }
        if (value.base_strength > 0)
        {
            if (mDttributeIndex < 3) s += "力量+" + value.base_strength + "\n";
            mDttributeIndex++;
        }
        if (value.base_magic > 0)
        {
            if (mDttributeIndex < 3) s += "法力+" + value.base_magic + "\n";
            mDttributeIndex++;
        }
        if (value.base_hp > 0)
        {
            if (mDttributeIndex < 3) s += "生命+" + value.base_hp + "\n";
            mDttributeIndex++;
        }
        if (value.base_magic_defend > 0)
        {
            if (mDttributeIndex < 3) s += "法防+" + value.base_magic_defend + "\n";
            mDttributeIndex++;
        }
        if (value.base_physical_defend > 0)
        {
            if (mDttributeIndex < 3) s += "物防+" + value.base_physical_defend + "\n";
            mDttributeIndex++;
        }
        if (value.base_attack > 0)
        {
            if (mDttributeIndex < 3) s += "攻擊力+" + value.base_attack + "\n";
            mDttributeIndex++;
        }
        return s;
    }
    /// <summary>
    /// 获得攻防属性值2
    /// </summary>
    public string GetAttributeStringTwo(XmlDress value)
    {
        string s = string.Empty;
        // Only filled when at least three stats were counted, and it counts its own stats from
        // their place in that total.
        if (mDttributeIndex < 3) return s;
        // Subtracting the four later stats leaves the count of physical, strength and magic. In
        // the example, 5 − 4 = 1, and counting resumes from there.
        mDttributeIndex -= (value.base_hp > 0 ? 1 : 0) + (value.base_magic_defend > 0 ? 1 : 0) + (value.base_physical_defend > 0 ? 1 : 0) + (value.base_attack > 0 ? 1 : 0);
        // Only these four stats are checked, since the first three can never sit at position 3 or
        // beyond. In the example, hp and magic defense sit at 1 and 2 and are skipped, while
        // physical defense and attack sit at 3 and 4 and are written.
        if (value.base_hp > 0)
        {
            if (mDttributeIndex >= 3 && mDttributeIndex < 6) s += "生命+" + value.base_hp + "\n";
            mDttributeIndex++;
        }
        if (value.base_magic_defend > 0)
        {
            if (mDttributeIndex >= 3 && mDttributeIndex < 6) s += "法防+" + value.base_magic_defend + "\n";
            mDttributeIndex++;
        }
        if (value.base_physical_defend > 0)
        {
            if (mDttributeIndex >= 3 && mDttributeIndex < 6) s += "物防+" + value.base_physical_defend + "\n";
            mDttributeIndex++;
        }
        if (value.base_attack > 0)
        {
            if (mDttributeIndex >= 3 && mDttributeIndex < 6) s += "攻擊力+" + value.base_attack + "\n";
            mDttributeIndex++;
        }
        return s;
    }
    /// <summary>
    /// 获得攻防属性值3
    /// </summary>
    public string GetAttributeStringThree(XmlDress value)
    {
        string s = string.Empty;
        // Only a seventh line, which can only be attack, goes here.
        if (mDttributeIndex < 6) return s;
        // With all seven stats present, the second builder leaves the index at 7 and attack is
        // written here. With exactly six stats the index is 6, so nothing is added.
        if (value.base_attack > 0 && mDttributeIndex > 6)
        {
            s += "攻擊力+" + value.base_attack + "\n";
            mDttributeIndex++;
        }
        return s;
    }
}
