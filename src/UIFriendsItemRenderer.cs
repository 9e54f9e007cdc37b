/*
 * List row for a friend candidate. It shows combat score, level and name, with a family war logo
 * placed after the name, and its invite button raises "Friends" with the row's user id. Start
 * instantiates the logo under the level label's parent before base.Start, so CommitData can
 * position it.
 */
using System;
using UnityEngine;

public class UIFriendsItemRenderer : UIItemRenderer
{
    private UILabel mAtkLabel;
    private UIButton mInviteBtn;
    private UILabel mLvLabel;
    private UILabel mName;
    private FamilyWarLogo mFamilyWarLogo;

    protected override void CommitData()
    {
        if (this.mData != null)
        {
            FriendsValue mData = this.mData as FriendsValue;
            this.mAtkLabel.text = mData.btscore.ToString();
            this.mLvLabel.text = mData.level.ToString();
            this.mName.text = mData.nickname;
            // The logo takes the name's depth so it draws on the same layer as the name.
            this.mFamilyWarLogo.Depth = this.mName.depth;
            this.mFamilyWarLogo.Data = mData.huid;
            // The logo sits 20 units past the end of the name and 2 above it: a name at x 10 that
            // is 120 wide puts the logo at x 150.
            this.mFamilyWarLogo.transform.localPosition = new Vector3(this.mName.transform.localPosition.x + this.mName.width + 20f, this.mName.transform.localPosition.y + 2f, 0f);
        }
    }

    private void OnInvite()
    {
        AudioManager.PlayButtonSound();
        FriendsValue mData = this.mData as FriendsValue;
        // Only the user id is sent, not the whole FriendsValue.
        this.eventHandler.Invoke("Friends", mData.user_id);
    }

    protected override void Start()
    {
        this.mAtkLabel = UnityHelper.GetLabel(base.transform, "AtkLabel");
        this.mLvLabel = UnityHelper.GetLabel(base.transform, "InfoCanvs/LvLabel");
        this.mName = UnityHelper.GetLabel(base.transform, "InfoCanvs/Name");
        this.mInviteBtn = UnityHelper.GetButton(base.transform, "InviteBtn");
        GameObject original = AssetManager.LoadAtModule("FamilyWarLogo", "Controls");
        GameObject obj3 = UnityEngine.Object.Instantiate(original) as GameObject;
        obj3.transform.parent = this.mLvLabel.parent.transform;
        obj3.transform.localScale = Vector3.one;
        this.mFamilyWarLogo = obj3.GetComponent<FamilyWarLogo>();
        base.Start();
        EventDelegate.Add(this.mInviteBtn.onClick, new EventDelegate.Callback(this.OnInvite));
    }
}
