/*
 * Renders one treasure row in the evolution list from the player's treasure value and its table
 * entry. Start caches child widgets and wires two clicks. The evolve button raises
 * ChooseTreasureEvoluation with the bound treasure, and the icon opens the treasure detail popup.
 * CommitData fills the icon, quality-based frames, name colour, level, attributes, type icon and
 * equipped-hero tag.
 */
using UnityEngine;
using System;

public class UITreasureEvoluationListRenderer : UIItemRenderer
{
    private UISprite mColor;
    private UISprite mBorder;
    private UISprite mIcon;
    private GameObject mNew;

    private UILabel mName;
    private UISprite mType;
    private UILabel mLevel;

    private UILabel mBaseAttribute;
    private UILabel mRefineAttribute;
    private UILabel mQuality;
    private UISprite mQualification;

    private UILabel mSetupTips;

    private UIButton mButtonEvoluation;

    protected override void Start()
    {
        mColor = UnityHelper.GetSprite(transform, "Item/Color");
        mBorder = UnityHelper.GetSprite(transform, "Item/Border");
        mIcon = UnityHelper.GetSprite(transform, "Item/Icon");
        mNew = UnityHelper.GetObject(transform, "Item/New");
        mName = UnityHelper.GetLabel(transform, "Name");
        mType = UnityHelper.GetSprite(transform, "Type");
        mLevel = UnityHelper.GetLabel(transform, "Level/Label");

        mBaseAttribute = UnityHelper.GetLabel(transform, "Attribute/Base");
        mRefineAttribute = UnityHelper.GetLabel(transform, "Attribute/Refine");
        mQuality = UnityHelper.GetLabel(transform, "Quality/Label");
        mQualification = UnityHelper.GetSprite(transform, "Qualification/Sprite");
        mSetupTips = UnityHelper.GetLabel(transform, "SetupTips");

        mButtonEvoluation = UnityHelper.GetButton(transform, "ButtonEvoluation");
        UILabel buttonEvo = UnityHelper.GetLabel(mButtonEvoluation, "Label");
        buttonEvo.text = "進化";
        EventDelegate.Add(mButtonEvoluation.onClick, OnEvoluation);
        UIEventListener.Get(mIcon.gameObject).onClick = OnClickTreasure;
        base.Start();
    }

    private void OnEvoluation()
    {
        if (eventHandler != null)
        {
            eventHandler("ChooseTreasureEvoluation", mData);
        }
    }



    private void OnClickTreasure(GameObject go)
    {
        TreasurePopup.Show(mData as TreasureValue, "Confirm", null);
    }
    protected override void CommitData()
    {
        // A direct cast: null Data is skipped below, but Data of another type throws here.
        TreasureValue value = (TreasureValue)mData;
        if (value != null)
        {

            XmlItemTreasure xml = XmlModel.Get<XmlItemTreasure>(value.item_id);
            mIcon.spriteName = xml.head_icon;
            // Frame sprites are named by quality, so quality 5 selects frame_color_5 and
            // item_frame_5.
            mColor.spriteName = "frame_color_" + xml.quality;
            mBorder.spriteName = "item_frame_" + xml.quality;
            mNew.SetActive(value.isNew);

            mName.color = ColorConfig.GetColor(xml.quality);
            mName.text = xml.name;
            mQuality.text = xml.quality.ToString();
            mLevel.text = value.level.ToString();
            mBaseAttribute.text = TreasureHelper.GetBaseAttributeString(value);
            mQualification.spriteName = "qualification_" + xml.qualifications;
            mQualification.MakePixelPerfect();

            // Refine text appears only for a nonzero refine level.
            if (value.refine == 0)
            {
                mRefineAttribute.text = string.Empty;
            }
            else
            {
                mRefineAttribute.text = "精煉等級 +" + value.refine;
            }

            // Minor types above SEAL are shifted down by three to pick the type sprite, so SEAL +
            // 4 uses the sprite for SEAL + 1. The icon is hidden when the result equals SEAL.
            int type = xml.minor_type;
            if (type > (int)TreasureType.SEAL)
            {
                type = type - 3;
            }
            mType.gameObject.SetActive(type != (int)TreasureType.SEAL);

            mType.spriteName = "equiptype_" + type;

            // A positive hpos marks an equipped treasure, and the tag shows @ followed by the
            // hero's name. The tag is shown even when the hero lookup returns null, in which case
            // its text is left unchanged.
            if (value.hpos > 0)
            {
                GlobalModel globalModel = ModelManager.GetModel<GlobalModel>();
                HeroValue hv = globalModel.GetHeroByHPos(value.hpos);
                if (hv != null)
                {
                    mSetupTips.text = "@" + hv.hero_name;
                }

                mSetupTips.gameObject.SetActive(true);
            }
            else
            {
                mSetupTips.gameObject.SetActive(false);
            }
        }
    }

}
