/*
 * Row in the friend list that shows either a "more" entry or one friend's details. Status 110
 * switches the row to the more view. Any other status shows combat score, level, name, family war
 * logo and online state, and the stamina button is enabled only for status 1. The buttons raise
 * "Send_endurace" with an ASObject holding the friend's user id, "Interflow" with the friend
 * value, and "More_friend" with no data.
 */
using System;
using UnityEngine;

public class UIMyFriendItemRenderer : UIItemRenderer
{
    private UILabel mAtkLabel;
    private UIButton mGiveStaminaBtn;
    private UIButton mInterflowBtn;
    private UILabel mLvLabel;
    private UIButton mMoreBtn;
    private Transform mMoreType;
    private UILabel mName;
    private UILabel mOnlineLabel;
    private Transform mFriendType;
    private FamilyWarLogo mFamilyWarLogo;

    protected override void CommitData()
    {
        if (this.mData != null)
        {
            MyFriendValue mData = this.mData as MyFriendValue;
            // Status 110 shows only the more section, and its button is enabled only in this case.
            if (mData.status == 110)
            {
                this.mFriendType.gameObject.SetActive(false);
                this.mMoreType.gameObject.SetActive(true);
                this.mMoreBtn.enabled = true;
            }
            else
            {
                this.mFriendType.gameObject.SetActive(true);
                this.mMoreType.gameObject.SetActive(false);
                // The more button is switched off again whenever a reused row shows a friend.
                this.mMoreBtn.enabled = false;
                this.mAtkLabel.text = mData.btscore.ToString();
                this.mLvLabel.text = mData.level.ToString();
                this.mName.text = mData.nickname;
                this.mFamilyWarLogo.Depth = this.mName.depth;
                this.mFamilyWarLogo.Data = mData.huid;
                // The logo is placed 20 units past the end of the name and 2 above it, as in the
                // other friend rows.
                this.mFamilyWarLogo.transform.localPosition = new Vector3(this.mName.transform.localPosition.x + this.mName.width + 20f, this.mName.transform.localPosition.y + 2f, 0f);
                // An onls of 1 shows green online text; any other value shows grey offline text.
                if (mData.onls == 1)
                {
                    this.mOnlineLabel.text = "[00CD00]線上[-]";
                }
                else
                {
                    this.mOnlineLabel.text = "[555555]離線[-]";
                }
                // Giving stamina is allowed only while status is 1; every other status greys out
                // the button.
                if (mData.status == 1)
                {
                    this.mGiveStaminaBtn.isEnabled = true;
                }
                else
                {
                    this.mGiveStaminaBtn.isEnabled = false;
                }
            }
        }
    }

    private void OnGiveStamin()
    {
        AudioManager.PlayButtonSound();
        MyFriendValue mData = this.mData as MyFriendValue;
        ASObject data = new ASObject();
        // The friend's user_id travels under "send_uid".
        data["send_uid"] = mData.user_id;
        this.eventHandler.Invoke("Send_endurace", data);
    }

    private void OnInterflow()
    {
        AudioManager.PlayButtonSound();
        MyFriendValue mData = this.mData as MyFriendValue;
        this.eventHandler.Invoke("Interflow", mData);
    }

    private void OnMore()
    {
        AudioManager.PlayButtonSound();
        this.eventHandler.Invoke("More_friend", null);
    }

    protected override void Start()
    {
        this.mFriendType = UnityHelper.Get<Transform>(base.transform, "FriendType");
        this.mMoreType = UnityHelper.Get<Transform>(base.transform, "MoreType");
        this.mAtkLabel = UnityHelper.GetLabel(this.mFriendType, "AtkLabel");
        this.mLvLabel = UnityHelper.GetLabel(this.mFriendType, "InfoCanvs/LvLabel");
        this.mName = UnityHelper.GetLabel(this.mFriendType, "InfoCanvs/Name");
        this.mOnlineLabel = UnityHelper.GetLabel(this.mFriendType, "OnlineLabel");
        this.mGiveStaminaBtn = UnityHelper.GetButton(this.mFriendType, "GiveStaminaBtn");
        this.mInterflowBtn = UnityHelper.GetButton(this.mFriendType, "InterflowBtn");
        this.mMoreBtn = UnityHelper.GetButton(this.mMoreType, "MoreBtn");
        // Starts disabled; only CommitData turns it on, for status 110.
        this.mMoreBtn.enabled = false;
        GameObject original = AssetManager.LoadAtModule("FamilyWarLogo", "Controls");
        GameObject obj3 = UnityEngine.Object.Instantiate(original) as GameObject;
        // The logo is parented beside the level label, in the same container as the name it is
        // positioned against.
        obj3.transform.parent = this.mLvLabel.parent.transform;
        obj3.transform.localScale = Vector3.one;
        this.mFamilyWarLogo = obj3.GetComponent<FamilyWarLogo>();
        // Button handlers are added after base.Start, once all widgets are resolved.
        base.Start();
        EventDelegate.Add(this.mGiveStaminaBtn.onClick, new EventDelegate.Callback(this.OnGiveStamin));
        EventDelegate.Add(this.mInterflowBtn.onClick, new EventDelegate.Callback(this.OnInterflow));
        EventDelegate.Add(this.mMoreBtn.onClick, new EventDelegate.Callback(this.OnMore));
    }
}
