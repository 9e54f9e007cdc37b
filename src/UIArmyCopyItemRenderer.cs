/*
 * Renders one family dungeon from a FamilyFubenListValue, taking its cover image and name from the
 * XmlBpDungeon entry for fuid. Status 1 shows it plainly and status 2 adds a cleared label. Any
 * other status tints the cover and states the opening condition, worked out from the level of the
 * family's 200003 teach entry. OnClick repeats the same condition check as an alert when status is
 * 0, and otherwise raises Open_copy_team_win. The reward button raises Open_copy_reward_win.
 */
using UnityEngine;

public class UIArmyCopyItemRenderer : UIItemRenderer
{
    

    private UITexture mCopyImage;
    private UILabel mCopyName;
    private UILabel mConditionLabel;
    private UILabel mClearanceLabel;
    private UILabel mCurrentTeamLabel;

    private UIButton mRewardBtn;
    protected override void Start()
    {
        mCopyImage = UnityHelper.Get<UITexture>(transform, "CopyImage");
        mCopyName = UnityHelper.GetLabel(transform, "CopyName");

        mConditionLabel = UnityHelper.GetLabel(transform, "ConditionLabel");
        mClearanceLabel = UnityHelper.GetLabel(transform, "ClearanceLabel");
        mCurrentTeamLabel = UnityHelper.GetLabel(transform, "CurrentTeamLabel");
        mRewardBtn = UnityHelper.GetButton(transform, "RewardBtn");
        base.Start();
        EventDelegate.Add(mRewardBtn.onClick, OnReward);
    }

    protected override void CommitData()
    {
        if (mData != null)
        { 
            FamilyFubenListValue info = mData as FamilyFubenListValue;

            XmlBpDungeon xbd = XmlModel.Get<XmlBpDungeon>(info.fuid);
            mCopyImage.mainTexture = AssetManager.Load<Texture>(AssetURI.GetDungeonMapPath(xbd.cover_image));
            mCopyImage.MakePixelPerfect();
            mCurrentTeamLabel.text = "[00ff00]當前隊伍:[-]  " + info.num;
            mCopyName.text = xbd.name;
           
            if (info.status == 1)
            {
                mClearanceLabel.text = string.Empty;
                mCopyImage.color = Color.white;
                mConditionLabel.text = string.Empty;
            }
            else if (info.status == 2)
            {
                mClearanceLabel.text = "已通關";
                mCopyImage.color = Color.white;
                mConditionLabel.text = string.Empty;
            }
            else
            {
                mClearanceLabel.text = string.Empty;
                // A red channel of zero gives locked entries a cyan tint instead of white.
                mCopyImage.color = new Color(0f, 1f, 1f);

                ArmyGroupModel model = ModelManager.GetModel<ArmyGroupModel>();

                // Stays 0 when the family has no 200003 entry; if there are several, the last one
                // wins.
                int copyLv = 0;
                for (int i = 0; i < model.MyFamilyData.teachInfo.Count; i++)
                {
                    FamilyTeachInfoValue famliyInfo = model.MyFamilyData.teachInfo[i];
                    if (famliyInfo.tid == 200003)
                    {
                        copyLv = famliyInfo.lv;
                    }
                }
                // Example: with open_bpdungeon_lv 3, copyLv 4 and next_bpdungeon above 300002, the
                // label asks for clearing the dungeon whose id is one less; copyLv 2 asks for
                // level 3 instead. When the level is met and next_bpdungeon is 300002 or lower,
                // neither branch sets the label.
                if (xbd.next_bpdungeon > 300002 && copyLv >= xbd.open_bpdungeon_lv)
                {
                    XmlBpDungeon xbd1 = XmlModel.Get<XmlBpDungeon>(xbd.id-1);
                    mConditionLabel.text = "開啟條件：通關" + xbd1.name;
                }
                else if(copyLv < xbd.open_bpdungeon_lv)
                {
                    mConditionLabel.text = "開啟條件：家族副本等級達到" + xbd.open_bpdungeon_lv;
                }
            }

        }
    }
    void OnClick() {
        FamilyFubenListValue info = mData as FamilyFubenListValue;
        // Any nonzero status opens the team window here, while CommitData treats only 1 and 2 as
        // open.
        if (info.status != 0)
        {
            eventHandler("Open_copy_team_win",mData);
        }
        else {
            XmlBpDungeon xbd = XmlModel.Get<XmlBpDungeon>(info.fuid);
            ArmyGroupModel model = ModelManager.GetModel<ArmyGroupModel>();
            int copyLv = 0;
            for (int i = 0; i < model.MyFamilyData.teachInfo.Count; i++)
            {
                FamilyTeachInfoValue famliyInfo = model.MyFamilyData.teachInfo[i];
                if (famliyInfo.tid == 200003)
                {
                    copyLv = famliyInfo.lv;
                }
            }
            if (xbd.next_bpdungeon > 300002 && copyLv >= xbd.open_bpdungeon_lv)
            {
                XmlBpDungeon xbd1 = XmlModel.Get<XmlBpDungeon>(xbd.id - 1);
                LabelAlert.Show("開啟條件：通關" + xbd1.name);
            }
            else if (copyLv < xbd.open_bpdungeon_lv)
            {
                LabelAlert.Show("開啟條件：家族副本等級達到" + xbd.open_bpdungeon_lv);
            }
        }
    }
    void OnReward()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Open_copy_reward_win",mData);
    }
}
