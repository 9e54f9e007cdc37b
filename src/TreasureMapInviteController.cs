/*
 * Popup for inviting friends into the team. Start subscribes to the model and then requests the
 * friend list, and the response fills the scroll list. Each successful invite marks the matching
 * row as invited, which disables its button.
 */
using System.Collections.Generic;
using UnityEngine;


public class TreasureMapInviteController : UIScriptBehaviour
{
	private UIListLayout mLayout;
	private UILabel mLabel;
	private TreasureMapModel mModel;
	
	protected override void Start()
	{
		mLabel = UnityHelper.GetLabel(transform, "Center/Label");
		mLayout = UnityHelper.Get<UIListLayout>(transform, "Center/ScrollView/Layout");
		// Row clicks arrive at OnInviteFriend through the layout's handler.
		mLayout.EventHandler = OnInviteFriend;

		mModel = ModelManager.GetModel<TreasureMapModel>();
		mModel.AddObserver(TreasureMapEventType.GET_FRIEND_SUCCEED, OnGetFriendSucceed);
		mModel.AddObserver(TreasureMapEventType.INVITE_SUCCEED, OnInviteSucceed);
		// The request goes out after subscribing, so the response cannot arrive unheard.
		mModel.DoGetFriend();
		
		UIButton close = UnityHelper.GetButton(transform, "Center/Close");
		EventDelegate.Add(close.onClick, new EventDelegate.Callback(OnClickClose));
		
		base.Start();
	}
	
	protected void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver(TreasureMapEventType.GET_FRIEND_SUCCEED, OnGetFriendSucceed);
			mModel.RemoveObserver(TreasureMapEventType.INVITE_SUCCEED, OnInviteSucceed);
			mModel = null;
		}
	}
	
	private void OnGetFriendSucceed(object data)
	{
		List<MyFriendValue> friends = data as List<MyFriendValue>;
		
		// The row prefab is loaded only the first time a list arrives.
		if (mLayout.ItemRenderer == null)
		{
			mLayout.ItemRenderer = AssetManager.LoadAtModule("TreasureMapFriendRender", "TreasureMap");
		}
		
		mLayout.DataProvider = new ListCollection(friends);
		// The label is shown only when the friend list is empty.
		mLabel.gameObject.SetActive(friends.Count == 0);
	}
	
	private void OnInviteSucceed(object data)
	{
		// The event data is the boxed id of the invited user, as InviteCallback sends it.
		int userid = (int)data;
		ListCollection collection = mLayout.DataProvider;
		for (int i = 0; i < collection.Count; i++)
		{
			MyFriendValue friend = collection[i] as MyFriendValue;
			if (friend.user_id == userid)
			{
				// Setting status to -1 and updating the item disables that row's Invite button.
				friend.status = -1;
				collection.UpdateItem(friend);
				break;
			}
		}
	}
	
	private void OnInviteFriend(string type, object data)
	{
		MyFriendValue friend = data as MyFriendValue;
		mModel.DoInvite(friend.user_id);
	}
	
	private void OnClickClose()
	{
		Destroy(gameObject);
	}
}
