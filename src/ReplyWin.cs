/*
 * A popup for answering a friend's mail. The controller activates it and sets Data to the mail.
 * The Send button builds a new-mail request addressed to that mail's sender and hands it back
 * through eventHandler as Send_new_mail. Send, Cancel and Close all end by hiding the window and
 * clearing the input.
 */
using UnityEngine;

public class ReplyWin : MonoBehaviour
{
    private UIInput mInput;
    private UIButton mSendBtn;
    private UIButton mCancelBtn;
    private UIButton mCloseBtn;

    public TypeEventHandler eventHandler;

    private bool mInvalidData;

    private object mData;

    void Start()
    {
        mInput = UnityHelper.Get<UIInput>(transform, "Input");
        mSendBtn = UnityHelper.Get<UIButton>(transform, "SendBtn");
        mCancelBtn = UnityHelper.Get<UIButton>(transform, "CancelBtn");
        mCloseBtn = UnityHelper.Get<UIButton>(transform, "CloseBtn");

        EventDelegate.Add(mSendBtn.onClick, new EventDelegate.Callback(OnSend));
        EventDelegate.Add(mCancelBtn.onClick, new EventDelegate.Callback(OnCancel));
        EventDelegate.Add(mCloseBtn.onClick, new EventDelegate.Callback(OnClose));
    }

    void Update()
    {
        // Data's setter only raises mInvalidData, so the commit happens on the next frame while
        // the object is active.
        if (mInvalidData)
        {
            mInvalidData = false;
            CommitData();
        }
    }

    private void CommitData()
    {
        if (mData != null)
        {
            
        }
    }

    public object Data
    {
        set
        {
            mData = value;
            mInvalidData = true;
        }
    }

    private void OnClose()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    private void OnSend()
    {
        AudioManager.PlayButtonSound();
        // An empty reply only shows an alert and leaves the window open.
        if (mInput.value == null || mInput.value == string.Empty)
        {
            Alert.Show("請填寫回復內容！！", string.Empty, 1u, null, null);
            return;
        }

        MailInfoValue mail = mData as MailInfoValue;
        ASObject request = new ASObject();
        request["name"] = mail.src_name;
        request["title"] = "好友留言";
        request["content"] = mInput.value;

        eventHandler.Invoke("Send_new_mail", request);
        Close();
    }

    private void OnCancel()
    {
        AudioManager.PlayButtonSound();
        Close();
    }

    private void Close()
    {
        gameObject.SetActive(false);
        mInput.value = string.Empty;
    }
}
