/*
 * Holds the chat state shared by the chat views: capped message histories per channel, the
 * private-chat target, window flags, and a blacklist persisted in PlayerPrefs. Incoming messages
 * pass through RecvCallback, which remaps channel 5 to world as a notice, drops blacklisted
 * senders, stores the message and notifies "RecvSucceed". DoSend builds the outgoing request from
 * the current user and channel. Blacklist edits stay in memory and set a dirty flag until
 * SaveBlackUser writes them out.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ChatModel : Model
{
    /// <summary>
    /// Both the per-channel histories and the chat window's render count are capped at this value.
    /// </summary>
    public const int MessageHistory = 30;
    public const int MaxBlackuserCount = 30;

    List<ChatMessageValue> mWorldMessages;
    List<ChatMessageValue> mBroadcastMessages;
    List<ChatMessageValue> mPrivateMessages;
    List<ChatMessageValue> mFamilyMessages;
    List<ChatMessageValue> mNoticeMessages;
    List<ChatBlackUserValue> mBlacklist;
    int mDefaulChannel;
    string mTargetName;
    string mSecretKey;
    bool mIsChangeBlack;
    bool mIsTreasureMap;

    SocketManager mSocketManager;
    UserValue mUser;

    public ChatModel()
    {
        mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterCallback((int)ServiceConst.CHAT_SC, (int)ServiceConst.CHAT_SEND, SendCallback, false);
        mSocketManager.RegisterCallback((int)ServiceConst.UI_CHAT, (int)ServiceConst.UI_CHAT_MSG, RecvCallback, false);

        mUser = GlobalModel.GetUser();
        mWorldMessages = new List<ChatMessageValue>();
        mBroadcastMessages = new List<ChatMessageValue>();
        mPrivateMessages = new List<ChatMessageValue>();
        mFamilyMessages = new List<ChatMessageValue>();
        mNoticeMessages = new List<ChatMessageValue>();

        var glob = ModelManager.GetModel<GlobalModel>();
        var login = ModelManager.GetModel<LoginModel>(); 
        // The key combines the server id and the user id, so each account on each server keeps its
        // own blacklist.
        mSecretKey = login.Parameter.server_id + "-" + glob.User.id + "-b";
        mBlacklist = new List<ChatBlackUserValue>();
        string str = PlayerPrefs.GetString(mSecretKey, string.Empty);
        if (str != string.Empty)
        {
            // The blacklist is stored as "id,name" pairs joined by '|', with names URL-escaped so
            // that a '|' or ',' inside a name does not break the split. For example,
            // "101,Ann|202,Bo" gives two entries.
            string[] users = str.Split('|');
            for (int i = 0; i < users.Length; i++)
            {
                string[] tmp = users[i].Split(',');
                ChatBlackUserValue vo = new ChatBlackUserValue();
                vo.userid = tmp[0];
                vo.username = WWW.UnEscapeURL(tmp[1]);
                mBlacklist.Add(vo);
            }
        }
    }

    private void SendCallback(ASObject response, ASObject request)
    {
        var ret = ObjectHelper.Get<ActionResult>(response);
        ActionResult.Check(ret, false, true);
    }

    private void RecvCallback(ASObject response, ASObject request)
    {
        var value = ObjectHelper.Get<ChatMessageValue>(response);

        // Channel 5 messages are shown in world chat and flagged as notices.
        if (value.channelId == 5)
        {
            value.isNotice = true;
            value.channelId = 0;
        }

        // playerId is compared as a string with the stored user ids.
        var blackuser = GetBlackUser(value.playerId.ToString());
        if (blackuser != null)
            return;

        // Messages on channels without a list are not stored, but they are still passed to
        // observers. After an add, a list with 31 entries drops its oldest, so a history never
        // exceeds MessageHistory.
        var list = GetMessages(value.channelId);
        if (list != null)
        {
            list.Add(value);
            if (list.Count > ChatModel.MessageHistory)
            {
                list.RemoveAt(0);
            }
        }
        NotifyAnObserver("RecvSucceed", value);
    }

    public string TargetName
    {
        set { mTargetName = value; }
        get { return mTargetName; }
    }

    public int DefaultChannel
    {
        set { mDefaulChannel = value; }
        get { return mDefaulChannel; }
    }

    public bool IsTreasureMap
    {
        set { mIsTreasureMap = value; }
        get { return mIsTreasureMap; }
    }

    public void DoSend(string msg, int channelID)
    {
        string special = string.Empty;
        // specilId carries the target name for private chat, the family id for family chat, and an
        // empty string otherwise.
        if (channelID == 3)
        {
            special = mTargetName;
        }
        else if (channelID == 2)
        {
            special = mUser.family_id.ToString();
        }
        
        ASObject request = new ASObject();
        request["playerId"] = mUser.id;
        request["playerName"] = mUser.nickname;
        request["channelId"] = channelID;
        request["specilId"] = special;
        request["msg"] = msg;
        mSocketManager.PushMessage((int)ServiceConst.CHAT_SC, (int)ServiceConst.CHAT_SEND, request);
    }

    public void SetPrivateChat(string value)
    {
        mTargetName = value;
        // ChatController answers "ShowPrivate" by switching to the private tab or refreshing its
        // target field.
        NotifyAnObserver("ShowPrivate");
    }

    public ChatBlackUserValue GetBlackUser(string userid)
    {
        for (int i = 0; i < mBlacklist.Count; i++)
        {
            if (mBlacklist[i].userid == userid)
                return mBlacklist[i];
        }
        return null;
    }

    public void AddBlackUser(string userid, string username)
    {
        if (mBlacklist.Count >= ChatModel.MaxBlackuserCount)
        {
            LabelAlert.Show("您的黑名單列表已滿，請先清理。");
            return;
        }
        var tmp = GetBlackUser(userid);
        // Adding an id that is already listed changes nothing and shows no message.
        if (tmp == null)
        {
            mIsChangeBlack = true;
            tmp = new ChatBlackUserValue();
            tmp.userid = userid;
            tmp.username = username;
            mBlacklist.Add(tmp);
            LabelAlert.Show("拉黑成功");
        }
    }

    /// <summary>
    /// Only the first matching entry is removed, and an unknown id leaves the dirty flag unset.
    /// </summary>
    public void RemoveBlackUser(string userid)
    {
        for (int i = 0; i < mBlacklist.Count; i++)
        {
            if (mBlacklist[i].userid == userid)
            {
                mIsChangeBlack = true;
                mBlacklist.RemoveAt(i);
                break;
            }
        }
    }

    public void SaveBlackUser()
    {
        // Nothing is written unless an add or remove changed the list. An empty list writes an
        // empty string, which the constructor reads as no entries.
        if (mIsChangeBlack)
        {
            mIsChangeBlack = false;
            string saveStr = string.Empty;
            for (int i = 0; i < mBlacklist.Count; i++)
            {
                if (saveStr != string.Empty)
                    saveStr += "|";
                saveStr += mBlacklist[i].userid;
                saveStr += ",";
                saveStr += WWW.EscapeURL(mBlacklist[i].username);
            }
            PlayerPrefs.SetString(mSecretKey, saveStr);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Returns the live list, so edits made through it do not set the dirty flag.
    /// </summary>
    public List<ChatBlackUserValue> BlackuserList
    {
        get { return mBlacklist; }
    }

    public List<ChatMessageValue> GetMessages(int channelID)
    {
        switch (channelID)
        {
            case 0:
                return mWorldMessages;
            case 1:
                return mBroadcastMessages;
            case 2:
                return mFamilyMessages;
            case 3:
                return mPrivateMessages;
            case 7:
                return mNoticeMessages;
        }
        return null;
    }
}
