/*
 * Shows the pre-login announcement popup: maintenance notices, update notices or a front notice,
 * filled from '*'-separated server replies that PreAnnouncementModel turns into an ASObject. Start
 * registers for the model's two notifications and sends the first request, chosen by mModel.type.
 * OnFront either shows the front notice or hands over to the login-message request. Its Confirm
 * button makes that same request, and the reply lands in OnOpen. OnOpen lays out stop and update
 * content, stores the download URL for OnUpdate and keeps the data for OnOnline.
 */
using System;
using UnityEngine;

public class PreAnnouncementController : Controller
{
    /// <summary>
    /// Stop-notice and update areas sit under the same root and are toggled independently, so both
    /// can be visible at once.
    /// </summary>
    private UIPanel mStopTakingCanvas;
    private UILabel mTitleLabel;
    private UILabel mInfoLabel;
    private Transform mUpdateCanvas;
    private UILabel mUpdateLabel;
    private UILabel mVersionLabel;
    private UILabel mUpdateInfoLabel;
    private UIButton mUpdateBtn;
    private UIButton mOnlineBtn;
    private UIButton mConfirm;
    private UILabel mConfirmLabel;
    private UIButton mCloseBtn;
    /// <summary>
    /// Set by OnOpen from is_update_url and opened by OnUpdate; stays empty until an update reply
    /// arrives.
    /// </summary>
    private string mUpdateURL = "";

    private PreAnnouncementModel mModel;
    /// <summary>
    /// Last reply received, kept so OnOnline can re-check the update fields when its button is
    /// pressed.
    /// </summary>
    private ASObject mData;

    protected override void Start()
    {
        InitializeView();
        mModel = ModelManager.GetModel<PreAnnouncementModel>();
        // Observers are added before any request is sent so the reply's notification has a
        // listener.
        mModel.AddObserver("Open_pre_announcement", OnOpen);
        mModel.AddObserver("Open_frontt", OnFront);

        EventDelegate.Add(mUpdateBtn.onClick, OnUpdate);
        EventDelegate.Add(mOnlineBtn.onClick, OnOnline);
        EventDelegate.Add(mConfirm.onClick, OnConfirm);
        EventDelegate.Add(mCloseBtn.onClick, OnClose);
        // type picks the first request: 1 asks for the login message, whose reply goes to OnOpen;
        // 0 asks for the front notice, whose reply goes to OnFront; any other value sends nothing
        // and the panel stays hidden.
        if (mModel.type == 1)
            mModel.OnPreAnnouncement();
        else if (mModel.type == 0)
            mModel.OnFront();
    }

    protected override void OnDestroy()
    {
        // mModel is still null if the object is destroyed before Start ran.
        if (mModel != null)
        {
            mModel.RemoveObserver("Open_pre_announcement", OnOpen);
            mModel.RemoveObserver("Open_frontt", OnFront);
        }
        base.OnDestroy();
    }

