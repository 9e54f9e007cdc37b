/*
 * Renders one member of a family dungeon small team from a FamilySmallTeamValue. Only a member
 * with pri 1 gets the title bar with the member count and a fight button. That button is enabled
 * for the current user and disabled, with a waiting caption, for anyone else. Each row shows a
 * hero icon from hero_id, the name, level and battle_num. The fight button raises
 * Copy_team_go_fight with no data.
 */
using UnityEngine;

public class UIArmyCopySmallTeamItemRenderer : UIItemRenderer
{
    private UISprite mTitle;
    private UILabel mTitleLabel;

    private UIGoodsItemRenderer mHero;
    private UILabel mName;
    private UILabel mLv;
    private UILabel mNum;

    private UIButton mFightBtn;
    private UILabel mFightLabel;

    private UILabel mLblDesc;

    protected override void Start()
    {
        mTitle = UnityHelper.GetSprite(transform, "Title");
        mTitleLabel = UnityHelper.GetLabel(mTitle, "Label");

        mHero = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        mName = UnityHelper.GetLabel(transform, "NameLabel");
        mLv = UnityHelper.GetLabel(transform, "LvLabel");
        mNum = UnityHelper.GetLabel(transform, "NumLabel");

        mFightBtn = UnityHelper.GetButton(transform, "FightBtn");
        mFightLabel = UnityHelper.GetLabel(mFightBtn, "Label");

        mLblDesc = UnityHelper.GetLabel(transform, "Label");
        // Hidden by default; CommitData shows it only for other users from the current user's own
        // family.
        mLblDesc.gameObject.SetActive(false);

        base.Start();

        EventDelegate.Add(mFightBtn.onClick, OnFight);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilySmallTeamValue info = mData as FamilySmallTeamValue;

            // pri 1 marks the row that carries the team header; all other rows hide both the
            // header and the fight button.
            if (info.pri == 1)
            {
                mTitle.gameObject.SetActive(true);
                mTitleLabel.text = info.nickname + "  [00da00]人數:" + info.cur_num + "/" + info.max_num;
                mFightBtn.gameObject.SetActive(true);
                if (info.userid == GlobalModel.GetUser().id)
                {
                    mFightLabel.text = "開戰";
                    mFightBtn.isEnabled = true;
                }
                else
                {
                    mFightLabel.text = "等待開戰";
                    mFightBtn.isEnabled = false;
                }
            }
            else
            {
                mFightBtn.gameObject.SetActive(false);
                mTitle.gameObject.SetActive(false);
            }

            ResourceValue tempHero = new ResourceValue();
            tempHero.id = info.hero_id;
            tempHero.ctype = "hero";
            mHero.Data = tempHero.ToValue();

            mName.text = info.nickname;
            mLv.text = info.level.ToString();
            mNum.text = "[42FF00]" + info.battle_num + "[-]";

            // The current user's own row leaves the label untouched, so it keeps its existing
            // state, which is hidden after Start.
            if (info.userid != GlobalModel.GetUser().id)
            {
                if (info.fid == GlobalModel.GetUser().family_id)
                {
                    mLblDesc.gameObject.SetActive(true);
                }
                else
                {
                    mLblDesc.gameObject.SetActive(false);
                }
            }
        }
    }


    void OnFight()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Copy_team_go_fight", null);
    }

}
