/*
 * Renders one goods slot as a framed icon with a name, a count and optional markers, for many
 * kinds of game items. Start looks up the child widgets by name and, when a stone grid exists,
 * builds the stone slots. CommitData then checks the runtime type of mData and calls one Commit
 * method for that kind. Most Commit methods look up the item's static record through XmlModel,
 * pick an icon atlas, and set sprites, count and name color from the record's quality. A click
 * passes the current data to the handler inherited from UIItemRenderer, and the static ShowItem
 * opens the matching detail popup for a data object.
 */
using System;
using UnityEngine;

public class UIGoodsItemRenderer : UIItemRenderer
{
    /// <summary>
    /// Event name sent to eventHandler, together with the current mData, when the slot is clicked.
    /// </summary>
    public static string ITEM_CLICK = "clickGoodsItem";

    // light sprite
    private UISprite mFlag;

    //frame color
    private UISprite mFrameColor;
    //frame body
    private UISprite mFrameBorder;
    // icon
    private UISprite mIcon;


    /// <summary>
    /// Count label. Most Commit methods show it only above a threshold, and CommitData resets its
    /// width after every dispatch.
    /// </summary>
    private UILabel mNumber;
    private UILabel mName;

    //God
    private UISprite mGod;

    //Forge
    private UISprite mForgeQuality;

    //drillstone
    private UIGrid mStoneGrid;

    /// <summary>
    /// Stone slot renderers collected from the grid in Start. This stays null when the prefab has
    /// no StoneGrid, and CommitTreasure checks for that before use.
    /// </summary>
    private UITreasureStoneSmallRenderer[] mStones;

    /// <summary>
    /// Every lookup is by child name. mFlag, mGod, mForgeQuality and mStoneGrid are optional and
    /// null-checked later, while the icon, frame, number and name widgets are used unchecked by the
    /// Commit methods.
    /// </summary>
    protected override void Start()
    {
        mFrameColor = UnityHelper.GetSprite(transform, "Color");
        mFrameBorder = UnityHelper.GetSprite(transform, "Border");
        mIcon = UnityHelper.GetSprite(transform, "Icon");

        mNumber = UnityHelper.GetLabel(transform, "Number");
        mName = UnityHelper.GetLabel(transform, "Name");
        mFlag = UnityHelper.GetSprite(transform, "Flag");

        mGod = UnityHelper.GetSprite(transform, "God");

        mForgeQuality = UnityHelper.GetSprite(transform, "ForgeFlag");

        mStoneGrid = UnityHelper.Get<UIGrid>(transform, "StoneGrid");

        if (mStoneGrid != null)
        {
            // Four stone slots are built up front; CommitTreasure indexes them directly and shows
            // no more stones than there are slots.
            for (int i = 0; i < 4; i++)
            {
                // The prefab is loaded on each iteration. Each copy is parented under the grid
                // with unit scale and zero offset, so only the grid's reposition decides where it
                // sits.
                GameObject brefab = AssetManager.LoadAtControls("TreasureStoneSmallRenderer");
                GameObject go = UnityEngine.Object.Instantiate(brefab) as GameObject;
                go.transform.parent = mStoneGrid.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
            }
            mStoneGrid.repositionNow = true;
            // The renderers are collected after instancing, so the array holds the new slots plus
            // any renderer already placed under the grid.
            mStones = mStoneGrid.GetComponentsInChildren<UITreasureStoneSmallRenderer>();

            for (int i = 0; i < mStones.Length; i++)
            {
                // Slots start hidden; CommitTreasure shows only the slots it fills.
                mStones[i].gameObject.SetActive(false);
            }
        }

        // Assigns rather than adds the click delegate, replacing any onClick previously set on
        // this object's listener.
        UIEventListener.Get(gameObject).onClick = OnClickItem;

        base.Start();
    }

    private void OnClickItem(GameObject go)
    {
        if (eventHandler != null)
        {
            // Sends the data bound at click time. Nothing is sent when no handler is attached.
            eventHandler(ITEM_CLICK, mData);
        }
    }

