/*
 * Renders one row of the forge equipment list. CommitData looks up the equipment's table entry and
 * fills the icon, frame, quality, name, level, stats, type icon, line-up tip and forge badge. The
 * Setup button raises CHOOSE_FORGE_EQUIP with the row's data, and clicking the icon opens the
 * equipment popup. Stats are split into two columns through mDttributeIndex, so the left string
 * must be built before the right one.
 */
using UnityEngine;

public class UIForgeEquipListItemRenderer : UIItemRenderer
{
    private UISprite mEquipIcon;
    private UISprite mEquipBorder;
    private UISprite mEquipIconBg;
    private UILabel mLevel;
    private UILabel mEquipName;
    private UISprite mQualification;
    private UILabel mQuality;
    private UILabel mLineupTips;
    private UILabel mAttributeLeft;
    private UILabel mAttributeRight;
    private UILabel mAttributeExtra;
    private UIButton mChoose;
    private UISprite mForgeQuality;
    private UISprite mType;
    /// <summary>
    /// Written by GetLeftAttributeString and read by GetRightAttributeString.
    /// </summary>
    private int mDttributeIndex;
    /// <summary>
    /// With no handler attached, neither the sound nor the event happens.
    /// </summary>
    private void OnChooseEquip()
    {
        if (eventHandler != null)
        {
            AudioManager.PlayButtonSound();
            eventHandler(ForgeEquipEventType.CHOOSE_FORGE_EQUIP, mData);
        }
    }

    protected override void Start()
    {
        Initialize();

        base.Start();
    }

    protected virtual void Initialize()
    {
        mEquipIcon = transform.GetSprite("EquipBorder/Icon");
        mEquipBorder = transform.GetSprite("EquipBorder");
        mEquipIconBg = transform.GetSprite("EquipBorder/IconBg");
        mLevel = transform.GetLabel("Level");
        mEquipName = transform.GetLabel("Name");
        mQualification = transform.GetSprite("Qualification/Label");
        mType = transform.GetSprite("Type/Icon");
        mQuality = transform.GetLabel("Quality/Label");
        mLineupTips = transform.GetLabel("LineupTips");
        mAttributeLeft = transform.GetLabel("AttributeLeft");
        mAttributeRight = transform.GetLabel("AttributeRight");
        // mAttributeExtra uses the same "AttributeRight" label as mAttributeRight, so the forge
        // attribute text is appended to the right-column text written just before it.
        mAttributeExtra = transform.GetLabel("AttributeRight");
        mChoose = transform.GetButton("Setup");
        mForgeQuality = mEquipBorder.GetSprite("ForgeFlag");

        EventDelegate.Add(mChoose.onClick, OnChooseEquip);
        UIEventListener.Get(mEquipBorder.gameObject).onClick = OnClickEquip;
    }

