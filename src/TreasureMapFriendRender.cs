/*
 * Row in the invite list for one friend, showing level, nickname and btscore. The Invite button is
 * disabled when status is -1, and pressing it forwards the friend to the list's handler.
 */
using UnityEngine;


public class TreasureMapFriendRender : UIItemRenderer
{
	private UILabel mLevel;
	private UILabel mNickname;
	private UILabel mAbility;
	private UIButton mInvite;
	
	protected override void Start()
	{
		mLevel = UnityHelper.GetLabel(transform, "Level");
		mNickname = UnityHelper.GetLabel(transform, "Nickname");
		mAbility = UnityHelper.GetLabel(transform, "Ability");
		mInvite = UnityHelper.GetButton(transform, "Invite");
		EventDelegate.Add(mInvite.onClick, new EventDelegate.Callback(OnClickInvite));
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		MyFriendValue friend = mData as MyFriendValue;
		if (friend != null)
		{
			mLevel.text = friend.level.ToString();
			mNickname.text = friend.nickname;
			mAbility.text = friend.btscore.ToString();
			// Status -1 is the mark that the model and the invite popup put on friends who have
			// already been invited.
			mInvite.isEnabled = friend.status != -1;
		}
	}
	
	private void OnClickInvite()
	{
		// The button does nothing unless the owning list has set a handler.
		if (eventHandler != null)
		{
			eventHandler(TreasureMapEventType.CLICK_INVITE_FRIEND, mData);
		}
	}
}
