/*
 * Renders one match of a family dungeon team fight from a CopyBattleTeamFightValue. The title
 * shows the match index, with userinfo[0] on the player side and userinfo[1] on the boss side.
 * Each side gets a head icon, a color sprite, a frame and a name color, all based on the quality
 * looked up in XmlHero. winSide 1 shows the win sprite and any other value shows the lose sprite.
 * The check button passes the match's battleKey to ReportModel.DoReport.
 */
using UnityEngine;

public class UIArmyCopyStandingsItemRenderer : UIItemRenderer
{
    private UILabel mTitleLabel;

    private UISprite mPlayerColor;
    private UISprite mPlayerFrame;
    private UISprite mPlayerIcon;
    private UILabel mPlayerName;

    private UISprite mBossColor;
    private UISprite mBossFrame;
    private UISprite mBossIcon;
    private UILabel mBossName;

    private UISprite mState;

    private UIButton mCheckBtn;

    protected override void Start()
    {
        mTitleLabel = UnityHelper.GetLabel(transform, "Title/Label");

        mPlayerColor = UnityHelper.GetSprite(transform, "Player/Color");
        mPlayerFrame = UnityHelper.GetSprite(transform, "Player/Border");
        mPlayerIcon = UnityHelper.GetSprite(transform, "Player/Icon");
        mPlayerName = UnityHelper.GetLabel(transform, "Player/Name");

        mBossColor = UnityHelper.GetSprite(transform, "Boss/Color");
        mBossFrame = UnityHelper.GetSprite(transform, "Boss/Border");
        mBossIcon = UnityHelper.GetSprite(transform, "Boss/Icon");
        mBossName = UnityHelper.GetLabel(transform, "Boss/Name");

        mState = UnityHelper.GetSprite(transform, "State");

        mCheckBtn = UnityHelper.GetButton(transform, "CheckBtn");

        base.Start();

        EventDelegate.Add(mCheckBtn.onClick, OnCheck);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            CopyBattleTeamFightValue info = mData as CopyBattleTeamFightValue;

            mTitleLabel.text = "第" + info.index + "場";
            // userinfo must hold at least two entries. If the first hero id has no XmlHero entry,
            // the method stops before touching either side and leaves the earlier content in
            // place.
            XmlHero xmlHero = XmlModel.Get<XmlHero>(info.userinfo[0].heroid);
            if (xmlHero == null)
            {
                return;
            }

            // The HeadIcon atlas is loaded once here and shared by both icons.
            GameObject atliPrefab = AssetManager.LoadAtCommon("HeadIcon");
            UIAtlas atlas = atliPrefab.GetComponent<UIAtlas>();
            mPlayerIcon.atlas = atlas;
            mPlayerIcon.spriteName = xmlHero.head_icon;
            // Sprite names are built from quality; for example, quality 3 gives frame_color_3 and
            // item_frame_3.
            mPlayerColor.spriteName = "frame_color_" + xmlHero.quality;
            mPlayerFrame.spriteName = "item_frame_" + xmlHero.quality;
            mPlayerName.text = info.userinfo[0].nickName;
            mPlayerName.color = ColorConfig.GetColor(xmlHero.quality);

            XmlHero xmlHero1 = XmlModel.Get<XmlHero>(info.userinfo[1].heroid);
            // A missing second hero stops the method after the player side is drawn, so the boss
            // side and the win state keep their earlier values.
            if (xmlHero1 == null)
            {
                return;
            }
            mBossIcon.atlas = atlas;
            mBossIcon.spriteName = xmlHero1.head_icon;
            mBossColor.spriteName = "frame_color_" + xmlHero1.quality;
            mBossFrame.spriteName = "item_frame_" + xmlHero1.quality;
            mBossName.text = info.userinfo[1].nickName;
            mBossName.color = ColorConfig.GetColor(xmlHero1.quality);

            if (info.winSide == 1)
            {
                mState.spriteName = "win";
            }
            else
            {
                mState.spriteName = "lose";
            }

           

        }
    }

    void OnCheck()
    {
        AudioManager.PlayButtonSound();
        CopyBattleTeamFightValue info = mData as CopyBattleTeamFightValue;

        ModelManager.GetModel<ReportModel>().DoReport(info.battleKey);
    }


}
