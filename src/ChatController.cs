/*
 * Drives the chat window, which has tabs for the world (0), family (2) and private (3) channels, a
 * message list, and send and close buttons. Start finds the widgets, hooks their events and
 * subscribes to ChatModel, then turns on the tab that matches the model's DefaultChannel. A tab
 * handler sets the selected channel and rebuilds the rendered list from that channel's stored
 * history. New messages arrive through "RecvSucceed" and are appended when they belong to the
 * selected channel. Clicking a linked player name opens a ChatUserController panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatController : MonoBehaviour
{
    UIToggle mTabWorld;
    UIToggle mTabPrivate;
    UIToggle mTabFamily;
    UIScrollView mScrollView;
    UILayoutBox mLayout;
    UIInput mInput;
    UIButton mButtonSend;
    UIButton mButtonClose;
    GameObject mChatTip;
    GameObject mChatTarget;
    UIInput mInputTarget;
    ChatUserController mUserController = null;
    List<UIChatMessageRender> mRenders;
    ChatModel mChatModel;
    GameObject mRenderPrefab;
    /// <summary>
    /// Stays -1 until a tab is selected, so until then no received message matches it.
    /// </summary>
    int mSelectChannel = -1;

    void Start()
    {
        InitializeView();
        InitializeEvent();

        // The render list and prefab are created before the tabs are set, because the tab handlers
        // rebuild renders with them.
        mRenders = new List<UIChatMessageRender>();
        mRenderPrefab = AssetManager.LoadAtModule("ChatMessageRenderer", "Chat");

        // Only the tab whose channel equals DefaultChannel is turned on, and any other value
        // leaves all three off.
        mTabWorld.value = (mChatModel.DefaultChannel == 0);
        mTabPrivate.value = (mChatModel.DefaultChannel == 3);
        mTabFamily.value = (mChatModel.DefaultChannel == 2);
    }

    void OnDestroy()
    {
        // Resetting IsTreasureMap and DefaultChannel makes the next opening start in world chat
        // outside treasure-map mode. Saving here persists blacklist edits made while the window
        // was open.
        if (mChatModel != null)
        {
            mChatModel.IsTreasureMap = false;
            mChatModel.DefaultChannel = 0;
            mChatModel.RemoveObserver("RecvSucceed", OnRecvSucceed);
            mChatModel.RemoveObserver("ShowPrivate", OnShowPrivate);
            mChatModel.SaveBlackUser();
        }
    }

    void InitializeView()
    {
        GameObject form = UnityHelper.GetObject(transform, "Form");
        mTabWorld = UnityHelper.Get<UIToggle>(form, "TabMenu/TabWorld");
        mTabPrivate = UnityHelper.Get<UIToggle>(form, "TabMenu/TabPrivate");
        mTabFamily = UnityHelper.Get<UIToggle>(form, "TabMenu/TabFamily");
        mScrollView = UnityHelper.Get<UIScrollView>(form, "ChatArea/ScrollView");
        mLayout = UnityHelper.Get<UILayoutBox>(mScrollView, "Layout");
        mInput = UnityHelper.Get<UIInput>(form, "ChatInput");
        mButtonSend = UnityHelper.Get<UIButton>(form, "ButtonSend");
        mButtonClose = UnityHelper.Get<UIButton>(form, "ButtonClose");
        mChatTip = UnityHelper.GetObject(form, "ChatTip");
        mChatTarget = UnityHelper.GetObject(form, "ChatTarget");
        mInputTarget = UnityHelper.Get<UIInput>(mChatTarget, "InputTarget");
    }

    void InitializeEvent()
    {
        EventDelegate.Add(mTabWorld.onChange, OnChangeWorld);
        EventDelegate.Add(mTabPrivate.onChange, OnChangePrivate);
        EventDelegate.Add(mTabFamily.onChange, OnChangeFamily);
        EventDelegate.Add(mButtonSend.onClick, OnSend);
        EventDelegate.Add(mButtonClose.onClick, OnClose);
        mChatModel = ModelManager.GetModel<ChatModel>();
        mChatModel.AddObserver("RecvSucceed", OnRecvSucceed);
        mChatModel.AddObserver("ShowPrivate", OnShowPrivate);
    }

    void OnChangeWorld()
    {
        // onChange also runs for the tab being turned off, so only the newly selected tab acts.
        if (mTabWorld.value == true)
        {
            mChatTip.SetActive(true);
            mChatTarget.SetActive(false);
            mSelectChannel = 0;
            RebuildMessage(mChatModel.GetMessages(mSelectChannel));
        }
    }

    void OnChangePrivate()
    {
        if (mTabPrivate.value == true)
        {
            mChatTip.SetActive(false);
            mChatTarget.SetActive(true);
            mInputTarget.value = mChatModel.TargetName;
            mSelectChannel = 3;
            RebuildMessage(mChatModel.GetMessages(mSelectChannel));
        }
    }

    void OnChangeFamily()
    {
        if (mTabFamily.value == true)
        {
            mChatTip.SetActive(true);
            mChatTarget.SetActive(false);
            mSelectChannel = 2;
            RebuildMessage(mChatModel.GetMessages(mSelectChannel));
        }
    }

    void OnSend()
    {
        AudioManager.PlayButtonSound();
        if (mSelectChannel == 3)
        {
            if (mInputTarget.value == string.Empty)
            {
                LabelAlert.Show("請輸入私聊物件!");
                return;
            }
            // The target is stored before DoSend because DoSend sends it as the private chat's
            // target.
            mChatModel.TargetName = mInputTarget.value;
        }
        if (mInput.value == string.Empty)
        {
            LabelAlert.Show("請說點什麼");
            return;

        }
        mChatModel.DoSend(mInput.value, mSelectChannel);
        mInput.value = string.Empty;
        mInput.isSelected = false;
    }

    void OnClose()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Hide(gameObject, true);
    }

    /// <summary>
    /// data is the link string from a message render. The user panel is created on the first click
    /// and reused after that.
    /// </summary>
    void RenderHandler(string type, System.Object data)
    {
        if (type == "ClickName")
        {
            if (mUserController == null)
            {
                var prefab = AssetManager.LoadAtModule("ChatUserPanel", "Chat");
                var go = GameObject.Instantiate(prefab) as GameObject;
                go.transform.parent = this.transform;
                go.transform.localScale = Vector3.one;
                mUserController = go.GetComponent<ChatUserController>();
            }
            mUserController.gameObject.SetActive(true);
            mUserController.Data = data.ToString();
        }
    }

    void OnRecvSucceed(object data)
    {
        var message = data as ChatMessageValue;
        // The model has already stored messages for other channels, and they appear when their tab
        // is rebuilt.
        if (message.channelId == mSelectChannel)
        {
            UIChatMessageRender render;
            // Once MessageHistory (30) renders are in use, the oldest render is reused. Detaching
            // and reattaching it makes it the layout's last child, which matches its move from the
            // front to the end of mRenders.
            if (mRenders.Count >= ChatModel.MessageHistory)
            {
                render = mRenders[0];
                render.transform.parent = null;
                render.transform.parent = mLayout.transform;
                render.transform.localScale = Vector3.one;
                mRenders.RemoveAt(0);
            }
            else
            {
                render = CreateRender();
            }
            mRenders.Add(render);
            render.Data = message;
            render.Validate();
            mLayout.Layout();
            UpdateScroll(false);
        }
    }

    void OnShowPrivate(object data)
    {
        if (mTabPrivate.value == false)
            mTabPrivate.value = true;
        else
            mInputTarget.value = mChatModel.TargetName;
    }

    void UpdateScroll(bool rebuild)
    {
        // Content taller than 370 is scrolled to the bottom: the BottomLeft pivot offset is (0,
        // 0), which gives a vertical drag amount of 1. Shorter content is reset to the fixed start
        // position only after a full rebuild, not for each new message.
        if (mLayout.bounds.size.y > 370)
        {
            Vector2 po = NGUIMath.GetPivotOffset(UIWidget.Pivot.BottomLeft);
            mScrollView.InvalidateBounds();
            mScrollView.SetDragAmount(po.x, 1 - po.y, false);
        }
        else
        {
            if (rebuild == true)
            {
                var panel = mScrollView.GetComponent<UIPanel>();
                panel.clipOffset = new Vector2(0, 0);
                panel.transform.localPosition = new Vector3(280, -200, 0);
            }
        }
    }

    UIChatMessageRender CreateRender()
    {
        var go = GameObject.Instantiate(mRenderPrefab) as GameObject;
        go.transform.parent = mLayout.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        var render = go.GetComponent<UIChatMessageRender>();
        // Wiring the handler lets a click on a player's name reach RenderHandler.
        render.eventHandler = RenderHandler;
        return render;
    }

    void RebuildMessage(List<ChatMessageValue> messages)
    {
        // A channel that has no list in the model leaves the current renders unchanged.
        if (messages == null)
            return;
        // Existing renders are rebound in order, and new ones are created only as needed. Surplus
        // renders are destroyed from the end backwards so the RemoveAt indices stay valid. With 5
        // renders and 3 messages, renders 0 to 2 get new data, then 4 and 3 are destroyed.
        for (int i = 0; i < messages.Count; i++)
        {
            if (i >= mRenders.Count)
            {
                mRenders.Add(CreateRender());
            }
            mRenders[i].Data = messages[i];
            mRenders[i].Validate();
        }
        for (int i = mRenders.Count - 1; i >= messages.Count; i--)
        {
            Destroy(mRenders[i].gameObject);
            mRenders.RemoveAt(i);
        }
        mLayout.Layout();
        UpdateScroll(true);
    }
}
