/*
 * Builds a detail card for one genuine entry by cloning the bag treasure card prefab, removing its
 * own renderer and unused children, and overlaying a GenuineItemRenderer icon. CommitData fills
 * the name, quality, attributes and qualification from the XmlZhenqi row for the entry's item_id.
 * It then chooses between an exchange button for shop entries and an upgrade button for owned
 * ones. Exchange sends the item id to GenuineModel, and upgrade opens the strengthen dialog unless
 * the entry is at its configured level limit. The card stays hidden until data is committed.
 */
using System;
using UnityEngine;

public class GenuineEquipItemRenderer : UIItemRenderer
{
    private GenuineItemRenderer mItemRender;
    private UILabel mName;
    private UISprite mLevel;
    private UILabel mAttribute;
    private UILabel mQuality;
    private UISprite mQualification;
    private UILabel mSetupTips;
    private UIButton mButtonStrengthen;
    private UIButton mButtonRefine;

    protected override void Start()
    {
        GameObject book = AssetManager.LoadAtModule("BagTreasureRenderer","Bag");
        GameObject obj = Instantiate(book) as GameObject;
        obj.transform.parent = gameObject.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        // The prefab's own renderer component is removed, so only its labels, sprites and buttons
        // are reused and this class fills them.
        Destroy(obj.GetComponent<UIBagTreasureRenderer>());

        Transform item = UnityHelper.Get<Transform>(obj, "Item");
        Destroy(item.gameObject);
        Destroy(UnityHelper.Get<Transform>(obj, "Type").gameObject);
        mName = UnityHelper.Get<UILabel>(obj, "Name");
        mLevel = UnityHelper.Get<UISprite>(obj, "Level");
        // The level sprite is destroyed right after lookup, and mLevel is not used afterwards.
        Destroy(mLevel.gameObject);
        mAttribute = UnityHelper.Get<UILabel>(obj, "Attribute/Base");
        mQuality = UnityHelper.Get<UILabel>(obj, "Quality/Label");
        mQualification = UnityHelper.GetSprite(obj, "Qualification/Sprite");
        mSetupTips = UnityHelper.Get<UILabel>(obj, "SetupTips");
        mButtonStrengthen = UnityHelper.Get<UIButton>(obj, "ButtonStrengthen");

        // Both buttons move to y = -92 and keep their x, and both start hidden; CommitData shows
        // one of them.
        mButtonStrengthen.transform.localPosition = new Vector3(mButtonStrengthen.transform.localPosition.x, -92);
        mButtonStrengthen.gameObject.SetActive(false);
        mButtonRefine = UnityHelper.Get<UIButton>(obj, "ButtonRefine");
        mButtonRefine.transform.localPosition = new Vector3(mButtonRefine.transform.localPosition.x, -92);
        // The refine button is relabelled and serves as the exchange button.
        mButtonRefine.GetComponentInChildren<UILabel>().text = "兌換";
        mButtonRefine.gameObject.SetActive(false);

        GameObject genghost = AssetManager.LoadAtModule("GenuinesItemRenderer","Genuine");
        GameObject go = Instantiate(genghost) as GameObject;
        go.transform.parent = gameObject.transform;
        // The icon sits at (-295, -30) relative to this card.
        go.transform.localPosition = new Vector3(-295, -30);
        go.transform.localScale = Vector3.one;

        UILabel star = UnityHelper.GetLabel(go, "Label");
        star.gameObject.SetActive(false);

        mItemRender = go.GetComponent<GenuineItemRenderer>();
        
        EventDelegate.Add(mButtonStrengthen.onClick, OnClickStreng);
        EventDelegate.Add(mButtonRefine.onClick, OnClickSuc);

        // The card stays inactive until CommitData receives non-null data and activates it.
        gameObject.SetActive(false);
        base.Start();
    }

	/// <summary>
	/// 点击兑换
	/// </summary>
    private void OnClickSuc()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        ASObject obj = new ASObject();
        // Only the item_id of the bound entry is sent with the exchange request.
        GenuineValue value = (GenuineValue)mData;
        obj["item_id"] = value.item_id;
        GenuineModel mGenuineModel = ModelManager.GetModel<GenuineModel>();
        mGenuineModel.DoChangeEnergyRequest(obj);
    }

	/// <summary>
	/// 点击强化
	/// </summary>
    private void OnClickStreng()
    {
        AudioManager.GetInstance().PlaySound("normal_button");
        GenuineValue Value = (GenuineValue)mData;
        XmlZhenqi zhenqiValue = XmlModel.Get<XmlZhenqi>(Value.item_id);
        // With level_limit 10, level 9 opens the strengthen dialog, and level 10 shows the
        // maximum-level alert instead.
        if (Value.level < zhenqiValue.level_limit)
        {
            GenuineStrengController.Show((GenuineValue)mData, null);
        }
        else
        {
            LabelAlert.Show("該戰魂等級已經最高",null);
        }
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            GenuineValue value = (GenuineValue)mData;
            if (value != null)
            {
                XmlZhenqi genuine = XmlModel.Get<XmlZhenqi>(value.item_id);
                mName.color = ColorConfig.GetColor(genuine.quality);
                mName.text = genuine.name;
                mQuality.text = genuine.quality.ToString();
                // The sprite name comes from the config's qualifications value; a value of 3 gives
                // "qualification_3".
                mQualification.spriteName = "qualification_" + genuine.qualifications;
                mQualification.MakePixelPerfect();
                // Shop entries show the fragment cost and the exchange button; owned entries show
                // the upgrade button. The other button is hidden, so a reused card shows only the
                // button for its current entry.
                if (value.shop != 0)
                {
                    // Shop entries add a line with the fragment exchange cost after the attribute
                    // text.
                    mAttribute.text = genuine.minor_display + GenuineAlert.SetBaseAttrl(genuine.base_attrl, value.level) + "\n需要碎片：" + genuine.exchange_cost;                    
                    mButtonRefine.gameObject.SetActive(true);
                    mButtonStrengthen.gameObject.SetActive(false);
                }
                else
                {
                    mAttribute.text = genuine.minor_display + GenuineAlert.SetBaseAttrl(genuine.base_attrl, value.level);
                    mButtonStrengthen.gameObject.SetActive(true);
                    mButtonRefine.gameObject.SetActive(false);
                }
                // A positive hpos means the entry is equipped on the hero at that position, and
                // the tip shows "@" plus the hero's name. If no hero is found, the label is still
                // shown with the text it already had.
                if (value.hpos > 0) 
                {
                    GlobalModel model = ModelManager.GetModel<GlobalModel>();
                    HeroValue heroValue = model.GetHeroByHPos(value.hpos);
                    if (heroValue != null)
                    {
                        mSetupTips.text = "@" + heroValue.hero_name;
                    }
                    mSetupTips.gameObject.SetActive(true);
                }
                else 
                {
                     mSetupTips.gameObject.SetActive(false);
                }
                // This runs after the shop/owned branch, so minor_type 7 hides the upgrade button
                // even for owned entries.
                if (genuine.minor_type == 7)//军阳刀和英灵箭镯不能强化
                {
                    mButtonStrengthen.gameObject.SetActive(false);
                }
                // item_type is forced to 0 so a click on the embedded icon opens the genuine alert
                // rather than raising a "check" event.
                value.item_type = 0;
                mItemRender.Data = value;
                gameObject.SetActive(true);
            }
        }
    }
}
