/*
 * Renders one big team in the family dungeon team list. It shows the team name as title and name,
 * a hero icon built from hero_id, the level, and the current and maximum member counts. A
 * description label shows only when the team's fid equals the user's family_id. The join button
 * raises Join_copy_team with the team id.
 */
using UnityEngine;

public class UIArmyCopyBigTeamItemRenderer : UIItemRenderer
{
    private UILabel mTitle;

    private UIGoodsItemRenderer mHero;
    private UILabel mName;
    private UILabel mLv;
    private UILabel mNum;


    private UIButton mJoinBtn;
    private UILabel mLblDesc;

    protected override void Start()
    {
        mTitle = UnityHelper.GetLabel(transform, "Title/Label");

        mHero = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
        mName = UnityHelper.GetLabel(transform, "NameLabel");
        mLv = UnityHelper.GetLabel(transform, "LvLabel");
        mNum = UnityHelper.GetLabel(transform, "NumLabel");

        mJoinBtn = UnityHelper.GetButton(transform, "JoinBtn");

        mLblDesc = UnityHelper.GetLabel(transform, "Label");



        base.Start();

        EventDelegate.Add(mJoinBtn.onClick, OnJoin);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilyBigTeamValue info = mData as FamilyBigTeamValue;
            mTitle.text = info.teamname + "的隊伍";

            // The hero id is wrapped in a ResourceValue with ctype hero so the shared goods
            // renderer can draw it as an icon.
            ResourceValue tempHero = new ResourceValue();
            tempHero.id = info.hero_id;
            tempHero.ctype = "hero";
            mHero.Data = tempHero.ToValue();

            mName.text = info.teamname;
            mLv.text = info.level.ToString();
            mNum.text = "[42FF00]人數:" + info.cur_num + "/" + info.max_num + "[-]";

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

    void OnJoin()
    {
        AudioManager.PlayButtonSound();
        FamilyBigTeamValue info = mData as FamilyBigTeamValue;
        eventHandler("Join_copy_team", info.team_id);
    }
}
