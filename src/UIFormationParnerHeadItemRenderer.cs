/*
 * Shows one partner head inside a union group: the hero's icon, quality frame and background, with
 * a shadow over partners who are not online.
 */
using UnityEngine;

public class UIFormationParnerHeadItemRenderer : UIItemRenderer
{
    public UISprite shadow;
    public UISprite head;
    public UISprite background;

    public UISprite headBg;

    protected override void CommitData()
    {
        ParnerHeadItemValue data = (ParnerHeadItemValue)mData;
        // Null data or a null hero leaves the previous sprites in place.
        if (data != null && data.hero != null)
        {

            GameObject headIcon = AssetManager.LoadAtCommon("HeadIcon");
            GameObject controls = AssetManager.LoadAtCommon("Controls");

            head.atlas = headIcon.GetComponent<UIAtlas>();
            head.spriteName = data.hero.head_icon;

            background.atlas = controls.GetComponent<UIAtlas>();
            background.spriteName = "hero_frame_" + data.hero.quality;

            headBg.atlas = controls.GetComponent<UIAtlas>();
            headBg.spriteName = "frame_color_" + data.hero.quality;

            // The shadow marks each partner that keeps its union from being complete.
            shadow.gameObject.SetActive(!data.isOnLine);
        }
    }
}
