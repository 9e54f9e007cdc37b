/*
 * Runs the box-and-key activity screen. Start asks the model for the key list, subscribes to its
 * four result events, and attaches three UI scripts with trigger callbacks: the main canvas, the
 * buy canvas and the reward popup. A box click on the main canvas either opens the buy canvas or,
 * for ctid 3, sends a use request directly. Purchase results are routed back to the buy canvas by
 * calling a method chosen from mBoxBuy. Use results show the rewards and refresh the list.
 * mBoxBuy, mUseNum and mBoxVal carry state from a click to its later result, so each result
 * handler relies on an earlier trigger having set them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BoxActivityController:Controller{
	
	IBoxActivityModel mModel;
	
	UIScriptBehaviour mCanvas;
	
	UIScriptBehaviour mBoxActivityCanvas;
	
	UIScriptBehaviour mBoxActivityRewardPopup;
	
	/// <summary>
	/// Last purchase kind sent: 1 for one box, 10 for ten boxes, 0 for a key. OnBuyBoxResult picks
	/// its follow-up from this value and sets it to -1 after the key case.
	/// </summary>
	int mBoxBuy;
	
	/// <summary>
	/// Number of boxes the pending open uses, 1 or 10. BUY_KEY and OnUseBoxResult reuse the value
	/// left by the last BUY_BOX or BUY_BOX_TEN.
	/// </summary>
	int mUseNum;
	
	/// <summary>
	/// Entry from the last CLICK_BOX. OnUseBoxResult reads its ctid and changes its counts in
	/// place, so it is null until a box has been clicked.
	/// </summary>
	BoxActivityItemValue mBoxVal;
	
	protected override void Start()
	{
		// The result is cast with as, so a model of another type leaves mModel null and the next
		// line throws.
		mModel = ModelManager.GetModel("BoxActivityModel") as IBoxActivityModel;
		
		mModel.DoGetBoxKeyListRequest();
		
		mModel.AddObserver(BoxActivityEventType.GET_BOXKEYLIST_RESULT, OnGetBoxKeyListResult);
		
		mModel.AddObserver(BoxActivityEventType.BUY_BOX_RESULT, OnBuyBoxResult);
		
		mModel.AddObserver(BoxActivityEventType.USE_BOX_RESULT, OnUseBoxResult);
		
		mModel.AddObserver(BoxActivityEventType.BUY_BOX_RESULT_FALSE,OnBuyBoxResultFalse);
		
		mCanvas = ScriptManager.AddScript(this.gameObject, "BoxActivityCanvas");
		
		mCanvas.gameObject.SetActive(true);
		
		mCanvas.onTrigger = OnCanvasTrigger;
		
		var go = UnityHelper.GetObject(this.transform, "BoxActivityBuyCanvas");
		
		mBoxActivityCanvas = ScriptManager.AddScript(go, "BoxActivityBuyCanvas");

        // Places the buy canvas half the screen height below centre and keeps it hidden until a
        // non-ctid-3 box is clicked.
        mBoxActivityCanvas.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f);
		
		mBoxActivityCanvas.gameObject.SetActive(false);
		
		mBoxActivityCanvas.onTrigger = OnBuyCanvasTrigger;
		
		var go1 = UnityHelper.GetObject(this.transform, "RewardPopup");
		
		mBoxActivityRewardPopup = ScriptManager.AddScript(go1, "BoxActivityRewardPopup");

        // Sits 20 units above the buy canvas offset; unlike the buy canvas it is not hidden here.
        mBoxActivityRewardPopup.transform.localPosition = new Vector3(0, -Config.RealHeight / 2f + 20);

		mBoxActivityRewardPopup.onTrigger = OnRewardPopupTrigger;
		
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		
		// Removes exactly the four handlers Start added. Nulling mModel makes a repeated call skip
		// the block.
		if (mModel != null) {
			mModel.RemoveObserver(BoxActivityEventType.GET_BOXKEYLIST_RESULT, OnGetBoxKeyListResult);
			
			mModel.RemoveObserver(BoxActivityEventType.BUY_BOX_RESULT, OnBuyBoxResult);
			
			mModel.RemoveObserver(BoxActivityEventType.USE_BOX_RESULT, OnUseBoxResult);
			
			mModel.RemoveObserver(BoxActivityEventType.BUY_BOX_RESULT_FALSE,OnBuyBoxResultFalse);
			
			mModel = null;
		}
		
		base.OnDestroy();
	}
	
	/// <summary>
	/// The model raises this for a failed purchase and for a failed use, so either failure closes
	/// the buy canvas.
	/// </summary>
	void OnBuyBoxResultFalse(object data)
	{
		mBoxActivityCanvas.gameObject.SetActive(false);
	}
	
	void OnCanvasTrigger(string type, object data)
	{
		if (type == BoxActivityEventType.CLICK_BOX) {
			// Kept for OnUseBoxResult, which branches on its ctid.
			mBoxVal = (BoxActivityItemValue)data;
			if(mBoxVal.ctid != 3){
			mBoxActivityCanvas.gameObject.SetActive(true);
			
			// This is the same object as mBoxVal, so setting buyType to 1 also changes the
			// remembered entry.
			var _data = (BoxActivityItemValue)data; 
			
			_data.buyType = 1;
			
			mBoxActivityCanvas.Data = _data;
			}else{
				// A ctid 3 box with ctime 0 is opened free: the request carries is_free equal to
				// ctid and no item.
				if(mBoxVal.ctime == 0 ){
					ASObject args = new ASObject();
					args["type"] = 1;
					args["is_free"] = mBoxVal.ctid;
					mModel.DoUseDirect(args);
				}else{
					GlobalModel gm = ModelManager.GetModel<GlobalModel>();
					int etid = 0;
					// Box and key item ids come from ctid; for ctid 3 they are 70001 and 71001.
					// The loop keeps the etid of the last held item whose item_id matches each.
					int itemId1 = 70003 - mBoxVal.ctid + 1;
					int etid2 = 0;
					int itemId3 = 71003 - mBoxVal.ctid + 1;
					for(int i=0;i<gm.Direct.Count;i++){
					      if(itemId1 == gm.Direct[i].item_id){
							etid = gm.Direct[i].etid;
						}
					      if(itemId3 == gm.Direct[i].item_id){
							etid2 = gm.Direct[i].etid;
						}
					}
					// An alert and early return happen only when the box item is missing. A
					// missing key alone does not stop the request, and etid2 is not sent.
					if(etid == 0 && etid2 == 0){
						LabelAlert.Show("需要1個" + XmlModel.Get<XmlItemDirect>(itemId1).name +"與" + XmlModel.Get<XmlItemDirect>(itemId3).name , null);
						return;
					}else if(etid == 0){
						LabelAlert.Show("需要1個" + XmlModel.Get<XmlItemDirect>(itemId1).name, null);
						return;
					}
					ASObject args = new ASObject();
					args["type"] = 1;
					args["etid"] = etid;
					args["num"] = 1;
					mModel.DoUseDirect(args);
				}
			}
		}
	}
	/// <summary>
	/// BUY_BOX, BUY_BOX_TEN and BUY_KEY each treat args["num"] as a cost. A positive cost sends
	/// DoBuy and defers the follow-up to OnBuyBoxResult. Zero or less skips the purchase and calls
	/// the same buy-canvas method at once.
	/// </summary>
	private void OnBuyCanvasTrigger(string type, object data )
	{
		
		if (type == BoxActivityEventType.BUY_BOX) {
			mUseNum = 1;
			
			var args = (ASObject)data;
			
			int money = (int)args["num"];
			
			args["type"] = 1;
			
			if(money > 0){
				mBoxBuy = 1;
				mModel.DoBuy(args);
			}else{
				mBoxActivityCanvas.Call("OnClickOneKey");
			}
		}
		
		if (type == BoxActivityEventType.BUY_BOX_TEN) {
			mUseNum = 10;
			var args = (ASObject)data;
			
			int money = (int)args["num"];

			args["type"] = 1;
			
			if(money > 0){
				mBoxBuy = 10;
				mModel.DoBuy(args);
			}else{
				mBoxActivityCanvas.Call("OnClickTenKey");
			}
		}
		if (type == BoxActivityEventType.BUY_KEY) {
			
			var args = (ASObject)data;
			
			int money = (int)args["num"];

			args["type"] = 1;
			
			if(money > 0){
				mBoxBuy = 0;
				mModel.DoBuy(args);
			}else{
				// Passes the count from the previous one- or ten-box trigger, because BUY_KEY does
				// not set mUseNum.
				mBoxActivityCanvas.Call("OnUseBox",mUseNum);
			}
		}
		
		if (type == BoxActivityEventType.USE_BOX) {
			
			var args = (ASObject)data;
			
			mModel.DoUseDirect(args);
		}
	}
	
	
	private void OnGetBoxKeyListResult(object data)
	{
		mCanvas.Data = data;
	}
	
	private void OnBuyBoxResult(object data)
	{
		// Finishes the step that was deferred when a purchase was sent, using the kind recorded in
		// mBoxBuy.
		if (mBoxBuy == 1) {
			mBoxActivityCanvas.Call("OnClickOneKey");
		}
		
		if (mBoxBuy == 10) {
			mBoxActivityCanvas.Call("OnClickTenKey");
		}
		
		if (mBoxBuy == 0) {
			// After -1 no branch matches, so further BUY_BOX_RESULT events do nothing until a new
			// purchase sets mBoxBuy.
			mBoxBuy = -1;
			mBoxActivityCanvas.Call("OnUseBox",mUseNum);
		}
	}
	
	private void OnUseBoxResult(object data)
	{
		// For ctid other than 3, the local counts drop by mUseNum and are clamped at zero; for
		// example boxnum 3 with mUseNum 10 gives 0. A used free open (ctime 0) becomes -1 and the
		// list is refetched.
		if(mBoxVal.ctid != 3){
		mBoxActivityRewardPopup.gameObject.SetActive(true);
		
		mBoxActivityRewardPopup.Data = data;
		
		mBoxVal.boxnum = Math.Max(mBoxVal.boxnum - mUseNum ,0);
		
		mBoxVal.keynum = Math.Max((mBoxVal.keynum - mUseNum), 0);
		
		if(mBoxVal.ctime == 0){
			mBoxVal.ctime = -1;
			
			mModel.DoGetBoxKeyListRequest();
		}
		mBoxActivityCanvas.Call("OnCreateBtnPnl",mBoxVal);
		}else{
			
			// ctid 3 rewards go to the shared RewardPopup instead, and its close callback
			// refetches the list.
			List<ResourceValue> items = (List<ResourceValue>)data;
			RewardPopup.Show(items, CloseHand);
		}
	}
	private void CloseHand(object sender){
		mModel.DoGetBoxKeyListRequest();
	}
	
	private void OnRewardPopupTrigger(string type, object data)
	{
		// Closing hides the popup, closes the buy canvas and refetches the list so the counts come
		// from the server.
		if (type == BoxActivityEventType.CLOSE_POPUP) {
			mBoxActivityRewardPopup.gameObject.SetActive(false);
			
			mBoxActivityCanvas.Call("OnClickClose");
			
			mModel.DoGetBoxKeyListRequest();
		}
	}
}
