/*
 * Shows a text-input dialog in one of two modes, chosen by the Type setter: sending a friend
 * invitation, or replying to a friend with a message. Setting Type raises a dirty flag. Update
 * consumes it on a later frame and calls CommitData, which relabels the title, the input prompt
 * and both buttons. OnOK reads the input and the object passed through Data, packs them into an
 * ASObject and raises an event on eventHandler. Every button path except a rejected empty reply
 * then hides the dialog and clears the input.
 */
using System;
using UnityEngine;

public class FriendsCanvas : MonoBehaviour
{
    /// <summary>
    /// Receives "Friends_send" or "Send_new_mail" from OnOK, so it must be assigned before OK is
    /// pressed in either known mode.
    /// </summary>
    public TypeEventHandler eventHandler;
    /// <summary>
    /// Set by the Type setter and cleared by Update, so relabelling happens once per Type change
    /// and on a frame after Start has looked up the widgets.
    /// </summary>
    protected bool mInvalidData;
    /// <summary>
    /// Meaning depends on the mode: a boxed int user id for "Show_friends", a MyFriendValue for
    /// "Show_friends_reply".
    /// </summary>
    private object mData;
    private UIButton mCancelBtn;
    private UIButton mCloseBtn;
    private UIInput mInput;
    private UILabel mInputLabel;
    private UIButton mOKBtn;
    private UILabel mTitle;
    private string mType;

    private void Start()
    {
        this.mInput = UnityHelper.Get<UIInput>(base.transform, "Input");
        this.mInputLabel = UnityHelper.GetLabel(this.mInput, "Label");
        this.mOKBtn = UnityHelper.Get<UIButton>(base.transform, "OKBtn");
        this.mCancelBtn = UnityHelper.Get<UIButton>(base.transform, "CancelBtn");
        this.mCloseBtn = UnityHelper.Get<UIButton>(base.transform, "CloseBtn");
        this.mTitle = UnityHelper.GetLabel(base.transform, "Title");
        EventDelegate.Add(this.mOKBtn.onClick, new EventDelegate.Callback(this.OnOK));
        EventDelegate.Add(this.mCancelBtn.onClick, new EventDelegate.Callback(this.OnCancel));
        EventDelegate.Add(this.mCloseBtn.onClick, new EventDelegate.Callback(this.OnClose));
    }

    private void Update()
    {
        if (this.mInvalidData)
        {
            this.mInvalidData = false;
            this.CommitData();
        }
    }

    private void CommitData()
    {
        if (this.mType != null)
        {
            // Each button caption is the first UILabel found under that button.
            UILabel componentInChildren = this.mOKBtn.GetComponentInChildren<UILabel>();
            UILabel label2 = this.mCancelBtn.GetComponentInChildren<UILabel>();
            string type = this.mType;
            if (type != null)
            {
                // Any type other than the two known ones returns without changing the labels.
                if (!(type == "Show_friends"))
                {
                    if (type == "Show_friends_reply")
                    {
                        this.mTitle.text = "好友留言";
                        this.mInputLabel.text = "請在這裡輸入留言內容!";
                        componentInChildren.text = "傳送";
                        label2.text = "關閉";
                    }
                    return;
                }
                this.mTitle.text = "好友邀請";
                this.mInputLabel.text = "我對你一見如故，請加我好友吧！";
                componentInChildren.text = "確定";
                label2.text = "取消";
            }
        }
    }

    private void Close()
    {
        // Deactivating keeps the instance, so it can be reopened with a new Type. Clearing the
        // input means the next opening starts empty.
        base.gameObject.SetActive(false);
        this.mInput.value = string.Empty;
    }

    private void OnCancel()
    {
        AudioManager.PlayButtonSound();
        this.Close();
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        this.Close();
    }

    private void OnOK()
    {
        AudioManager.PlayButtonSound();
        switch (this.mType)
        {
            case "Show_friends":
            {
                // An empty invitation falls back to the same default text the prompt shows, so an
                // invite is always sent with some content.
                if ((this.mInput.value == null) || (this.mInput.value == string.Empty))
                {
                    this.mInput.value = "我對你一見如故，請加我好友吧！";
                }
                ASObject obj3 = new ASObject();
                // Unboxing cast: Data must hold an int in this mode or the cast throws.
                obj3["suser_id"] = (int) this.mData;
                obj3["content"] = this.mInput.value;
                this.eventHandler.Invoke("Friends_send", obj3);
                break;
            }
            case "Show_friends_reply":
            {
                // A reply needs text. An empty input shows an alert and returns before Close, so
                // the dialog stays open for typing.
                if ((this.mInput.value == null) || (this.mInput.value == string.Empty))
                {
                    LabelAlert.Show("請填寫回復內容！！", null);
                    return;
                }
                MyFriendValue mData = this.mData as MyFriendValue;
                ASObject data = new ASObject();
                data["name"] = mData.nickname;
                data["title"] = "好友留言";
                data["content"] = this.mInput.value;
                this.eventHandler.Invoke("Send_new_mail", data);
                break;
            }
        }
        // Also reached when mType matches neither case, so an unrecognised type just closes the
        // dialog.
        this.Close();
    }

    public object Data
    {
        set
        {
            this.mData = value;
        }
    }

    public string Type
    {
        set
        {
            this.mType = value;
            // Labels are updated later in Update rather than here, so the setter can be called
            // before Start has resolved the widgets.
            this.mInvalidData = true;
        }
    }
}