    /// <summary>
    /// Does nothing when mData is not an EquipValue or has no table entry.
    /// </summary>
    protected override void CommitData()
    {
        EquipValue data = mData as EquipValue;
        if (data != null)
        {
            XmlItemArm equip = XmlModel.Get<XmlItemArm>(data.item_id);
            if (equip != null)
            {
                GameObject refab = AssetManager.LoadAtCommon("EquipIcon");
                GameObject controls = AssetManager.LoadAtCommon("Controls");
                UIAtlas atlas = refab.GetComponent<UIAtlas>();
                UIAtlas controlsAtlas = controls.GetComponent<UIAtlas>();
                mEquipIcon.atlas = atlas;
                mEquipIcon.spriteName = equip.head_icon;

                mEquipBorder.atlas = controlsAtlas;
                // Frame and background names follow the quality; for example, quality 4 gives
                // "item_frame_4" and "frame_color_4".
                mEquipBorder.spriteName = "item_frame_" + equip.quality;

                mEquipIconBg.atlas = controlsAtlas;
                mEquipIconBg.spriteName = "frame_color_" + equip.quality;

                mQuality.text = "[4A190A]" + equip.quality;
                mEquipName.color = ColorConfig.GetColor(equip.quality);
                mEquipName.text = equip.name;
                mLevel.text = data.level.ToString();
                mQualification.spriteName = "qualification_" + equip.qualifications;
                mQualification.MakePixelPerfect();

                // The left call must come first because it sets mDttributeIndex for the right
                // call.
                mAttributeLeft.text = "[4A190A]" + GetLeftAttributeString(EquipHelper.CalculateAttribute(data), data.property_add);
                mAttributeRight.text = "[4A190A]" + GetRightAttributeString(EquipHelper.CalculateAttribute(data), data.property_add);
                mAttributeExtra.text = mAttributeRight.text + EquipHelper.GetForgeAttributeString(data);

                mType.spriteName = "equiptype_" + equip.minor_type;

                // A positive hpos means the equipment is in the line-up. If no hero is found
                // there, the label is still shown with its previous text.
                if (data.hpos > 0)
                {
                    var gm = ModelManager.GetModel<GlobalModel>();
                    var currentHero = gm.GetHeroByHPos(data.hpos);
                    if (currentHero != null)
                    {
                        mLineupTips.text = "@" + currentHero.hero_name;
                    }
                    mLineupTips.gameObject.SetActive(true);
                }
                else
                {
                    mLineupTips.gameObject.SetActive(false);
                }

                // The badge is hidden at level 0, but its sprite name is set in either case.
                mForgeQuality.gameObject.SetActive(data.evolve_lv > 0 ? true : false);
                mForgeQuality.spriteName = "forge_quality_" + data.evolve_lv;
            }
        }
    }

    #region 左右边属性字符串处理
    /// <summary>
    /// Adds lines until two stats are shown, then records where it stopped: 2 after attack, 3 after
    /// physical defence, 4 after magic defence. If it never stops, the index stays at the number of
    /// lines, 0 or 1. For example, hp 100, attack 0, physical defence 30 and magic defence 20 show
    /// hp and physical defence, and the index becomes 3.
    /// </summary>
    public string GetLeftAttributeString(AttributeValue value, AttributeAddValue add)
    {
        string str = string.Empty;
        mDttributeIndex = 0;
        if (value.hp > 0)
        {
            str += "生命: +" + value.hp + "\n";
            mDttributeIndex++;
        }
        if (value.damage > 0)
        {
            str += "攻擊: +" + value.damage + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 2;
                return str;
            }
        }
        if (value.phyDefend > 0)
        {
            str += "物防: +" + value.phyDefend + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 3;
                return str;
            }
        }
        if (value.magDefend > 0)
        {
            str += "法防: +" + value.magDefend + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 4;
                return str;
            }
        }

        return str;
    }

    /// <summary>
    /// Reads mDttributeIndex from the last GetLeftAttributeString call. Below 2 the left side
    /// showed every stat and the right side is empty; otherwise it adds the defences the left side
    /// did not reach.
    /// </summary>
    public string GetRightAttributeString(AttributeValue value, AttributeAddValue add)
    {
        string str = string.Empty;
        if (mDttributeIndex < 2)
        {
            return str;
        }
        // At index 2 both defences go right when positive; at 3 only magic defence does; at 4
        // neither does.
        if (value.phyDefend > 0 && mDttributeIndex < 3)
        {
            str += "物防: +" + value.phyDefend + "\n";
        }
        if (value.magDefend > 0 && mDttributeIndex < 4)
        {
            str += "法防: +" + value.magDefend + "\n";
        }

        return str;
    }
    #endregion

    /// <summary>
    /// Opens the equipment popup in owner mode with the row's data.
    /// </summary>
    private void OnClickEquip(GameObject go)
    {
        EquipPopup.Show(mData as EquipValue, "Back", null, EquipPopup.Type.Owner);
    }
}
