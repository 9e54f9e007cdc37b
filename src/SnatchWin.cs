/*
 * Shows one target family before a grab. CommitData fills name, level, battle_num and crew count
 * over the cap taken from the first XmlBpMenbers row's lv at the family level. It also fills the
 * ball count, the icon for the current dragon_type and the defend rate. The hostile label shows
 * only when family_id appears in GrabPearlModel.hostile_list.
 */
using UnityEngine;

public class SnatchWin : UIItemRenderer
{
    //个数信息
    //帮派名称
    private UILabel mGangName;
    //军团等级
    private UILabel mGangLevel;
    //军团战力
    private UILabel mGangFight;
    //军团人数
    private UILabel mGangPeople;
    //龙珠Icon
    private UISprite mGrabPearlIcon;
    //龙珠个数
    private UILabel mNumLabel;

    //家族敌对标签
    private UILabel mHostileLabel;

    //军团加成
    private UILabel mAdditionLabel;

    //抢夺按钮
    private UIButton mSnatchBtn;
    //关闭按钮
    private UIButton mCloseBtn;

    protected override void Start()
    {
        Transform temp = UnityHelper.Get<Transform>(transform, "From");
        mGangName = UnityHelper.GetLabel(temp, "GangName/GangNameLabel");
        mGangLevel = UnityHelper.GetLabel(temp, "GangLevel/GangLevelLabel");
        mGangFight = UnityHelper.GetLabel(temp, "GangFight/GangFightLabel");
        mGangPeople = UnityHelper.GetLabel(temp, "GangPeople/GangPeopleLabel");
        mGrabPearlIcon = UnityHelper.GetSprite(temp, "GrabPearlIcon");
        mNumLabel = UnityHelper.GetLabel(temp, "NumLabel");

        mHostileLabel = UnityHelper.GetLabel(temp, "HostileLabel");
        mHostileLabel.text = "[FFFF00]與該家族關係：[-][FF0000]敵對[-]";

        mSnatchBtn = UnityHelper.GetButton(temp, "SnatchBtn");
        mCloseBtn = UnityHelper.GetButton(temp, "CloseBtn");
        mAdditionLabel = UnityHelper.GetLabel(temp, "AdditionLabel");
        base.Start();

        EventDelegate.Add(mCloseBtn.onClick, OnClose);
        EventDelegate.Add(mSnatchBtn.onClick, OnSnatch);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            FamilyDragonInfValue value = mData as FamilyDragonInfValue;
            XmlBpMenbers bpMember = XmlModel.GetAll<XmlBpMenbers>()[0];
            mGangName.text = value.family_name;
            mGangLevel.text = value.level + "級";
            mGangFight.text = value.battle_num.ToString();
            // The cap is read from lv indexed directly by the family level.
            mGangPeople.text = value.crew_num + "/" + bpMember.lv[value.level];
            mNumLabel.text = "X" + value.dragon_ball_num;
            // The icon follows the kind last requested from the model, not a field of the family.
            mGrabPearlIcon.spriteName = "daoju_" + GrabPearlModel.dragon_type;
            mAdditionLabel.text = "該家族防守加成為:" + value.defend_rate + "%";

            // Hidden first so that a family not in the list never keeps the label from an earlier
            // target.
            mHostileLabel.gameObject.SetActive(false);
            for (int i = 0; i < GrabPearlModel.hostile_list.Count; i++)
            {
                if (value.family_id == GrabPearlModel.hostile_list[i])
                {
                    mHostileLabel.gameObject.SetActive(true);
                    break;
                }
            }
        }
    }

    private void OnClose()
    {
        this.gameObject.SetActive(false);
    }

    private void OnSnatch()
    {
        //将数据发出去搞霸
        eventHandler("Open_team_win", mData);
        // The same family data goes to the owner, which stores it and opens the team window; this
        // window then hides.
        this.gameObject.SetActive(false);
    }
}
