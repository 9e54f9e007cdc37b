/*
 * Renders one row describing an awaken skill: a quality-coloured name as the title, the
 * description text placed to the right of the title, and a 38x38 icon with two quality-based frame
 * sprites. Start looks up the child widgets once, and CommitData fills them from the skill config
 * entry found by the data's id. Each time CommitData runs, it also lays the row out again.
 */
using UnityEngine;

public class AwakeHeroSkillDescItemRenderer : UIItemRenderer
{
    private UILabel mTitle;
    private UILabel mDescription;
    private UISprite mFlag;
    private UISprite mFrameColor;
    private UISprite mFrameItem;

    public AwakeHeroSkillDescItemRenderer()
    {
    }

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title");
        mDescription = UnityHelper.GetLabel(transform, "Description");
        mFlag = UnityHelper.GetSprite(transform, "Flag");
        // The colour frame is looked up under the flag sprite and the item frame under the colour
        // frame, so these lookups depend on that nesting and must stay in this order.
        mFrameColor = UnityHelper.GetSprite(mFlag, "frame");
        mFrameItem = UnityHelper.GetSprite(mFrameColor, "Sprite");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            AwakenSkillVO data = (AwakenSkillVO)mData;
            XmlHeroAwakenSkill skill = XmlModel.Get<XmlHeroAwakenSkill>(data.id);
            if (data != null)
            {
                mTitle.text = ColorConfig.GetColorStr(skill.quality) + skill.name;
                mDescription.text = skill.awaken_skill_info;
            }
            else
            {
                mTitle.text = string.Empty;
                mDescription.text = string.Empty;
            }
            // Resizing the title to its text first makes its width reflect the current name, and
            // the layout below depends on that width.
            mTitle.MakePixelPerfect();
            // Title and description together fill 490 pixels. For example, a title 120 wide leaves
            // 370 for the description.
            mDescription.width = 490 - mTitle.width;
            Vector3 titlePosition = mTitle.transform.localPosition;
            Vector3 descriptionPosition = mDescription.transform.localPosition;
            // Places the description 5 pixels past the title's right edge. For example, a title at
            // x 0 that is 120 wide puts the description at x 125.
            descriptionPosition.x = titlePosition.x + mTitle.width + 5;
            mDescription.transform.localPosition = descriptionPosition;
            mFlag.spriteName = skill.awaken_skill_icon;
            mFlag.MakePixelPerfect();
            // MakePixelPerfect sizes the sprite to its source image, so the fixed 38x38 size is
            // set after it.
            mFlag.width = 38;
            mFlag.height = 38;
            // Frame sprite names are built from the quality number. For example, quality 3 gives
            // "frame_color_3" and "item_frame_3".
            mFrameColor.spriteName = "frame_color_" + skill.quality;
            mFrameColor.MakePixelPerfect();
            mFrameColor.width = 38;
            mFrameColor.height = 38;
            mFrameItem.spriteName = "item_frame_" + skill.quality;
            mFrameItem.MakePixelPerfect();
            mFrameItem.width = 38;
            mFrameItem.height = 38;
        }
    }
}
