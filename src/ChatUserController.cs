/*
 * Shows another player's card from the chat window, with buttons to send a friend request,
 * blacklist the player, start a private chat, send a treasure-map invite, or close. Data takes the
 * link string "name|playerId|level|power|heroId|headId" built by UIChatMessageRender and calls
 * InvalidNow, and CommitData fills the labels and head sprites from it. In treasure-map mode the
 * chat button is hidden and the invite button is shown instead.
 */
using UnityEngine;

public class ChatUserController : UIAutoCommitBehaviour
{
    UILabel mNickName;
    UILabel mLevel;
    UILabel mPower;
    UISprite mHeadColor;
    UISprite mHeadFrame;
    UISprite mHeadIcon;
    UIButton mInvite;
    private ChatModel mChatModel;
    TreasureMapModel mTreasureMapModel;
    string mData;
    
    protected override void Start()
    {
        mNickName = UnityHelper.Get<UILabel>(transform, "Form/Name");
        mLevel = UnityHelper.Get<UILabel>(transform, "Form/Level");
        mPower = UnityHelper.Get<UILabel>(transform, "Form/Power");

        mHeadColor = UnityHelper.Get<UISprite>(transform, "Form/Head/Color");
        mHeadFrame = UnityHelper.Get<UISprite>(transform, "Form/Head/Border");
        mHeadIcon = UnityHelper.Get<UISprite>(transform, "Form/Head/Icon");
        mInvite = UnityHelper.GetButton(transform, "Invite");


        var buttonFriend = UnityHelper.GetButton(transform, "Friend");
        var buttonBlack = UnityHelper.GetButton(transform, "Black");
        var buttonChat = UnityHelper.GetButton(transform, "Chat");
        var buttonClose = UnityHelper.GetButton(transform, "Close");

        EventDelegate.Add(buttonFriend.onClick, OnBeFriend);
        EventDelegate.Add(buttonBlack.onClick, OnBlack);
        EventDelegate.Add(buttonChat.onClick, OnChat);
        EventDelegate.Add(buttonClose.onClick, OnClose);
        EventDelegate.Add(mInvite.onClick, OnInvite);
        mChatModel = ModelManager.GetModel<ChatModel>(); 
        mTreasureMapModel = ModelManager.GetModel<TreasureMapModel>();
        buttonChat.gameObject.SetActive(!mChatModel.IsTreasureMap);
        mInvite.gameObject.SetActive(mChatModel.IsTreasureMap);
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            string[] tmp = mData.Split('|');
            // At least five fields are needed. The hero at index 4 picks the name color and head
            // sprites by quality, so quality 3 gives "frame_color_3" and "hero_frame_3". Invite is
            // disabled when the player at index 1 has already been invited.
            if (tmp.Length > 4)
            {
                mLevel.text = "Lv. " + tmp[2];
                mPower.text = "戰鬥力 " + tmp[3];
                XmlHero xmlHero = XmlModel.Get<XmlHero>(tmp[4]);
                mNickName.text = tmp[0];
                mNickName.color = ColorConfig.GetColor(xmlHero.quality);
                mHeadColor.spriteName = "frame_color_" + xmlHero.quality;
                mHeadFrame.spriteName = "hero_frame_" + xmlHero.quality;
                mHeadIcon.spriteName = xmlHero.head_icon;
                mInvite.isEnabled = !mTreasureMapModel.IsInvitedUser(int.Parse(tmp[1]));
            }
        }
    }

    void OnBeFriend()
    {
        AudioManager.PlayButtonSound();
        string[] tmp = mData.Split('|');
        ASObject param = new ASObject();
        // Index 1 of the link string is the player id.
        param["suser_id"] = tmp[1];
        param["content"] = "我對你一見如故，請加我好友吧！";
        FriendModel friendModel = ModelManager.GetModel<FriendModel>();
        friendModel.DoSendFriendMail(param);
        OnClose();
    }

    void OnBlack()
    {
        string[] args = mData.Split('|');
        var blackUser = mChatModel.GetBlackUser(args[1]);
        // A player who is already listed only gets a message. Otherwise the player is added only
        // after the confirm button, with index 1 as the id and index 0 as the name.
        if (blackUser != null)
        {
            LabelAlert.Show("該玩家已在黑名單列表中");
        }
        else
        {
            Alert.Show("是否將該玩家列入聊天黑名單？", string.Empty, (uint)(CloseAlertType.CANCEL | CloseAlertType.COMFIRM), null, (uint detail)=>{
                if (detail == (uint)CloseAlertType.COMFIRM)
                {
                    mChatModel.AddBlackUser(args[1], args[0]);
                }
            });
        }
    }

    void OnChat()
    {
        AudioManager.PlayButtonSound();
        // After CommitData the name label holds the link's first field, so that field becomes the
        // private-chat target.
        mChatModel.SetPrivateChat(mNickName.text);
        OnClose();
    }

    void OnClose()
    {
        AudioManager.PlayButtonSound();
        this.gameObject.SetActive(false);
    }


    void OnInvite()
    {
        // The button is disabled at once so that repeated clicks do not send more invites.
        mInvite.isEnabled = false;
        var args = mData.Split('|');
        mTreasureMapModel.DoInvite(int.Parse(args[1]));
    }

    public string Data
    {
        set
        {
            mData = value;
            InvalidNow();
        }
    }
}
