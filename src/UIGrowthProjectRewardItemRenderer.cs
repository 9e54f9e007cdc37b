/*
 * Renders one growth project row: a title and description built from the row's level and gold, an
 * icon framed by the resource's quality, and a claim button. Status 1 enables the button; status 2
 * disables it with a claimed label; any other status disables it with the normal label. Clicks are
 * forwarded as click_get with the row data, which the controller turns into a claim request.
 */
using UnityEngine;

public class UIGrowthProjectRewardItemRenderer : UIItemRenderer
{
    private GameObject mItem;

    private UILabel mLabelGrowthName;
    private UILabel mLabelGrowthDesc;
    private UILabel mLabelItemNumber;
    private UILabel mLabelButtonGet;

    private UISprite mSpriteItemBorder;
    private UISprite mSpriteItemIcon;
    private UISprite mSpriteItemIconBg;

    private UIButton mButtonGet;

    private GameObject atlas;
    private GameObject atlasBg;

    protected override void Start()
    {
        mItem = UnityHelper.GetObject(transform, "Reward");
        mLabelGrowthName = UnityHelper.Get<UILabel>(transform, "Title/Label");
        mLabelGrowthDesc = UnityHelper.Get<UILabel>(transform, "Description");
        mSpriteItemBorder = UnityHelper.Get<UISprite>(mItem, "Border");
        mSpriteItemIcon = UnityHelper.Get<UISprite>(mItem, "Border/Icon");
        mSpriteItemIconBg = UnityHelper.Get<UISprite>(mItem, "Border/IconBg");
        mLabelItemNumber = UnityHelper.Get<UILabel>(mItem, "Number");
        mButtonGet = UnityHelper.Get<UIButton>(transform, "GetReward");
        mLabelButtonGet = UnityHelper.GetLabel(mButtonGet, "Label");
        EventDelegate.Add(mButtonGet.onClick, OnClickGet);
        base.Start();
    }

    private void OnClickGet()
    {
        AudioManager.PlayButtonSound();
        eventHandler("click_get", mData);
    }

    protected override void CommitData()
    {
        GrowthProjectItemValue vo = (GrowthProjectItemValue)mData;
        if (vo != null)
        {
            mButtonGet.isEnabled = (vo.status == 1) ? true : false;
            if (vo.status == 2)
            {
                mLabelButtonGet.text = "已領取";
            }
            else
            {
                mLabelButtonGet.text = "領取";
            }
            // Every row shows the icon, quality frames and name of resource 99902, looked up from
            // XmlResourceBaseCell.
            XmlResourceBaseCell item = XmlModel.Get<XmlResourceBaseCell>(99902);

        // Both atlases are loaded on every commit and assigned before the sprite names, which are
        // looked up in them.
        atlas = AssetManager.LoadAtCommon("DirectIcon");
        atlasBg = AssetManager.LoadAtCommon("Controls");
        

            mSpriteItemIcon.atlas = atlas.GetComponent<UIAtlas>();
            mSpriteItemBorder.atlas = atlasBg.GetComponent<UIAtlas>();
            mSpriteItemIconBg.atlas = atlasBg.GetComponent<UIAtlas>();

            mSpriteItemIcon.spriteName = item.head_icon;
            // Quality picks both sprite names, so quality 3 gives item_frame_3 and frame_color_3.
            mSpriteItemBorder.spriteName = "item_frame_" + item.quality;
            mSpriteItemIconBg.spriteName = "frame_color_" + item.quality;

            mLabelItemNumber.text = vo.gold.ToString();
            mLabelGrowthName.text = "[990066]" + vo.level + "級成長計劃[-]";
            // The [rrggbb]...[-] markers are NGUI colour tags; level 10 with gold 100 reads as
            // reaching level 10 to claim 100 followed by the resource name.
            mLabelGrowthDesc.text = "[993300]達到" + vo.level + "級即可領取" + vo.gold + item.name + "[-]";
        }
    }
}
