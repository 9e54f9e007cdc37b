/*
 * Requests box presents data over the socket, stores the reply in boxPresentsValue and notifies
 * with null data, so observers read the public field. GetPresentsRewardCollection copies
 * can_get_reward into a fresh ListCollection, which needs a stored reply first.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BoxPresentsModel:Model
{
	private SocketManager mSocketManager;
	
	public PresentsValue boxPresentsValue;
	
	public ListCollection presentsRewardCollection;
	
	public BoxPresentsModel()
	{
		mSocketManager = SocketManager.GetInstance();
		
		mSocketManager.RegisterCallback((int)SocketCallbackType.ACTIVITY,
			(byte)ActivityOP.GETBOXPRESENTS,GetBoxPresentsDataCallback, true);
	}
	
	private void GetBoxPresentsDataCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], true)) {
			boxPresentsValue = ObjectHelper.Get<PresentsValue>(response);
			
			// Data is null; observers read boxPresentsValue instead.
			NotifyAnObserver(BoxPresentsType.GET_BOX_PRESNETS_VALUE_SUCCEED, null);
		}
	}
	
	public ListCollection GetPresentsRewardCollection()
	{
		if (presentsRewardCollection != null) {
			// Clearing empties the previous collection for anything that still holds it, such as a
			// list bound to it earlier.
			presentsRewardCollection.Clear();
			presentsRewardCollection = null;
		}
		
		presentsRewardCollection = new ListCollection();
		
		foreach (ResourceValue r in boxPresentsValue.can_get_reward) {
			presentsRewardCollection.Add(r);
		}
		
		return presentsRewardCollection;
	}
	
	public void DoGetBoxPresents()
	{
		mSocketManager.PushMessage((int)SocketCallbackType.ACTIVITY, (byte)ActivityOP.GETBOXPRESENTS, null);
	}
}
