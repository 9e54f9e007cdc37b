/*
 * Row in the list of stamina received from friends. It shows the sender's combat score, level,
 * name and family war logo, plus how many days ago the stamina arrived. The receive button raises
 * "Receive_endurance" with the record's tid. Start resolves the widgets and creates the logo
 * before base.Start.
 */
using System;
using UnityEngine;

public class UIReceiveEndeItemRenderer : UIItemRenderer
{
    private UILabel mAtkLabel;
    private UILabel mDayLabel;
    private UILabel mLvLabel;
    private UIButton mReceiveBtn;
    private UILabel mName;
    private FamilyWarLogo mFamilyWarLogo;

    protected override void CommitData()
    {
        if (this.mData != null)
        {
            FriendEnduraceValue mData = this.mData as FriendEnduraceValue;
            this.mAtkLabel.text = mData.btscore.ToString();
            this.mLvLabel.text = mData.level.ToString();
            this.mName.text = mData.nickname;
            // The logo takes the name's depth and sits 20 units past the end of the name and 2
            // above it.
            this.mFamilyWarLogo.Depth = this.mName.depth;
            this.mFamilyWarLogo.Data = mData.huid;
            this.mFamilyWarLogo.transform.localPosition = new Vector3(this.mName.transform.localPosition.x + this.mName.width + 20f, this.mName.transform.localPosition.y + 2f, 0f);
            // status is a day count from 0 (today) up to 7 days ago. Any other value leaves
            // whatever text the label already held, from the prefab or an earlier commit.
            switch (mData.status)
            {
                case 0:
                    this.mDayLabel.text = "[00FF33]今天[-]";
                    break;

                case 1:
                    this.mDayLabel.text = "[00FF33]一天前[-]";
                    break;

                case 2:
                    this.mDayLabel.text = "[00FF33]二天前[-]";
                    break;

                case 3:
                    this.mDayLabel.text = "[00FF33]三天前[-]";
                    break;

                case 4:
                    this.mDayLabel.text = "[00FF33]四天前[-]";
                    break;

                case 5:
                    this.mDayLabel.text = "[00FF33]五天前[-]";
                    break;

                case 6:
                    this.mDayLabel.text = "[00FF33]六天前[-]";
                    break;

                case 7:
                    this.mDayLabel.text = "[00FF33]七天前[-]";
                    break;
            }
        }
    }

    private void OnReceive()
    {
        AudioManager.PlayButtonSound();
        FriendEnduraceValue mData = this.mData as FriendEnduraceValue;
        // Only the tid is sent, so the handler identifies the record by it.
        this.eventHandler.Invoke("Receive_endurance", mData.tid);
    }

    protected override void Start()
    {
        this.mAtkLabel = UnityHelper.GetLabel(base.transform, "AtkLabel");
        this.mLvLabel = UnityHelper.GetLabel(base.transform, "InfoCanvs/LvLabel");
        this.mName = UnityHelper.GetLabel(base.transform, "InfoCanvs/Name");
        this.mDayLabel = UnityHelper.GetLabel(base.transform, "DayLabel");
        this.mReceiveBtn = UnityHelper.GetButton(base.transform, "ReceiveBtn");
        GameObject original = AssetManager.LoadAtModule("FamilyWarLogo", "Controls");
        GameObject obj3 = UnityEngine.Object.Instantiate(original) as GameObject;
        // The logo is parented beside the level label, so CommitData can position it against the
        // name in the same container.
        obj3.transform.parent = this.mLvLabel.parent.transform;
        obj3.transform.localScale = Vector3.one;
        this.mFamilyWarLogo = obj3.GetComponent<FamilyWarLogo>();
        base.Start();
        EventDelegate.Add(this.mReceiveBtn.onClick, new EventDelegate.Callback(this.OnReceive));
    }
}
