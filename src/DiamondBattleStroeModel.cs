/*
 * Socket model for the red-diamond shop. The constructor registers callbacks for (39,5), (39,6)
 * and (39,7), and each Do method pushes the matching request. A successful open reply is converted
 * to a HellStoreValue and raised as OPEN_DIAMONDSHOP_RESULT. Successful buy and refresh replies
 * both request the shop again, and a buy also raises BUY_HELL_STORE_ITEM_SUCCEED.
 */
using System;
using UnityEngine;

public class DiamondBattleStroeModel : Model, IModel, IDiamondBattleStoreModel {
	
	private SocketManager mSocket;

	
	public DiamondBattleStroeModel(){
		mSocket = SocketManager.GetInstance();
		mSocket.RegisterCallback(39 , 5, OpenDiamondShopCallback,true);
		mSocket.RegisterCallback(39 , 6, BuyDiamondStoreCallback,true);
		mSocket.RegisterCallback(39 , 7, FlashDiamondStoreCallback,true);
		
	}
	private void FlashDiamondStoreCallback(ASObject response, ASObject request){
		if (ActionResult.Check(response["actionResult"],ActionResult.Type.LABEL)){
			LabelAlert.Show("重新整理成功");
			DoOpenDiamondShopRequest();
		}
	}
	public void DoFlashDiamondStoreRequest(int from = 0) {
		ASObject p = new ASObject();
		p["from"] = from;
		mSocket.PushMessage(39 , 7, p);
	}
	private void BuyDiamondStoreCallback(ASObject response, ASObject request){
		if (ActionResult.Check(response,ActionResult.Type.LABEL)){
			// The reopen request is pushed before the success event is raised, so the listing is
			// refreshed as well as the single item being marked.
			DoOpenDiamondShopRequest();
			LabelAlert.Show("兌換成功");
			NotifyAnObserver(DiamondBattleEventType.BUY_HELL_STORE_ITEM_SUCCEED, null);
		}
	}
	public void DoBuyDiamondStoreRequest(int sid, int id){
		ASObject p = new ASObject();
		p["sid"] = sid;
		p["id"] = id;
		mSocket.PushMessage(39 , 6, p);
	}
	private void OpenDiamondShopCallback(ASObject response, ASObject request){
		if (ActionResult.Check(response["actionResult"],ActionResult.Type.LABEL)){
			HellStoreValue openValue = ObjectHelper.Get<HellStoreValue>(response);
			NotifyAnObserver(DiamondBattleEventType.OPEN_DIAMONDSHOP_RESULT, openValue);
		}
	}
	public void DoOpenDiamondShopRequest() {
		mSocket.PushMessage(39 , 5, null);
	}
}
