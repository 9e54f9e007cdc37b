/*
 * Runs the two-member team room screen. Start finds the widgets and wires the buttons, shows the
 * newest country-chat message and scales the layout. Initialize then subscribes to the shared
 * TreasureMapModel and fills the stars and rewards from config. Start, Back, Quit and Kick only
 * send requests through the model. The screen changes when model events come back: an update
 * redraws both member slots and the buttons, a delete destroys the screen, and a quit or start
 * hides it. OnDestroy clears the model and unsubscribes, so team state does not outlive the
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;


public class TreasureMapController : Controller
{
	private TreasureMapUser mLeftUser;
	private TreasureMapUser mRightUser;
	private UIGoodsItemRenderer[] mRewards;
	private UISprite[] mStars;
	private UIButton mDesc;
	private UIButton mStart;
	private UIButton mBack;
	private UIButton mQuit;
	private UIButton mKick;
	private UIButton mChat;
	private GameObject mInvite;
	private TreasureMapModel mModel;
	
	protected override void Start()
	{
		GameObject top = UnityHelper.GetObject(transform, "Top");
		GameObject center = UnityHelper.GetObject(transform, "Center");
		GameObject bottom = UnityHelper.GetObject(transform, "Bottom");
		GameObject stars = UnityHelper.GetObject(top, "Stars");
		GameObject grid = UnityHelper.GetObject(top, "Reward/Grid");
		
		mLeftUser = UnityHelper.Get<TreasureMapUser>(center, "LeftUser/User");
		mRightUser = UnityHelper.Get<TreasureMapUser>(center, "RightUser/User");
		// Passing true also returns inactive children, so the prefab fixes the number of reward
		// slots; Initialize hides any slots it does not fill.
		mRewards = grid.GetComponentsInChildren<UIGoodsItemRenderer>(true);
		mStars = stars.GetComponentsInChildren<UISprite>(true);
		mDesc = UnityHelper.GetButton(top, "Desc");
		mStart = UnityHelper.GetButton(center, "Start");
		mBack = UnityHelper.GetButton(center, "Back");
		mQuit = UnityHelper.GetButton(center, "Quit");
		mKick = UnityHelper.GetButton(center, "RightUser/Kick");
		mInvite = UnityHelper.GetObject(center, "RightUser/Invite");
		mChat = UnityHelper.GetButton(bottom, "Chat");
		EventDelegate.Add(mDesc.onClick, new EventDelegate.Callback(OnClickDesc));
		EventDelegate.Add(mStart.onClick, new EventDelegate.Callback(OnClickStart));
		EventDelegate.Add(mBack.onClick, new EventDelegate.Callback(OnClickBack));
		EventDelegate.Add(mQuit.onClick, new EventDelegate.Callback(OnClickQuit));
		EventDelegate.Add(mKick.onClick, new EventDelegate.Callback(OnClickKick));
		EventDelegate.Add(mChat.onClick, new EventDelegate.Callback(OnClickChat));
		UIEventListener.Get(mInvite).onClick = OnClickInvite;
		
		for (int i = 0; i < mRewards.Length; i++)
		{
			mRewards[i].eventHandler = OnClickReward;
		}
		
		ChatModel chat = ModelManager.GetModel<ChatModel>();
		List<ChatMessageValue> messages = chat.GetMessages(ChatChannel.COUNTRY);
		// Only the newest message is shown; with an empty channel the render widget keeps its
		// prefab state.
		if (messages.Count > 0)
		{
			UICityMessageRender render = UnityHelper.Get<UICityMessageRender>(bottom, "Chat/MessageRender");
			render.Data = messages[messages.Count - 1];
			render.InvalidNow();
		}
		
		Layout();
		// Initialize must come after the widgets are found, because it ends by calling
		// OnUpdateSucceed, which writes to them.
		Initialize();
		
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		if (mModel != null)
		{
			// Clear wipes the team state and the invited-user list before this screen stops
			// listening.
			mModel.Clear();
			mModel.RemoveObserver(TreasureMapEventType.DELETE_SUCCEED, OnDeleteSucceed);
			mModel.RemoveObserver(TreasureMapEventType.UPDATE_SUCCEED, OnUpdateSucceed);
			mModel.RemoveObserver(TreasureMapEventType.QUIT_SUCCEED, OnQuitSucceed);
			mModel.RemoveObserver(TreasureMapEventType.START_SUCCEED, OnStartSucceed);
			mModel = null;
		}
	}
	
	private void Initialize()
	{
		// mModel stays null until this runs, which is why OnDestroy checks it for null.
		mModel = ModelManager.GetModel<TreasureMapModel>();
		mModel.AddObserver(TreasureMapEventType.DELETE_SUCCEED, OnDeleteSucceed);
		mModel.AddObserver(TreasureMapEventType.UPDATE_SUCCEED, OnUpdateSucceed);
		mModel.AddObserver(TreasureMapEventType.QUIT_SUCCEED, OnQuitSucceed);
		mModel.AddObserver(TreasureMapEventType.START_SUCCEED, OnStartSucceed);
		
		// FubenID must already hold a value from an earlier check response; that XmlWealth row
		// names the map item whose quality sets the star count.
		XmlWealth xmlwealth = XmlModel.Get<XmlWealth>(mModel.FubenID);
		XmlItemDirect xmlitemdirect = XmlModel.Get<XmlItemDirect>(xmlwealth.map);
		
		for (int i = 0; i < mStars.Length; i++)
		{
			// Example: quality 3 with five star sprites shows the first three and hides the last
			// two.
			mStars[i].gameObject.SetActive(i < xmlitemdirect.quality);
		}
		
		// mission_rewards holds pipe-separated "bid,id,num" entries, so "1,2,3|4,5,6" fills two
		// slots and hides the rest. Entries past the slot count are dropped, and an entry with
		// fewer than three numbers throws.
		string[] goods = xmlwealth.mission_rewards.Split(new char[]{'|'});
		for (int i = 0; i < mRewards.Length; i++)
		{
			mRewards[i].gameObject.SetActive(i < goods.Length);
			if (i < goods.Length)
			{
				string[] vals = goods[i].Split(new char[]{','});
				ResourceValue resource = new ResourceValue();
				resource.bid = int.Parse(vals[0]);
				resource.id = int.Parse(vals[1]);
				resource.num = int.Parse(vals[2]);
				mRewards[i].Data = resource.ToValueByBID();
			}
		}
		
		// Passing null draws the current model state once, without waiting for a server update.
		OnUpdateSucceed(null);
	}
	
	private void Layout()
	{
		// When Config.Aspect is above 0.73, the top and center groups shrink to 90% of their size.
		if (Config.Aspect > 0.73f)
		{
			GameObject top = UnityHelper.GetObject(transform, "Top");
			GameObject center = UnityHelper.GetObject(transform, "Center");
			top.transform.localScale = new Vector3(0.9f, 0.9f, 1);
			center.transform.localScale = new Vector3(0.9f, 0.9f, 1);
		}
	}
	
	private void OnDeleteSucceed(object data)
	{
		Destroy(gameObject);
	}
	
	private void OnUpdateSucceed(object data)
	{
		mLeftUser.Data = mModel.LeftUserValue;
		// With a second member present, only the captain sees Kick; with the slot empty, the
		// invite slot appears instead.
		if (mModel.RightUserValue != null)
		{
			mRightUser.Data = mModel.RightUserValue;
			mRightUser.gameObject.SetActive(true);
			mKick.gameObject.SetActive(mModel.IsCaptain);
			mInvite.SetActive(false);
		}
		else
		{
			mRightUser.gameObject.SetActive(false);
			mKick.gameObject.SetActive(false);
			mInvite.SetActive(true);
		}
		
		// The captain gets Start and Back, and Back deletes the team; the other member gets only
		// Quit.
		mStart.gameObject.SetActive(mModel.IsCaptain);
		mBack.gameObject.SetActive(mModel.IsCaptain);
		mQuit.gameObject.SetActive(!mModel.IsCaptain);
		
		// Start stays greyed out until a second member exists; DoStart checks for both members
		// again before sending.
		mStart.isEnabled = mModel.RightUserValue != null;
	}
	
	private void OnQuitSucceed(object data)
	{
		ModuleManager.Hide(gameObject, true);
	}
	
	private void OnStartSucceed(object data)
	{
		ModuleManager.Hide(gameObject, true);
	}
	
	private void OnClickDesc()
	{
		XmlWealth xmlwealth = XmlModel.Get<XmlWealth>(mModel.FubenID);
		
		GameObject prefab = AssetManager.LoadAtModule("TreasureMapDescription", "TreasureMap");
		// This local shadows the component's gameObject property, so this.gameObject is used to
		// name the parent.
		GameObject gameObject = NGUITools.AddChild(this.gameObject, prefab);
		TreasureMapDescription description = gameObject.GetComponent<TreasureMapDescription>();
		description.Data = xmlwealth;
	}
	
	private void OnClickStart()
	{
		mModel.DoStart(mModel.FubenID);
	}
	
	private void OnClickBack()
	{
		mModel.DoDelete();
	}
	
	private void OnClickQuit()
	{
		mModel.DoQuit();
	}
	
	private void OnClickKick()
	{
		// The second member may have left before the next update hid this button.
		if (mModel.RightUserValue != null)
		{
			mModel.DoKick(mModel.RightUserValue.userid);
		}
	}
	
	private void OnClickInvite(GameObject go)
	{
		GameObject prefab = Load("TreasureMapInvite");
		NGUITools.AddChild(gameObject, prefab);
	}
	
	private void OnClickChat()
	{
		ChatModel chat = ModelManager.GetModel<ChatModel>();
		// Before the chat module opens, the chat model is told whether this player is captain.
		chat.IsTreasureMap = mModel.IsCaptain;
		GameObject chatMenu = AssetManager.LoadModule("Chat");
		PopupManager.AddPopup(chatMenu, true, false, ModuleManager.Parent);
	}
	
	private void OnClickReward(string type, object data)
	{
		// Only item-click events open the item detail; other renderer events are ignored.
		if (type == UIGoodsItemRenderer.ITEM_CLICK)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}
}