    //show direct hero
    public static void ShowItem(object data)
    {
        //direct
        if (data is DirectValue)
        {
            // DirectValue, TacticsFragmentValue and ResourceValue all open DirectPopup with the
            // raw object. Types that match no branch, such as StoneValue, XmlGVGZuHui and
            // TreasureStoneValue, open nothing.
            DirectPopup.Show(data);
        }
        //strategy
        else if (data is TacticsFragmentValue)
        {
            DirectPopup.Show(data);
        }
        //equip
        else if (data is EquipValue)
        {
            EquipValue value = (EquipValue)data;
            // A level of 0 is raised to 1 before the popup gets the value. property_add is
            // replaced with a new AttributeAddValue, dropping whatever bonus object the value
            // carried.
            value.level = value.level == 0 ? 1 : value.level;
            value.property_add = new AttributeAddValue();
            EquipPopup.Show(value, "Back", null, EquipPopup.Type.Owner);
        }

        //equip chip
        else if (data is EquipFragmentValue)
        {
            // A fragment is previewed as the equipment it composes into: the fragment's
            // XmlItemFragment record supplies the compose id, and a fresh level-1 EquipValue is
            // built around it. The fragment record must exist, since compose is read from it
            // directly.
            EquipValue value = new EquipValue();

            EquipFragmentValue evalue = (EquipFragmentValue)data;

            value.item_id = XmlModel.Get<XmlItemFragment>(evalue.item_id).compose;
            value.level = 1;
            value.property_add = new AttributeAddValue();

            EquipPopup.Show(value, "Back", null, EquipPopup.Type.Owner);
        }
        //dress
        else if (data is EquipDressValue)
        {
            DressPopup.Show(data as EquipDressValue, 8u, null);
        }
        //treasure
        else if (data is TreasureValue)
        {
            TreasureValue value = (TreasureValue)data;
            TreasurePopup.Show(value, "Confirm", null);
        }
        //treasure chip
        else if (data is TreasureFragmentValue)
        {
            // A treasure fragment is previewed as a level-0 TreasureValue built from its record's
            // treasure_id, unlike the level-1 previews built for equipment and hero fragments.
            TreasureValue value = new TreasureValue();
            TreasureFragmentValue tvalue = (TreasureFragmentValue)data;
            value.item_id = XmlModel.Get<XmlItemTreasureFragment>(tvalue.item_id).treasure_id;
            value.level = 0;
            TreasurePopup.Show(value, "Confirm", null);
        }
        //hero
        else if (data is HeroValue)
        {
            HeroValue value = (HeroValue)data;
            // Level 0 is shown as level 1, as for equipment.
            value.hero_level = value.hero_level == 0 ? 1 : value.hero_level;
            HeroPopup.Show(value, "Back", null, HeroPopup.Type.Owner);
        }
        //hero debris
        else if (data is HeroDebrisValue)
        {
            // Hero debris is looked up by id rather than item_id. It is previewed as its composed
            // hero at level 1 with an empty name.
            HeroValue value = new HeroValue();

            HeroDebrisValue dvalue = (HeroDebrisValue)data;

            value.hero_id = XmlModel.Get<XmlHerosDebris>(dvalue.id).compose_hero_id;
            value.hero_level = 1;
            value.hero_name = string.Empty;

            HeroPopup.Show(value, "Back", null, HeroPopup.Type.Owner);
        }
        //genuine
        else if (data is GenuineValue)
        {
            GenuineValue value = (GenuineValue)data;
            value.level = value.level == 0 ? 1 : value.level;
            // Level 0 is raised to 1 before the alert opens.
            GenuineAlert.Show(value, null, string.Empty, "關閉", false, string.Empty);
        }
        else if (data is AwakenSkillVO)
        {
            AwakenSkillVO value = (AwakenSkillVO)data;
            AwakeHeroSkillPopup.Show(value);
        }
        else if (data is AwakeBagValue)
        {
            AwakeBagValue value = (AwakeBagValue)data;
            value.isShow = 1;
            AwakeEquipPopup.Show(value);
        }
        else if (data is ResourceValue)
        {
            DirectPopup.Show(data);
        }
    }

    /// <summary>
    /// Does nothing when mData is null, so the slot keeps its previous look. Otherwise it hides all
    /// stone slots, runs the Commit method of the first matching type test in the chain below, and
    /// then sets the count label width.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            // Hiding the slots first means a non-treasure item, or a treasure with fewer stones,
            // never keeps slots lit from earlier data.
            if (mStoneGrid != null)
            {
                for (int i = 0; i < mStones.Length; i++)
                {
                    mStones[i].gameObject.SetActive(false);
                }
            }

