/*
 * Builds a popup with a title list, a description canvas and a close panel, then requests bulletin
 * entries. On reply it marks the first entry selected, shows it in the description, and hands all
 * entries to the title list. Picking a title forwards that entry to the description and calls
 * OnUpdataItem on the title list. ClickClose destroys the popup, and OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class NewBulletinBoardController:Controller{
	
	private BulletinBoardModel mModel;
	
	private UIScriptBehaviour mNewBulletinBoardCanvas;
	
	private UIScriptBehaviour mNewBulletinBoardTittle;
	
	private UIScriptBehaviour mNewBulletinBoardCloseCanvas;
	
	private List<BoardsNewsInfoValue> mList;
	
	protected override void Start()
	{
		mModel = ModelManager.GetModel<BulletinBoardModel>();
		
		mModel.AddObserver(BulletinBoardEventType.GET_BOARDS_LIST_SUCC, 
			OnGetBoardsListSucc);
		
		// The reply handler uses mNewBulletinBoardCanvas and mList, both assigned further down, so
		// it relies on the reply arriving after Start completes.
		mModel.DoGetBoardsList();
		
		var go = UnityHelper.GetObject(this.transform, "Popup/DescCanvas");
		
		mNewBulletinBoardCanvas = ScriptManager.AddScript(go, "NewBulletinBoardDescCanvas");
		
		var go1 = UnityHelper.GetObject(this.transform, "Popup/TittleCanvas");
		
		mNewBulletinBoardTittle = ScriptManager.AddScript(go1, "NewBulletinBoardTittle");
		
		mNewBulletinBoardTittle.onTrigger = OnNewBuletinBoardTittle;
		
		var go2 = UnityHelper.GetObject(this.transform, "Popup/BtnPanel");
		
		mNewBulletinBoardCloseCanvas = ScriptManager.AddScript(go2, "NewBulletinBoardCloseCanvas");
		
		mNewBulletinBoardCloseCanvas.onTrigger = OnNewBuletinBoardClose;
		
		mList = new List<BoardsNewsInfoValue>();
		
		base.Start();
	}
	
	private void OnNewBuletinBoardClose(string type, object data)
	{
		if (type == "ClickClose") {
			
			Destroy(this.gameObject);
		}
	}
	
	private void OnNewBuletinBoardTittle(string type, object data)
	{
		if (type == NewBulletinBoardTittle.ONCLICKITEM) {
			mNewBulletinBoardCanvas.Data = data;
			// Forwards the picked entry to the title list after the description shows it.
			mNewBulletinBoardTittle.Call("OnUpdataItem", data);
		}
	}
	
	protected override void OnDestroy()
	{
		if (mModel != null) {
			mModel.RemoveObserver(BulletinBoardEventType.GET_BOARDS_LIST_SUCC, 
				OnGetBoardsListSucc);
			
			mModel = null;
		}
		
		base.OnDestroy();
	}
	
	private void OnGetBoardsListSucc(object data)
	{	
		var infos = (ListCollection)data;
		
		// The same list instance is refilled on each reply and passed to the title canvas again.
		mList.Clear();
		
		for (int i = 0; i < infos.Count; i++) {
			
			var info = (BoardsNewsInfoValue)infos[i];
			
			// Only the first entry is set to select 1 and shown; the others keep the select value
			// they arrived with.
			if (i == 0) {
				
				info.select = 1;
				
				mNewBulletinBoardCanvas.Data = info;
			}			
			
			mList.Add(info);
		}	
		
		mNewBulletinBoardTittle.Data = mList;	
		
	}	
	
}
