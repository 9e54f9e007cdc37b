/*
 * Fills one backup-equipment list entry from an EquipValue and its XmlItemArm config row, and
 * raises "SetupEquip" with the entry's data when the setup button is clicked. Start runs
 * Initialize to find the type icon before base.Start runs. CommitData sets the icon, frames, name,
 * level, aptitude sprite, stat columns, forge badge and, for a worn item (hpos above zero), the
 * wearer's name. The stats are split across two labels. GetLeftAttributeString must run before
 * GetRightAttributeString, because it leaves in mDttributeIndex how far it got, and the right
 * column reads that value.
 */
using UnityEngine;

public class UIFormationBackupEquipRenderer : UIItemRenderer {
	
	public UISprite equipIcon;
	public UISprite equipBorder;
	public UISprite equipIconBg;
    
	public UILabel level; 
	public UILabel equipName;
    public UISprite qualification;
    public UILabel quality;	
	public UILabel lineupTips;
	

    public UILabel attributeLeft;
    public UILabel attributeRight;
    public UILabel attributeExtra;

    public UISprite forgeQuality;

    private UISprite mType;
    /// <summary>
    /// Shared by the two attribute builders: the left one sets it and the right one reads it.
    /// Afterwards, 0 or 1 means every stat fitted on the left. 2, 3 or 4 mean the left column
    /// stopped after damage, physical defence or magic defence.
    /// </summary>
    private int mDttributeIndex;

	public void OnClickSetup () {
        if (eventHandler != null) {
			AudioManager.PlayButtonSound();
            eventHandler.Invoke("SetupEquip", mData);
        }
    }
	
	protected override void Start () {
		Initialize();
		base.Start();
	}
    protected virtual void Initialize() {
        mType = UnityHelper.GetSprite(transform, "Type/Icon");
    }

	protected override void CommitData () {
		EquipValue value = mData as EquipValue;
		if (value != null) {
			XmlItemArm xml = XmlModel.Get<XmlItemArm>(value.item_id);
			if (xml != null) {
				GameObject equipIconPrefab = AssetManager.LoadAtCommon("EquipIcon");
				GameObject controlsPrefab = AssetManager.LoadAtCommon("Controls");
				
				UIAtlas equipIconAtlas = equipIconPrefab.GetComponent<UIAtlas>();
				UIAtlas controlsAtlas = controlsPrefab.GetComponent<UIAtlas>();
				
				equipIcon.atlas = equipIconAtlas;
				equipIcon.spriteName = xml.head_icon;
				
				equipBorder.atlas = controlsAtlas;
				// Frame and background names are built from the quality number, e.g. quality 4
				// gives "item_frame_4" and "frame_color_4".
				equipBorder.spriteName = "item_frame_" + xml.quality;
				
				equipIconBg.atlas = controlsAtlas;
				equipIconBg.spriteName = "frame_color_" + xml.quality;

				// The bracketed hex prefix is an NGUI colour tag, applied to the text that follows
				// it.
				quality.text = "[4A190A]"+xml.quality;
				
				equipName.color = ColorConfig.GetColor(xml.quality);
				equipName.text = xml.name;
				level.text = value.level.ToString();

                qualification.spriteName = "qualification_" + xml.qualifications;
                qualification.MakePixelPerfect();

                // CalculateAttribute is called once for each column. The left call must come
                // first, since it sets mDttributeIndex for the right one.
                attributeLeft.text = "[4A190A]"+GetLeftAttributeString(EquipHelper.CalculateAttribute(value), value.property_add);
                attributeRight.text = "[4A190A]"+GetRightAttributeString(EquipHelper.CalculateAttribute(value), value.property_add);
                attributeExtra.text = "[4A190A]"+EquipHelper.GetForgeAttributeString(value);

                mType.spriteName = "equiptype_" + xml.minor_type;

                // At evolve level 0 the forge badge is hidden, but its sprite name is still set.
                forgeQuality.gameObject.SetActive(value.evolve_lv > 0);
                forgeQuality.spriteName = "forge_quality_" + value.evolve_lv;

                // An item on no hero has hpos 0 and its tip is hidden. If the hero lookup fails,
                // the tip is still shown with whatever text it already held.
                if (value.hpos>0) {
                    GlobalModel model = ModelManager.GetModel<GlobalModel>();
                    HeroValue heroValue = model.GetHeroByHPos(value.hpos);
                    if (heroValue != null)
                    {
                        lineupTips.text = "@" + heroValue.hero_name;
                    }
                    lineupTips.gameObject.SetActive(true);
                }
                else
                {
                    lineupTips.gameObject.SetActive(false);
                }
			}
		}
	}
    /// <summary>
    /// Writes at most two lines, skipping zero stats, in the order hp, damage, physical defence,
    /// magic defence, and returns as soon as a second line is written. Example: hp 0, damage 50,
    /// phyDefend 20, magDefend 10. Damage brings the count to 1. Physical defence brings it to 2,
    /// so the index is set to 3 and the method returns, leaving magic defence for the right column.
    /// </summary>
    public string GetLeftAttributeString(AttributeValue value, AttributeAddValue add) {
        string str = string.Empty;
        mDttributeIndex = 0;
        if (value.hp > 0)
        {
            str += "生命: +" + value.hp + "\n";
            mDttributeIndex++;
        }
        if (value.damage > 0) {
            str += "攻擊: +" + value.damage + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 2;
                return str;
            }
        }
        if (value.phyDefend > 0) {
            str += "物防: +" + value.phyDefend + "\n";
            mDttributeIndex++;
            if (mDttributeIndex >= 2)
            {
                mDttributeIndex = 3;
                return str;
            }
        }
        if (value.magDefend > 0) {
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
    /// Returns empty when the left column wrote fewer than two stats, since it then showed every
    /// stat there was. Otherwise it adds the defences the left
    /// column skipped. With hp and damage shown (index 2), both defences go here. With index 3,
    /// only magic defence goes here.
    /// </summary>
    public string GetRightAttributeString(AttributeValue value, AttributeAddValue add) {
        string str = string.Empty;


        if (mDttributeIndex < 2)
        {
            return str;
        }

    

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
}