    private void InitializeView()
    {
        // The panel starts hidden; only OnOpen or OnFront activate it once a reply warrants it.
        gameObject.SetActive(false);
        mStopTakingCanvas = UnityHelper.Get<UIPanel>(transform, "StopTakingCanvas");
        mTitleLabel = UnityHelper.GetLabel(transform, "Title/Label");
        // The info label is looked up under the stop canvas, not the root.
        mInfoLabel = UnityHelper.GetLabel(mStopTakingCanvas, "Label");

        mUpdateCanvas = UnityHelper.Get<Transform>(transform, "UpdateCanvas");
        mUpdateLabel = UnityHelper.GetLabel(mUpdateCanvas, "UpdateLabel");
        mVersionLabel = UnityHelper.GetLabel(mUpdateCanvas, "Canvas/VersionLabel");
        mUpdateInfoLabel = UnityHelper.GetLabel(mUpdateCanvas, "Canvas/UpdateInfoLabel");
        mUpdateBtn = UnityHelper.GetButton(mUpdateCanvas, "UpdateBtn");
        mOnlineBtn = UnityHelper.GetButton(mUpdateCanvas, "OnlineBtn");

        mConfirm = UnityHelper.GetButton(transform, "Confirm");
        mConfirmLabel = UnityHelper.GetLabel(mConfirm, "Label");

        mCloseBtn = UnityHelper.GetButton(transform, "CloseBtn");
    }
    private void OnOpen(System.Object data)
    {
        mData = data as ASObject;
        // Neither maintenance nor update is flagged, so the popup is removed without being shown.
        if (int.Parse((string)mData["stop_server"]) == 0 && int.Parse((string)mData["is_update_flag"]) == 0)
        {
            PopupManager.RemovePopup(gameObject);
            return;
        }
        gameObject.SetActive(true);
        // Both content areas are switched off first; the blocks below turn on only the ones the
        // flags select.
        mStopTakingCanvas.gameObject.SetActive(false);
        mUpdateCanvas.gameObject.SetActive(false);

        gameObject.SetActive(true);
        // is_show_close exists only when the reply had enough '*' fields; when absent, the close
        // button keeps its current state. A forced update further down overrides this choice.
        if (mData.ContainsKey("is_show_close"))
        {
            if (int.Parse((string)mData["is_show_close"]) == 1)
            {
                mCloseBtn.gameObject.SetActive(true);
            }
            else
            {
                mCloseBtn.gameObject.SetActive(false);
            }
        }
        mTitleLabel.text = "重新整理";
        // Each optional section is appended only when its field is non-empty, under a green
        // header. The trailing [-] closes the black colour tag opened at the start.
        if (int.Parse((string)mData["stop_server"]) == 1)
        {
            mConfirm.gameObject.SetActive(true);
            mStopTakingCanvas.gameObject.SetActive(true);
            mTitleLabel.text = "停服維護";
            mInfoLabel.text = "[000000]" + mData["abstract"];
            if ((string)mData["area"] != string.Empty)
                mInfoLabel.text = mInfoLabel.text + "\n[009900]【更新範圍】[-]\n" + mData["area"];
            if ((string)mData["time_str"] != string.Empty)
                mInfoLabel.text = mInfoLabel.text + "\n[009900]【更新時間】[-]\n" + mData["time_str"];
            if ((string)mData["content"] != string.Empty)
                mInfoLabel.text = mInfoLabel.text + "\n[009900]【更新內容】[-]\n" + mData["content"];
            if ((string)mData["reward_str"] != string.Empty)
                mInfoLabel.text = mInfoLabel.text + "\n[009900]【停服補償】[-]\n" + mData["reward_str"];
            mInfoLabel.text += "[-]";
        }

        // When both flags are 1 this block runs after the stop block. It replaces the title and
        // hides Confirm, and both canvases end up active.
        if (int.Parse((string)mData["is_update_flag"]) == 1)
        {
            mConfirm.gameObject.SetActive(false);
            mUpdateCanvas.gameObject.SetActive(true);
            mTitleLabel.text = "遊戲版本更新";
            mUpdateLabel.text = "檢測到遊戲有最新版本(" + mData["cur_version_id"] + "),請更新";
            mVersionLabel.text = mData["cur_version_id"] + "版本更新內容";
            mUpdateInfoLabel.text = "[000000]" + mData["abstract"];
            if ((string)mData["area"] != string.Empty)
                mUpdateInfoLabel.text = mUpdateInfoLabel.text + "\n[009900]【更新範圍】[-]\n" + mData["area"];
            if ((string)mData["time_str"] != string.Empty)
                mUpdateInfoLabel.text = mUpdateInfoLabel.text + "\n[009900]【更新時間】[-]\n" + mData["time_str"];
            if ((string)mData["content"] != string.Empty)
                mUpdateInfoLabel.text = mUpdateInfoLabel.text + "\n[009900]【更新內容】[-]\n" + mData["content"];
            if ((string)mData["reward_str"] != string.Empty)
                mUpdateInfoLabel.text = mUpdateInfoLabel.text + "\n[009900]【停服補償】[-]\n" + mData["reward_str"];
            mUpdateInfoLabel.text += "[-]\n";

            mUpdateURL = (string)mData["is_update_url"];
            // An empty URL hides both download buttons.
            if ((string)mData["is_update_url"] != string.Empty)
            {
                mUpdateBtn.gameObject.SetActive(true);
                // The SDK layout needs both keys. is_update_sdk "0" shows the online button and
                // shifts the update button to x 123 so they sit side by side. "1" or missing keys
                // leave only the update button, centred at x 0.
                if (mData.ContainsKey("is_update_sdk")
                    && mData.ContainsKey("real_download_url"))
                {
                    if (int.Parse((string)mData["is_update_sdk"]) == 1)
                    {
                        mOnlineBtn.gameObject.SetActive(false);
                        mUpdateBtn.gameObject.transform.localPosition = new Vector3(0, -214, 0);
                    }
                    else
                    {
                        mOnlineBtn.gameObject.SetActive(true);
                        mUpdateBtn.gameObject.transform.localPosition = new Vector3(123, -214, 0);
                    }
                }
                else
                {
                    mOnlineBtn.gameObject.SetActive(false);
                    mUpdateBtn.gameObject.transform.localPosition = new Vector3(0, -214, 0);
                }
            }
            else
            {
                mUpdateBtn.gameObject.SetActive(false);
                mOnlineBtn.gameObject.SetActive(false);
            }

            // A forced update hides the close button whatever is_show_close said, so this popup
            // cannot be closed from here.
            if (int.Parse((string)mData["is_force_update_flag"]) == 1)
            {
                mCloseBtn.gameObject.SetActive(false);
            }
            else
            {
                mCloseBtn.gameObject.SetActive(true);
            }
        }
    }