            //道具
            if (mData is DirectValue)
            {
                CommitDirect();
            }
            //装备
            else if (mData is EquipValue)
            {
                CommitEquip();
            }
            //装备碎片
            else if (mData is EquipFragmentValue)
            {
                CommitEquipFragment();
            }
            //时装
            else if (mData is EquipDressValue)
            {
                CommitEquipDress();
            }
            //宝物
            else if (mData is TreasureValue)
            {
                CommitTreasure();
            }
            //宝物碎片
            else if (mData is TreasureFragmentValue)
            {
                CommitTreasureFragment();
            }
            //英雄
            else if (mData is HeroValue)
            {
                CommitHero();
            }
            //英雄残片
            else if (mData is HeroDebrisValue)
            {
                CommitHeroDebris();
            }
            //资源
            else if (mData is ResourceValue)
            {
                CommitResource();
            }
            //珍奇
            else if (mData is GenuineValue)
            {
                CommitGenuine();
            }
            //宝石
            else if (mData is StoneValue)
            {
                CommitStone();
            }
            //兵法碎片
            else if (mData is TacticsFragmentValue)
            {
                CommitTacticsFragment();
            }
            //八卦镜装备
            else if (mData is AwakeBagValue)
            {
                CommitAwakenEquip();
            }
            else if (mData is AwakenSkillVO)
            {
                CommitAwakenSkill();
            }
            else if (mData is XmlGVGZuHui)
            {
                CommitZuhui();
            }
            else if (mData is TreasureStoneValue)
            {
                CommitTreasureStone();
            }
            else
            {
                // Unmatched types are only logged; the widgets keep whatever the previous data
                // set.
                Logger.Log(mData.GetType().FullName + " is not match!!");
            }

