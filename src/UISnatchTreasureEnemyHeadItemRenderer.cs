using UnityEngine;

public class UISnatchTreasureEnemyHeadItemRenderer : UIItemRenderer
{
    //icon:UISprite,border:Sprite,iconBg:UISprite

    public UISprite icon;
    public UISprite border;
    public UISprite iconBg;
    /// <summary>
    /// Data is a hero id as a string; an empty string or "0" leaves the previous icon, border and
    /// background unchanged.
    /// </summary>
    protected override void CommitData()
    {
        // check data
        if ((string)mData==string.Empty)
        {
            return;
        }
        // check the hero id
        int tempHeroId = int.Parse((string)mData);
        // check
        if (tempHeroId!=0)
        {
            // get the data
            XmlHero tempData =XmlModel.Get<XmlHero>(tempHeroId);
            // load the atlas of icon
            GameObject icoAtlas = AssetManager.LoadAtCommon("HeadIcon");
            // load the atlas of border
            GameObject boAtals = AssetManager.LoadAtCommon("Controls");
            UIAtlas icoArt = icoAtlas.GetComponent<UIAtlas>();
            // get the data
            icon.atlas = icoArt;
            icon.spriteName = tempData.head_icon;
            // commit the data
            border.atlas = boAtals.GetComponent<UIAtlas>();
            // Border and background sprite names are built from the hero quality, for example
            // quality 4 gives "item_frame_4".
            border.spriteName = "item_frame_" +tempData.quality;
            // commit the data
            iconBg.atlas = boAtals.GetComponent<UIAtlas>();
            iconBg.spriteName = "frame_color_" + tempData.quality;
        }
    }
}
