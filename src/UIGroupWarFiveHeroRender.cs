/// <summary>
/// Shows one hero slot. CommitData looks up the hero definition by hero_id and, when it exists,
/// takes the icon from the HeadIcon atlas, names the colour and border sprites after the hero's
/// quality (quality 3 gives frame_color_3 and item_frame_3), and sets the name and its quality
/// colour. An unknown id returns early and leaves the previous display.
/// </summary>
public class UIGroupWarFiveHeroRender : UIItemRenderer
{
    private UISprite mBorder;

    private UISprite mColor;

    private UISprite mIcon;

    private UILabel mName;
    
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
        GroupWarStrongholdHeroValue value = mData as GroupWarStrongholdHeroValue;
        XmlHero hero = XmlModel.Get<XmlHero>(value.hero_id);
        if (hero == null)
        {
            return;
        }

        UnityEngine.GameObject atlasGo = AssetManager.LoadAtCommon("HeadIcon");
        UIAtlas atlas = atlasGo.GetComponent<UIAtlas>();

        mIcon.atlas = atlas;
        mIcon.spriteName = hero.head_icon;
        mColor.spriteName = "frame_color_" + hero.quality;
        mBorder.spriteName = "item_frame_" + hero.quality;
        mName.text = value.name;
        mName.color = ColorConfig.GetColor(hero.quality);
    }
}