            // Runs after every branch, including the unmatched case and Commit methods that
            // returned early on a missing record.
            mNumber.width = 82;
        }
    }

    /// <summary>
    /// Most Commit methods follow this pattern: fetch the type's static record and return with the
    /// widgets untouched if it is missing, load the type's icon atlas, then derive the frame
    /// sprite, border sprite and name color from quality. For example, quality 4 gives
    /// frame_color_4, item_frame_4 and ColorConfig.GetColor(4).
    /// </summary>
    private void CommitDirect()
    {
        DirectValue value = mData as DirectValue;
        XmlItemDirect xmlDirect = XmlModel.Get<XmlItemDirect>(value.item_id);

        if (xmlDirect == null)
        {
            return;
        }

        // The atlas-holding object is loaded on every commit, and its UIAtlas component supplies
        // the icon sprites.
        GameObject atlasBundle = AssetManager.LoadAtCommon("DirectIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlDirect.head_icon;

        mFrameColor.spriteName = "frame_color_" + xmlDirect.quality;
        mFrameBorder.spriteName = "item_frame_" + xmlDirect.quality;

        mNumber.text = value.num.ToString();

        // Direct items show their count for any positive num, so a single item shows 1. Types
        // gated on num > 1 hide a count of 1.
        mNumber.gameObject.SetActive(value.num > 0);

        mName.text = xmlDirect.name;
        mName.color = ColorConfig.GetColor(xmlDirect.quality);

        // The flag and god markers are optional children, and both are hidden for direct items.
        if (mFlag != null)
        {
            mFlag.gameObject.SetActive(false);
        }


        if (mGod != null)
        {
            mGod.gameObject.SetActive(false);
        }
    }

    private void CommitEquip()
    {
        EquipValue value = mData as EquipValue;
        XmlItemArm xmlArm = XmlModel.Get<XmlItemArm>(value.item_id);
        if (xmlArm == null)
        {
            return;
        }

        GameObject atlasBundle = AssetManager.LoadAtCommon("EquipIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlArm.head_icon;

        //color and border
        mFrameColor.spriteName = "frame_color_" + xmlArm.quality;
        mFrameBorder.spriteName = "item_frame_" + xmlArm.quality;

        mNumber.text = value.num.ToString();
        // Equipment hides the count at 1, so a single piece shows no number while a stack of 3
        // shows 3.
        mNumber.gameObject.SetActive(value.num > 1);

        mName.text = xmlArm.name;
        mName.color = ColorConfig.GetColor(xmlArm.quality);

        //品阶
        if (mForgeQuality != null)
        {
            // The forge badge appears only when evolve_lv is above 0; evolve_lv 2 selects sprite
            // forge_quality_2. The sprite name is set even while the badge is hidden.
            mForgeQuality.gameObject.SetActive(value.evolve_lv > 0);
            mForgeQuality.spriteName = "forge_quality_" + value.evolve_lv;
        }

        if (mFlag != null)
        {
            mFlag.gameObject.SetActive(false);

        }

        if (mGod != null)
        {
            mGod.gameObject.SetActive(false);
        }
    }

    private void CommitEquipFragment()
    {
        EquipFragmentValue value = mData as EquipFragmentValue;
        XmlItemFragment xmlFragment = XmlModel.Get<XmlItemFragment>(value.item_id);
        // The composed equipment record supplies icon, quality and name, so a fragment looks like
        // its target piece plus the fragment flag. A missing record at either step aborts the
        // commit.
        XmlItemArm xmlArm = xmlFragment != null ? XmlModel.Get<XmlItemArm>(xmlFragment.compose) : null;
        if (xmlFragment == null || xmlArm == null)
        {
            return;
        }

        GameObject atlasBundle = AssetManager.LoadAtCommon("EquipIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlArm.head_icon;

        //color and border
        mFrameColor.spriteName = "frame_color_" + xmlArm.quality;
        mFrameBorder.spriteName = "item_frame_" + xmlArm.quality;

        mNumber.text = value.num.ToString();

        mNumber.gameObject.SetActive(value.num > 0);

        mName.text = xmlArm.name;
        mName.color = ColorConfig.GetColor(xmlArm.quality);

        if (mFlag != null)
        {
            // fragment_flag marks the slot as a piece. Equipment, treasure and hero fragments
            // share this sprite, while tactics fragments use incomplete.
            mFlag.spriteName = "fragment_flag";

            mFlag.gameObject.SetActive(true);
        }

        if (mGod != null)
        {
            mGod.gameObject.SetActive(false);
        }
    }

    private void CommitEquipDress()
    {
        EquipDressValue value = mData as EquipDressValue;
        XmlDress xmlDress = XmlModel.Get<XmlDress>(value.item_id);
        if (xmlDress == null)
        {
            return;
        }

        // Dress icons come from the same EquipIcon atlas as equipment.
        GameObject atlasBundle = AssetManager.LoadAtCommon("EquipIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlDress.head_icon;

        //color and border
        mFrameColor.spriteName = "frame_color_" + xmlDress.quality;
        mFrameBorder.spriteName = "item_frame_" + xmlDress.quality;

        mNumber.text = value.num.ToString();
        mNumber.gameObject.SetActive(value.num > 1);

        mName.text = xmlDress.name;
        mName.color = ColorConfig.GetColor(xmlDress.quality);

        if (mFlag != null)
        {
            mFlag.gameObject.SetActive(false);
        }


        if (mGod != null)
        {
            mGod.gameObject.SetActive(false);
        }
    }


    private void CommitTreasure()
    {
        TreasureValue value = mData as TreasureValue;
        XmlItemTreasure xmlTreasure = XmlModel.Get<XmlItemTreasure>(value.item_id);

        if (xmlTreasure == null)
        {
            return;
        }

        GameObject atlasBundle = AssetManager.LoadAtCommon("TreasureIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlTreasure.head_icon;

        //color and border
        mFrameColor.spriteName = "frame_color_" + xmlTreasure.quality;
        mFrameBorder.spriteName = "item_frame_" + xmlTreasure.quality;

        mNumber.text = value.num.ToString();
        mNumber.gameObject.SetActive(value.num > 1);

        mName.text = xmlTreasure.name;
        mName.color = ColorConfig.GetColor(xmlTreasure.quality);

        if (mFlag != null)
        {
            mFlag.gameObject.SetActive(false);
        }


        if (mGod != null)
        {
            mGod.gameObject.SetActive(false);
        }

        // Fills one slot per stone in list order; the slots were already hidden in CommitData.
        // Assumes listStone is non-null; stones beyond the available slots are not shown.
        if (mStones != null && value.listStone.Count > 0)
        {
            for (int i = 0; i < value.listStone.Count && i < mStones.Length; i++)
            {
                mStones[i].Data = value.listStone[i];
                mStones[i].gameObject.SetActive(true);
            }
        }
    }
    private void CommitTreasureFragment()
    {
        TreasureFragmentValue value = mData as TreasureFragmentValue;
        // Treasure fragments use their own record and the TreasureFragIcon atlas rather than the
        // composed treasure's, unlike equipment fragments.
        XmlItemTreasureFragment xmlFragment = XmlModel.Get<XmlItemTreasureFragment>(value.item_id);
        if (xmlFragment == null)
        {
            return;
        }

        GameObject atlasBundle = AssetManager.LoadAtCommon("TreasureFragIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlFragment.head_icon;

        //color and border
        mFrameColor.spriteName = "frame_color_" + xmlFragment.quality;
        mFrameBorder.spriteName = "item_frame_" + xmlFragment.quality;

        mNumber.text = value.num.ToString();
        mNumber.gameObject.SetActive(value.num > 0);

        mName.text = xmlFragment.name;
        mName.color = ColorConfig.GetColor(xmlFragment.quality);

        if (mFlag != null)
        {
            mFlag.spriteName = "fragment_flag";

            mFlag.gameObject.SetActive(true);
        }

        if (mGod != null)
        {
            mGod.gameObject.SetActive(false);
        }
    }

    private void CommitHero()
    {
        HeroValue value = mData as HeroValue;
        // Heroes use the HeadIcon atlas. The god marker is the only marker driven by data here,
        // shown when if_god is 1.
        XmlHero xmlHero = XmlModel.Get<XmlHero>(value.hero_id);

        if (xmlHero == null)
        {
            return;
        }

        GameObject atlasBundle = AssetManager.LoadAtCommon("HeadIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlHero.head_icon;

        //color and border
        mFrameColor.spriteName = "frame_color_" + xmlHero.quality;
        mFrameBorder.spriteName = "item_frame_" + xmlHero.quality;

        mNumber.text = value.num.ToString();
        mNumber.gameObject.SetActive(value.num > 1);

        mName.text = xmlHero.name;
        mName.color = ColorConfig.GetColor(xmlHero.quality);

        if (mFlag != null)
        {
            mFlag.gameObject.SetActive(false);
        }

        if (mGod != null)
        {
            mGod.gameObject.SetActive(xmlHero.if_god == 1);
        }

    }

    private void CommitHeroDebris()
    {
        HeroDebrisValue value = mData as HeroDebrisValue;

        // Debris is keyed by id. The composed hero record supplies the icon, quality, name and god
        // marker, and the fragment flag is turned on.
        XmlHerosDebris xmlHeroDebris = XmlModel.Get<XmlHerosDebris>(value.id);

        XmlHero xmlHero = xmlHeroDebris != null ? XmlModel.Get<XmlHero>(xmlHeroDebris.compose_hero_id) : null;

        if (xmlHeroDebris == null || xmlHero == null)
        {
            return;
        }

        GameObject atlasBundle = AssetManager.LoadAtCommon("HeadIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlHero.head_icon;

        //color and border
        mFrameColor.spriteName = "frame_color_" + xmlHero.quality;
        mFrameBorder.spriteName = "item_frame_" + xmlHero.quality;

        mNumber.text = value.num.ToString();
        mNumber.gameObject.SetActive(value.num > 0);

        mName.text = xmlHero.name;
        mName.color = ColorConfig.GetColor(xmlHero.quality);

        if (mFlag != null)
        {
            mFlag.spriteName = "fragment_flag";

            mFlag.gameObject.SetActive(true);
        }

        if (mGod != null)
        {
            mGod.gameObject.SetActive(xmlHero.if_god == 1);
        }
    }

    private void CommitResource()
    {
        ResourceValue value = mData as ResourceValue;

        // Resources share the DirectIcon atlas with direct items but, unlike them, hide a count of
        // 1.
        XmlResourceBaseCell xmlResouce = XmlModel.Get<XmlResourceBaseCell>(value.id);
        if (xmlResouce == null)
        {
            return;
        }

        GameObject atlasBundle = AssetManager.LoadAtCommon("DirectIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlResouce.head_icon;

        //color and border
        mFrameColor.spriteName = "frame_color_" + xmlResouce.quality;
        mFrameBorder.spriteName = "item_frame_" + xmlResouce.quality;

        mNumber.text = value.num.ToString();
        mNumber.gameObject.SetActive(value.num > 1);

        mName.text = xmlResouce.name;
        mName.color = ColorConfig.GetColor(xmlResouce.quality);

        if (mFlag != null)
        {
            mFlag.gameObject.SetActive(false);
        }

        if (mGod != null)
        {
            mGod.gameObject.SetActive(false);
        }
    }

    private void CommitGenuine()
    {
        GenuineValue value = mData as GenuineValue;

        XmlZhenqi xmlResouce = XmlModel.Get<XmlZhenqi>(value.item_id);
        if (xmlResouce == null)
        {
            return;
        }

        // Each genuine item has its own atlas, found through the UI effects path named by
        // head_icon. The sprite inside it is head_icon plus _01, so head_icon X yields sprite
        // X_01.
        string uri = AssetURI.GetUIEffectsPath(xmlResouce.head_icon);

        UIAtlas atlas = AssetManager.Load<UIAtlas>(uri);


        mIcon.atlas = atlas;
        mIcon.spriteName = xmlResouce.head_icon + "_01";

        //color and border
        mFrameColor.spriteName = "frame_color_" + xmlResouce.quality;
        mFrameBorder.spriteName = "item_frame_" + xmlResouce.quality;

        mNumber.text = value.num.ToString();
        mNumber.gameObject.SetActive(value.num > 1);

        mName.text = xmlResouce.name;
        mName.color = ColorConfig.GetColor(xmlResouce.quality);

        if (mFlag != null)
        {
            mFlag.gameObject.SetActive(false);
        }

        if (mGod != null)
        {
            mGod.gameObject.SetActive(false);
        }
    }


    private void CommitStone()
    {
        StoneValue value = mData as StoneValue;

        XmlFushi xmlResouce = XmlModel.Get<XmlFushi>(value.item_id);

        if (xmlResouce == null)
        {
            return;
        }

        // Stone quality is offset by one for frame, border and name color: quality 2 uses
        // frame_color_3, item_frame_3 and color 3.
        GameObject atlasBundle = AssetManager.LoadAtCommon("StoneIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlResouce.head_icon;

        //color and border
        mFrameColor.spriteName = "frame_color_" + (xmlResouce.quality + 1);
        mFrameBorder.spriteName = "item_frame_" + (xmlResouce.quality + 1);

        mNumber.text = value.num.ToString();
        mNumber.gameObject.SetActive(value.num > 1);

        mName.text = xmlResouce.name;
        mName.color = ColorConfig.GetColor(xmlResouce.quality + 1);

        if (mFlag != null)
        {
            mFlag.gameObject.SetActive(false);
        }

        if (mGod != null)
        {
            mGod.gameObject.SetActive(false);
        }
    }

    private void CommitTacticsFragment()
    {
        TacticsFragmentValue value = mData as TacticsFragmentValue;
        XmlFormationFragment xmlTactics = XmlModel.Get<XmlFormationFragment>(value.item_id);
        if (xmlTactics == null)
        {
            return;
        }

        GameObject atlasBundle = AssetManager.LoadAtCommon("TacticsIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        // The icon comes from the record's fargment_pic field rather than head_icon.
        mIcon.spriteName = xmlTactics.fargment_pic;

        //color and border
        mFrameColor.spriteName = "frame_color_" + xmlTactics.quality;
        mFrameBorder.spriteName = "item_frame_" + xmlTactics.quality;

        mNumber.text = value.num.ToString();
        mNumber.gameObject.SetActive(value.num > 1);

        mName.text = xmlTactics.name;
        mName.color = ColorConfig.GetColor(xmlTactics.quality);

        if (mFlag != null)
        {
            // Tactics fragments use the incomplete flag sprite instead of fragment_flag.
            mFlag.spriteName = "incomplete";

            mFlag.gameObject.SetActive(true);
        }

        if (mGod != null)
        {
            mGod.gameObject.SetActive(false);
        }
    }

    private void CommitAwakenEquip()
    {
        AwakeBagValue value = mData as AwakeBagValue;
        XmlHeroAwakenDirect xmlAwaken = XmlModel.Get<XmlHeroAwakenDirect>(value.item_id);

        if (xmlAwaken == null)
        {
            return;
        }

        GameObject atlasBundle = AssetManager.LoadAtCommon("AwakenEquipIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlAwaken.icon;

        //color and border
        mFrameColor.spriteName = "frame_color_" + xmlAwaken.quality;
        mFrameBorder.spriteName = "item_frame_" + xmlAwaken.quality;

        mNumber.text = value.num.ToString();
        mNumber.gameObject.SetActive(value.num > 1);

        mName.text = xmlAwaken.name;
        mName.color = ColorConfig.GetColor(xmlAwaken.quality);

        if (mFlag != null)
        {
            mFlag.gameObject.SetActive(false);
        }


        if (mGod != null)
        {
            mGod.gameObject.SetActive(false);
        }
    }

    private void CommitAwakenSkill()
    {
        AwakenSkillVO value = mData as AwakenSkillVO;
        XmlHeroAwakenSkill xmlSkill = XmlModel.Get<XmlHeroAwakenSkill>(value.id);
        if (xmlSkill == null)
        {
            return;
        }

        GameObject atlasBundle = AssetManager.LoadAtCommon("AwakenSkillIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlSkill.awaken_skill_icon;

        //color and border
        mFrameColor.spriteName = "frame_color_" + xmlSkill.quality;
        mFrameBorder.spriteName = "item_frame_" + xmlSkill.quality;

        // For awaken skills the number label shows the skill level instead of a count, and it is
        // hidden at level 1 or below.
        mNumber.text = value.level.ToString();
        mNumber.gameObject.SetActive(value.level > 1);

        mName.text = xmlSkill.name;
        mName.color = ColorConfig.GetColor(xmlSkill.quality);

        if (mFlag != null)
        {
            mFlag.gameObject.SetActive(false);
        }

        if (mGod != null)
        {
            mGod.gameObject.SetActive(false);
        }
    }

    private void CommitZuhui()
    {
        // Here mData is itself the static record, so no XmlModel lookup happens. Its lv takes the
        // place of quality for the frame, border and name color.
        XmlGVGZuHui value = mData as XmlGVGZuHui;
        if (value == null)
        {
            return;
        }

        GameObject atlasBundle = AssetManager.LoadAtCommon("Controls");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        // The logo comes from the shared Controls atlas. The MakePixelPerfect call that follows
        // resizes the icon to the sprite's native size, so this icon can differ in size from other
        // slots.
        mIcon.spriteName = value.logo_pic;

        //MakePixelPerfect
        mIcon.MakePixelPerfect();

        //color and border
        mFrameColor.spriteName = "frame_color_" + value.lv;
        mFrameBorder.spriteName = "item_frame_" + value.lv;

        mNumber.text = string.Empty;
        // The count label is cleared and hidden.
        mNumber.gameObject.SetActive(false);

        mName.text = value.name;
        mName.color = ColorConfig.GetColor(value.lv);

        if (mFlag != null)
        {
            mFlag.gameObject.SetActive(false);
        }

        if (mGod != null)
        {
            mGod.gameObject.SetActive(false);
        }
    }

    private void CommitTreasureStone()
    {
        TreasureStoneValue value = mData as TreasureStoneValue;
        XmlItemTreasureGem xmlTreasureStone = XmlModel.Get<XmlItemTreasureGem>(value.item_id);

        if (xmlTreasureStone == null)
        {
            return;
        }

        GameObject atlasBundle = AssetManager.LoadAtCommon("TreasureStoneIcon");
        UIAtlas atlas = atlasBundle.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlTreasureStone.icon;

        //color and border
        mFrameColor.spriteName = "frame_color_" + (xmlTreasureStone.quality + 1);
        // The border uses a gemkuang_ sprite with the raw quality, while the frame and name color
        // use quality plus one. For example, quality 0 gives frame_color_1, gemkuang_0 and color
        // 1.
        mFrameBorder.spriteName = "gemkuang_" + xmlTreasureStone.quality;

        mNumber.text = value.num.ToString();
        mNumber.gameObject.SetActive(value.num > 1);

        mName.text = xmlTreasureStone.name;
        mName.color = ColorConfig.GetColor(xmlTreasureStone.quality + 1);
    }

    /// <summary>
    /// Exposes the name label. Assigning it changes where every Commit method writes the name and
    /// its color.
    /// </summary>
    public UILabel GoodName
    {
        get { return mName; }
        set { mName = value; }
    }
}
