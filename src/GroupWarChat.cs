/*
 * Runs a group-war chat panel. Start looks up the widgets and subscribes to the model's
 * "GetChatListSucceed" event, then asks the model to open the chat. Each list the model sends is
 * mirrored into a pool of message renderers, the layout is rebuilt and the scroll position
 * adjusted. Sending goes through the model, and OnDestroy unsubscribes the same event.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupWarChat : MonoBehaviour
{
	public VoidEventHandler OnClose;

	private UIScrollView mScrollView;
	private UILayoutBox mLayout;
	private UIInput mInput;
	private UILabel mCost;
	private List<UIGroupWarChatMessageRender> mRenders;
	private GroupWarModel mModel;
	private GameObject mRenderPrefab;
	
	private void Start()
	{
		InitializeView();
		mRenders = new List<UIGroupWarChatMessageRender>();
		mRenderPrefab = AssetManager.LoadAtModule("GroupWarChatMessageRenderer", "GroupWar");
	}

	private void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("GetChatListSucceed", OnGetListSucceed);
			mModel = null;
		}
	}

	private void InitializeView()
	{
		GameObject form = UnityHelper.GetObject(transform, "Form");
		mScrollView = UnityHelper.Get<UIScrollView>(form, "ChatArea/ScrollView");
		mLayout = UnityHelper.Get<UILayoutBox>(mScrollView, "Layout");
		mInput = UnityHelper.Get<UIInput>(form, "ChatInput");
		mCost = UnityHelper.GetLabel(form, "Cost/Label");
		UIButton send = UnityHelper.Get<UIButton>(form, "ButtonSend");
		UIButton close = UnityHelper.Get<UIButton>(form, "ButtonClose");
		EventDelegate.Add(send.onClick, OnClickSend);
		EventDelegate.Add(close.onClick, OnClickClose);

		mModel = ModelManager.GetModel<GroupWarModel>();
		mModel.AddObserver("GetChatListSucceed", OnGetListSucceed);
		mModel.DoOpenChat();
	}

	private void OnClickSend()
	{
		AudioManager.PlayButtonSound();
		// Only an exactly empty input is rejected with an alert; text made only of spaces is still
		// sent.
		if (mInput.value == string.Empty)
		{
			LabelAlert.Show("請說點什麼");
			return;
		}
		mModel.DoSendChat(mInput.value);
		// Clearing and deselecting the input after sending keeps the same text from being sent
		// again by a second click.
		mInput.value = string.Empty;
		mInput.isSelected = false;
	}

	private void OnClickClose()
	{
		AudioManager.PlayButtonSound();
		ModuleManager.Hide(gameObject,true);
		if (OnClose != null)
		{
			OnClose();
		}
	}

	private void OnGetListSucceed(object data)
	{
		List<GroupWarChatMessageValue> messages = data as List<GroupWarChatMessageValue>;
		RebuildMessage(messages);
		// The cost label is refreshed on every list event, even when the data is not a message
		// list and no rebuild happens.
		mCost.text = mModel.ChatCost.ToString();
	}

	private void UpdateScroll(bool rebuild)
	{
		// 370 is the layout height above which the messages no longer fit, so the view is pinned
		// to its newest, bottom edge.
		if (mLayout.bounds.size.y > 370)
		{
			//设置为始终底部
			Vector2 pivotOffset = NGUIMath.GetPivotOffset(UIWidget.Pivot.BottomLeft);	
			mScrollView.InvalidateBounds();
			// The BottomLeft pivot offset is (0,0), so this sets drag amount (0,1), the bottom of
			// the scroll range.
			mScrollView.SetDragAmount(pivotOffset.x, 1f - pivotOffset.y, false);
		}
		else if (rebuild)
		{
			//刷新UIPanel位置,让其回到始终顶部
			UIPanel panel = mScrollView.GetComponent<UIPanel>();
			panel.clipOffset = new Vector2(0, 0);
			// Resets clipping and position to fixed values so a short list is not left scrolled
			// from an earlier, longer one.
			panel.transform.localPosition = new Vector3(280, -200, 0);
		}
	}

	private UIGroupWarChatMessageRender CreateRender()
	{
		GameObject obj = Instantiate(mRenderPrefab) as GameObject;
		// Parenting under the layout with identity position and scale lets mLayout.Layout() place
		// each row.
		obj.transform.parent = mLayout.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		return obj.GetComponent<UIGroupWarChatMessageRender>();
	}

	private void RebuildMessage(List<GroupWarChatMessageValue> messages)
	{
		// A null list, for example when the event data is some other type, leaves the current rows
		// untouched.
		if(messages == null)return;

		for (int i = 0; i < messages.Count; i++)
		{
			// Renderers are reused by index and created only when the list is longer than the
			// pool.
			if (i >= mRenders.Count)
				mRenders.Add(CreateRender());
			mRenders[i].Data = messages[i];
			mRenders[i].Validate();
		}

		// Surplus renderers are destroyed from the end backwards so RemoveAt never shifts an index
		// still to visit; with 5 renderers and 3 messages, indices 4 and 3 go.
		for (int i = mRenders.Count - 1; i >= messages.Count; i--)
		{
			Destroy(mRenders[i].gameObject);
			mRenders.RemoveAt(i);
		}

		mLayout.Layout();
		UpdateScroll(true);
	}
}
