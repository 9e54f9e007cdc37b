/*
 * Sends box activity requests over the shared socket and turns the replies into observer events.
 * The constructor registers three callbacks, one each for the key list, item use and box purchase,
 * matching the three request methods. Use and purchase replies are skipped unless the request
 * carried a "type" key, which the controller adds to the requests it builds. A failure of either
 * is reported as BUY_BOX_RESULT_FALSE.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public interface IBoxActivityModel:IModel{
	void DoGetBoxKeyListRequest();
	
	void DoUseDirect(ASObject args);
	
	void DoBuy(ASObject args);
}

public class BoxActivityModel:Model,IModel,IBoxActivityModel{
	
	SocketManager mSocket;
	
	public BoxActivityModel(){
		mSocket = SocketManager.GetInstance();
		
		mSocket.RegisterCallback((int)SocketCallbackType.ARENA, (byte)ArenaOP.BOXKEYLIST, GetBoxKeyListCallback,true);
		
		mSocket.RegisterCallback((int)SocketCallbackType.ITEM, (byte)ItemOP.DIRECTCOMMON, UseDirectCallback,true);

		mSocket.RegisterCallback((int)SocketCallbackType.ARENA, (byte)ArenaOP.BUYBOX, BuyItemCallback,true);
	}
	
	private void GetBoxKeyListCallback(ASObject response, ASObject request)
	{
		ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		
		// Only a successful reply notifies; on failure nothing is raised and the canvas keeps its
		// previous data.
		if (ActionResult.Check(ar, false)) {
					
			BoxActivityVO vo = ObjectHelper.Get<BoxActivityVO>(response);
			
			NotifyAnObserver(BoxActivityEventType.GET_BOXKEYLIST_RESULT, vo);
		}
	}
	
	public void DoGetBoxKeyListRequest()
	{
		mSocket.PushMessage((int)SocketCallbackType.ARENA, (byte)ArenaOP.BOXKEYLIST,null);
	}
	
	private void UseDirectCallback(ASObject response, ASObject request)
	{
		// Replies to requests without a type key are skipped entirely, with no success or failure
		// event.
		if (!request.ContainsKey("type")) {
			return;
		}
		var result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
			
		if (ActionResult.Check(result, false, true)) {
			
			List<ResourceValue> items = ObjectHelper.Get<List<ResourceValue>>(response["list"]);
			NotifyAnObserver(BoxActivityEventType.USE_BOX_RESULT, items);
		
		}else{
			NotifyAnObserver(BoxActivityEventType.BUY_BOX_RESULT_FALSE, null);
		}
	}
	
	public void DoUseDirect(ASObject args)
	{
		mSocket.PushMessage((int)SocketCallbackType.ITEM, (byte)ItemOP.DIRECTCOMMON, args);
	}
	
	private void BuyItemCallback(ASObject response, ASObject request)
	{
		if (!request.ContainsKey("type")) {
			return;
		}
		// Unlike the other callbacks, this reads the ActionResult from the whole response rather
		// than response["actionResult"]. A failure with status 0 also shows its msg.
		var result = ObjectHelper.Get<ActionResult>(response);
			
		if(ActionResult.Check(response,false)){
			NotifyAnObserver(BoxActivityEventType.BUY_BOX_RESULT, null);
		}else{
			NotifyAnObserver(BoxActivityEventType.BUY_BOX_RESULT_FALSE, null);
			if (result.status == 0) {
				LabelAlert.Show(result.msg, null);
			}
		}
	}
	
	public void DoBuy(ASObject args)
	{
		mSocket.PushMessage((int)SocketCallbackType.ARENA, (byte)ArenaOP.BUYBOX, args);
	}
}
