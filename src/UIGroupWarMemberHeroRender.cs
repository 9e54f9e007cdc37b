/*
 * Fills one member's head tile from the hero config looked up by hero_id. The icon comes from the
 * shared HeadIcon atlas, the color sprite, frame sprite and name color are picked by hero quality,
 * and the label shows the player's nickname.
 */
using UnityEngine;

/// <summary>
/// 跨服战成员英雄Render
/// </summary>
public class UIGroupWarMemberHeroRender : UIItemRenderer
{
    /// <summary>
    /// 头像边框
    /// </summary>
    UISprite mBorder;

    /// <summary>
    /// 头像颜色
    /// </summary>
    UISprite mColor;

    /// <summary>
    /// 头像
    /// </summary>
    UISprite mIcon;

    /// <summary>
    /// 名称
    /// </summary>
    UILabel mName;

    protected override void Start()
    {
        mBorder = UnityHelper.GetSprite(transform, "Border");
        mColor = UnityHelper.GetSprite(transform, "Color");
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mName = UnityHelper.GetLabel(transform, "Name");

        base.Start();
    }

    protected override void CommitData()
    {
        var value = mData as GroupWarMemberHeroValue;
        var xmlHero = XmlModel.Get<XmlHero>(value.hero_id);
        // If no config exists for the hero_id, nothing is changed, so the tile keeps what it
        // showed before.
        if (xmlHero == null)
        {
            return;
        }

        var prefab = AssetManager.LoadAtCommon("HeadIcon");
        var atlas = prefab.GetComponent<UIAtlas>();
        mIcon.atlas = atlas;
        mIcon.spriteName = xmlHero.head_icon;

        // Quality is appended to the sprite names; e.g. quality 3 gives frame_color_3 and
        // item_frame_3.
        mColor.spriteName = "frame_color_" + xmlHero.quality;

        mBorder.spriteName = "item_frame_" + xmlHero.quality;

        mName.text = value.nickname;
        mName.color = ColorConfig.GetColor(xmlHero.quality);
    }

 }
