using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scrolling banner for broadcast-channel chat messages, made once under the UI root by Show.
/// Messages queue up and cross the banner one after another; the banner hides while the queue is
/// empty.
/// </summary>
public class BroadcastController : MonoBehaviour
{
	private static BroadcastController mInstance = null;

	/// <summary>
	/// Scroll speed in units per second.
	/// </summary>
	private const float SPEED = 100f;

	private GameObject mBanner;
	private UILabel mMessage;
	private Queue<string> mMessages;
	private bool mIsShowing = false;
	private ChatModel mChatModel;

	void Awake()
	{
		mBanner = UnityHelper.GetObject(transform, "Banner");
		mMessage = UnityHelper.GetLabel(mBanner, "Message");
		mMessages = new Queue<string>();
		mBanner.SetActive(false);

		mChatModel = ModelManager.GetModel<ChatModel>();
		mChatModel.AddObserver("RecvSucceed", OnRecvSucceed);
	}

	void OnDestroy()
	{
		if (mChatModel != null)
		{
			mChatModel.RemoveObserver("RecvSucceed", OnRecvSucceed);
			mChatModel = null;
		}
		mInstance = null;
	}

	private void OnRecvSucceed(object data)
	{
		ChatMessageValue value = data as ChatMessageValue;
		if (value != null && value.channelId == ChatChannelType.BROADCAST)
		{
			mMessages.Enqueue(value.msg);
			if (!mIsShowing)
			{
				ShowNext();
			}
		}
	}

	/// <summary>
	/// The message starts at the right edge and moves left until it has left the banner.
	/// </summary>
	private void ShowNext()
	{
		if (mMessages.Count == 0)
		{
			mIsShowing = false;
			mBanner.SetActive(false);
			return;
		}
		mIsShowing = true;
		mBanner.SetActive(true);
		mMessage.text = mMessages.Dequeue();
		float from = Config.RealWidth / 2;
		float to = -Config.RealWidth / 2 - mMessage.width;
		mMessage.transform.localPosition = new Vector3(from, 0, 0);
		TweenPosition tween = TweenPosition.Begin(mMessage.gameObject, (from - to) / SPEED, new Vector3(to, 0, 0));
		tween.AddOnFinished(ShowNext);
	}

	public static void Show()
	{
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtControls("BroadcastController");
			GameObject go = Instantiate(prefab);
			go.transform.parent = UIRoot.list[0].transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			mInstance = go.GetComponent<BroadcastController>();
		}
	}
}
