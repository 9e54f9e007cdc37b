/*
 * Renders one box activity entry. Start looks up its sprites and labels, and CommitData fills them
 * from a BoxActivityItemValue, deriving icon and shop ids from ctid. A positive ctime starts a
 * one-second timer that counts down on the data object and switches to the free text at zero. The
 * timer is removed before each refill and on destroy. A click forwards the current data through
 * eventHandler as ITEM_CLICK.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BoxActivityItemRenderer: UIItemRenderer{
	
	public static string ITEM_CLICK = "clickBoxActivityItem";
	
	UISprite mItem;
	
	UISprite mBox;
	
	UILabel mLblBox;
	
	UISprite mKey;
	
	UILabel mLblKey;
	
	UILabel mLblTime;
	
	UILabel mLblNeedNum;
	
	/// <summary>
	/// Panel showing the gold still needed; it is hidden at start and shown by CommitData only for
	/// ctid other than 3.
	/// </summary>
	Transform mHave;
	
	protected override void Start()
	{
		mItem = UnityHelper.GetSprite(this.transform, "Item");
		
		mBox = UnityHelper.GetSprite(mItem, "Bg/Box");
		
		mLblBox = UnityHelper.GetLabel(mBox, "Label");
		
		mLblBox.text = string.Empty;
		
		mLblBox.MakePixelPerfect();
		
		mKey = UnityHelper.GetSprite(mItem, "Bg/Key");
		
		mLblKey = UnityHelper.GetLabel(mKey, "Label");
		
		mLblKey.text = string.Empty;
		
		mLblKey.MakePixelPerfect();
		
		mLblTime = UnityHelper.GetLabel(mItem, "Bg/LabelTime");
		
		mLblTime.text = string.Empty;
		
		mLblTime.MakePixelPerfect();
		
		UIEventListener.Get(this.gameObject).onClick = OnClickItem;
		
		mHave = UnityHelper.Get<Transform>(mItem, "have");
		
		mHave.gameObject .SetActive(false);
		
		mLblNeedNum = UnityHelper.GetLabel(mHave, "Sprite/Label");
		
		mLblNeedNum.text = string.Empty;
		
		mLblNeedNum.MakePixelPerfect();
		
		base.Start();
	}

    private void OnDestroy()
    {
        // Unregisters the countdown so TimeHandler is not called after this renderer is destroyed.
        UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
    }
	
	private void OnClickItem(GameObject go)
	{
		if (eventHandler != null) {
			eventHandler(ITEM_CLICK, mData);
		}
	}
	
	protected override void CommitData()
	{
		if (mData != null) {
			var data = (BoxActivityItemValue)mData;
			
			// ctid selects the item entries: ctid 1 gives box 70003 and key 71003, and ctid 3
			// gives 70001 and 71001.
			var itemIdBox = XmlModel.Get<XmlItemDirect>(70003- data.ctid + 1);
			
			mItem.spriteName = itemIdBox.head_icon;
			
			mItem.width = 150;
			
			mItem.height = 150;
			
			mBox.spriteName = itemIdBox.head_icon;
			
			mBox.width = 30;
			
			mBox.height = 30;
			
			var itemIdKey = XmlModel.Get<XmlItemDirect>(71003-data.ctid + 1);
			
			mKey.spriteName = itemIdKey.head_icon;
			
			mKey.width = 30;
			
			mKey.height = 30;


			var s1 = "";
			
			var s2 = "";
			
			// The [ff0000] prefix colours a zero count red.
			if(data.boxnum == 0){
				s1 = "[ff0000]";
			}else{
				s1 = "";
			}
			
			if(data.keynum == 0){
				s2 = "[ff0000]";
			}else{
				s2 = "";
			}
			
			mLblBox.text = s1 + data.boxnum.ToString();
			
			mLblBox.MakePixelPerfect();
			
			mLblKey.text = s2 + data.keynum.ToString();
			
			mLblKey.MakePixelPerfect();
			
			// The handler is removed first, so a refill starts with no countdown running and adds
			// one only when ctime is positive.
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			
			if(data.ctime > 0){
				mLblTime.text = "[42ff00]"+ SetLeftTime(data.ctime) + "後免費";
				
				UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1f, -1);
			}
			if(data.ctime == 0){
				mLblTime.text = "[42ff00]此次免費";
				

			}
			// -1 is the value the controller sets after a free open is used.
			if(data.ctime == -1){
				mLblTime.text = "[42ff00]免費次數用完";
				
				
			}
			
			mLblTime.MakePixelPerfect();
			
			if(data.ctime != 0){
				if(data.ctid != 3){
				mHave.gameObject.SetActive(true);
				var itemShop1 = XmlModel.Get<XmlItemShop>(OnCreateShopId(70003- data.ctid + 1));
				var itemShop2 = XmlModel.Get<XmlItemShop>(OnCreateShopId(71003- data.ctid + 1));
				// Each box or key whose count is zero or less adds floor(gold_cost * dis). For
				// example, boxnum 0, keynum 2, box cost 100 and dis 0.8 gives floor(80) + 0 = 80.
				double num = Math.Floor((double)(Math.Max((1 - data.boxnum),0) *itemShop1.gold_cost * data.dis)) + Math.Floor((double)(Math.Max((1 - data.keynum), 0) *itemShop2.gold_cost * data.dis));
				mLblNeedNum.text = num.ToString();
				}
			}else{
				if(data.ctid != 3){
				mHave.gameObject.SetActive(true);
				
				mLblNeedNum.text ="0";
				}
			}
			
			mLblNeedNum.MakePixelPerfect();
		}
	}
	
	/// <summary>
	/// Scans every shop entry and parses the second comma-separated field of goods_show as an item
	/// id. It returns the id of the last match, or 0 if none matches, and throws if a goods_show
	/// value has no second field or the field is not an integer.
	/// </summary>
	private int OnCreateShopId(int cid)
	{   
		var itemShops = XmlModel.GetAll<XmlItemShop>();
		int id = 0;
		for(int i=0;i<itemShops.Count;i++){
		 var args = itemShops[i].goods_show.Split(',');
			if(cid == int.Parse(args[1])){
					id = itemShops[i].id;
			}
		}
		return id;
	}
	
	private void TimeHandler()
	{
		var _data = (BoxActivityItemValue)mData;
		
		// Decrements ctime on the data object itself, so a later CommitData with the same object
		// resumes from the reduced value.
		_data.ctime--;
		
		mLblTime.text = "[42ff00]"+ SetLeftTime(_data.ctime) + "後免費";
		
		mLblTime.MakePixelPerfect();
		
		if(_data.ctime <= 0){
			mLblTime.text = "[42ff00]此次免費";
			
			mLblTime.MakePixelPerfect();
			
			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			
		}
	}
	
	string SetLeftTime(int time) 
	{
		// Formats seconds as zero-padded h:m:s; for example 3725 gives 01:02:05. Hours are not
		// capped, so 100 hours prints as 100.
		int hour = time / 60 / 60;
		
		int minute = time / 60 % 60;
		
		int second = time % 60;
		
		string str = string.Empty;
		
		if (hour < 10) {
			str += "0";
		}
		
		str += hour + ":";
		
		if (minute < 10) {
			str += "0";
		}
		
		str += minute + ":";
		
		if (second < 10) {
			str += "0";
		}
		
		str += second;
		
		return str;
	}
}