    private void OnFront(System.Object data)
    {
        mData = data as ASObject;
        // No maintenance: switch type to 1 and request the login message; its reply arrives at
        // OnOpen, so the front notice is never shown.
        if (int.Parse((string)mData["stop_server"]) == 0)
        {
            mModel.type = 1;
            mModel.OnPreAnnouncement();
            return;
        }
        gameObject.SetActive(true);
        mStopTakingCanvas.gameObject.SetActive(false);
        mUpdateCanvas.gameObject.SetActive(false);

        gameObject.SetActive(true);
        int showClose;
        // FrontRequestCallback fills every key, using an empty string when a field is missing, so
        // TryParse keeps an empty value from throwing and treats it as hidden.
        if (int.TryParse((string)mData["is_show_close"], out showClose) && showClose == 1)
        {
            mCloseBtn.gameObject.SetActive(true);
        }
        else
        {
            mCloseBtn.gameObject.SetActive(false);
        }
        if (int.Parse((string)mData["stop_server"]) == 1)
        {
            mConfirm.gameObject.SetActive(true);
            mStopTakingCanvas.gameObject.SetActive(true);
            mTitleLabel.text = "遊戲公告";
            // Confirm leads to OnConfirm, which requests the login message and so moves on to
            // OnOpen.
            mConfirmLabel.text = "開始遊戲";
            mInfoLabel.text = "[000000]" + mData["abstract"];
            if ((string)mData["area"] != string.Empty)
                mInfoLabel.text = mInfoLabel.text + "\n[009900]【更新範圍】[-]\n" + mData["area"];
            if ((string)mData["time_str"] != string.Empty)
                mInfoLabel.text = mInfoLabel.text + "\n[009900]【更新時間】[-]\n" + mData["time_str"];
            if ((string)mData["content"] != string.Empty)
                mInfoLabel.text = mInfoLabel.text + "\n[009900]【更新內容】[-]\n" + mData["content"];
            if ((string)mData["reward_str"] != string.Empty)
                mInfoLabel.text = mInfoLabel.text + "\n[009900]【停服補償】[-]\n" + mData["reward_str"];
            mInfoLabel.text += "[-]";
        }
    }

    private void OnUpdate()
    {
        // Opens the stored download URL with the platform's default handler.
        Application.OpenURL(mUpdateURL);
    }

    private void OnOnline()
    {
        // Same condition RequestCallback checks before its automatic AppUpdate, so this button
        // hands the data to the platform update again.
        if (int.Parse((string)mData["is_update_flag"]) == 1
            && mData.ContainsKey("is_update_sdk")
            && mData.ContainsKey("real_download_url")
            )
        {
            mModel.AppUpdate(mData);
        }
    }

    private void OnConfirm()
    {
        // Re-requests the login message; its reply reaches OnOpen, which removes the popup if
        // nothing is flagged.
        mModel.OnPreAnnouncement();
    }
    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject);
    }
}
