/*
 * Buy-and-open dialog for one box tier: it prices buying the boxes and keys needed for one or ten
 * openings, sends purchase, use and free-open requests to its owner through onTrigger, and can
 * show either the full "Win" window or a compact button panel. Every request derives a box item id
 * (70003-ctid+1) and a key item id (71003-ctid+1) from the tier's ctid, so ctid 1 maps to 70003
 * and 71003. CommitData recomputes prices from mData and may fire a free open or a single purchase
 * on its own.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class BoxActivityBuyCanvas : UIScriptBehaviour
{
	private UIButton mBtnOne; 
	private UILabel mLblOne; 
	private UIButton mBtnTen;
	private UILabel mLblTen; 
	private UIButton mBtnOneMore; 
	private UILabel mLblOneMore; 
	private UIButton mBtnTenMore;
	private UILabel mLblTenMore; 
	
	private UILabel mLblBoxNum;
	private UILabel mLblKeyNum; 
	private UILabel mLblBuyBox;
	private UILabel mLblBuyKey; 
	
	private Transform mBtnPnl;
	private Transform mWin; 
	private UIButton mBtnClose;
	
	private UISprite mBox;
	private UISprite mKey;
	
	private UISprite mBoxBuyIconOne;
	private UILabel mLblBoxBuyOne;
	private UISprite mKeyBuyIconOne;
	private UILabel mLblKeyBuyOne;
	
	private UISprite mBoxBuyIconTen;
	private UILabel mLblBoxBuyTen;
	private UISprite mKeyBuyIconTen;
	private UILabel mLblKeyBuyTen; 
	
	protected override void Start ()
	{
		mBtnPnl = UnityHelper.Get<Transform>(transform, "BtnCanvas");
		mBtnPnl.gameObject.SetActive(false);
		
		mWin = UnityHelper.Get<Transform>(transform, "Win");
		// Win is kept active while its children are looked up and is deactivated at the end of
		// Start, so the canvas opens with both panels hidden.
		mWin.gameObject.SetActive(true);
		
		mBtnOne = UnityHelper.GetButton(transform, "Win/OneBtn");
		EventDelegate.Add(mBtnOne.onClick, OnClickOne);
		
		mBtnTen = UnityHelper.GetButton(transform, "Win/TenBtn");
		EventDelegate.Add(mBtnTen.onClick, OnClickTen);
		
		// The button-panel buttons reuse the window buttons' handlers, so both layouts send
		// identical requests.
		mBtnOneMore = UnityHelper.GetButton(transform, "BtnCanvas/BtnOne");
		EventDelegate.Add(mBtnOneMore.onClick, OnClickOne);
		
		mBtnTenMore = UnityHelper.GetButton(transform, "BtnCanvas/BtnTen");
		EventDelegate.Add(mBtnTenMore.onClick, OnClickTen);
		
		mLblOne = UnityHelper.GetLabel(mBtnOne, "OneNum");
		mLblOne.text = string.Empty;
		mLblOne.MakePixelPerfect();
		
		mLblTen = UnityHelper.GetLabel(mBtnTen, "TenNum");
		mLblTen.text = string.Empty;
		mLblTen.MakePixelPerfect();
		
		mLblOneMore = UnityHelper.GetLabel(mBtnOneMore, "Gold/Label");
		mLblOneMore.text = string.Empty;
		mLblOneMore.MakePixelPerfect();
		
		mLblTenMore = UnityHelper.GetLabel(mBtnTenMore, "Gold/Label");
		mLblTenMore.text = string.Empty;
		mLblTenMore.MakePixelPerfect();
		
		mLblBoxNum= UnityHelper.GetLabel(transform, "Win/HaveCanvas/LabelDesc/Box/Label");
		mLblBoxNum.text = string.Empty;
		mLblBoxNum.MakePixelPerfect();
		
		mLblKeyNum= UnityHelper.GetLabel(transform, "Win/HaveCanvas/LabelDesc/Key/Label");
		mLblKeyNum.text = string.Empty;
		mLblKeyNum.MakePixelPerfect();
		
		UILabel mLblTitle = UnityHelper.GetLabel(transform, "Win/Tittle/Label");		
		mLblTitle.text = "幸運開箱";
		mLblTitle.MakePixelPerfect();
		
		UILabel  mLblVip = UnityHelper.GetLabel(transform, "Win/InfoLabel/Label");	
		mLblVip.text = "vip"+GlobalModel.GetUser().vip_lv;
		mLblVip.MakePixelPerfect();
		
		mLblBuyBox = UnityHelper.GetLabel(transform, "Win/Label/Box/Label");
		mLblBuyBox.text = string.Empty;
		mLblBuyBox.MakePixelPerfect();
		
		mLblBuyKey = UnityHelper.GetLabel(transform, "Win/Label/Key/Label");
		mLblBuyKey.text = string.Empty;
		mLblBuyKey.MakePixelPerfect();
		
		mBtnClose = UnityHelper.GetButton(transform, "Win/CloseBtn");
		EventDelegate.Add(mBtnClose.onClick, OnClickClose);
		
		mBox = UnityHelper.GetSprite(transform, "Win/HaveCanvas/LabelDesc/Box");
		mKey = UnityHelper.GetSprite(transform, "Win/HaveCanvas/LabelDesc/Key");
		
		mBoxBuyIconOne = UnityHelper.GetSprite(mBtnOne, "Bg/Box");
		mLblBoxBuyOne =  UnityHelper.GetLabel(mBoxBuyIconOne, "Label"); 
		mKeyBuyIconOne =  UnityHelper.GetSprite(mBtnOne, "Bg/Key");
		mLblKeyBuyOne =  UnityHelper.GetLabel(mKeyBuyIconOne, "Label"); 
		
		mBoxBuyIconTen = UnityHelper.GetSprite(mBtnTen, "Bg/Box");
		mLblBoxBuyTen =  UnityHelper.GetLabel(mBoxBuyIconTen, "Label"); 
		mKeyBuyIconTen =  UnityHelper.GetSprite(mBtnTen, "Bg/Key");
		mLblKeyBuyTen =  UnityHelper.GetLabel(mKeyBuyIconTen, "Label"); 
		
		mWin.gameObject.SetActive(false);
		base.Start ();
	}
	
	/// <summary>
	/// Restores the default layout (window on, button panel off) before hiding the whole object, so
	/// the next activation shows the window.
	/// </summary>
	public void OnClickClose()
	{
		mBtnPnl.gameObject.SetActive(false);
		mWin.gameObject.SetActive(true);
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Used when only the button panel is wanted; the window is hidden before the data is assigned.
	/// </summary>
	public void OnCreateBtnPnl(object data)
	{
		mBtnPnl.gameObject.SetActive(true);
		mWin.gameObject.SetActive(false);
		Data = data;
	}
	
	private void OnClickTen()
	{
		BoxActivityItemValue vo = mData as BoxActivityItemValue;
		// Buys only what is missing for ten openings: with boxnum 3 it asks for 7, and with 12 or
		// more it asks for 0.
		int Better = Math.Max(10-vo.boxnum, 0);
		
		ASObject param = new ASObject();
		// Without a listener nothing is sent and the parameter object is dropped.
		if (onTrigger != null)
		{
			param["shopid"] = OnCreateShopId(70003-vo.ctid+1);
			param["num"] = Better;
			onTrigger.Invoke("BuyBoxTen",param);
		}
	}
	/// <summary>
	/// Same as OnClickTen but for keys: the count is 10 minus keynum, floored at 0, and the shop id
	/// comes from the key item id.
	/// </summary>
	public void OnClickTenKey()
	{
		BoxActivityItemValue vo = mData as BoxActivityItemValue;
		int Better = Math.Max(10-vo.keynum, 0);
		
		ASObject param = new ASObject();
		if (onTrigger != null)
		{
			param["shopid"] = OnCreateShopId(71003-vo.ctid+1);
			param["num"] = Better;
			onTrigger.Invoke("BuyKey",param);
		}
	}
	
	private void OnClickOne()
	{
		BoxActivityItemValue vo = mData as BoxActivityItemValue;
		// One opening needs one box: boxnum 0 asks for 1, and any positive count asks for 0.
		int Better = Math.Max(1-vo.boxnum, 0);
		
		ASObject param = new ASObject();
		if (onTrigger != null)
		{
			param["shopid"] = OnCreateShopId(70003-vo.ctid+1);
			param["num"] = Better;
			onTrigger.Invoke("BuyBox",param);
		}
	}
	
	public void OnClickOneKey()
	{
		BoxActivityItemValue vo = mData as BoxActivityItemValue;
		int Better = Math.Max(1-vo.keynum, 0);
		
		ASObject param = new ASObject();
		if (onTrigger != null)
		{
			param["shopid"] = OnCreateShopId(71003-vo.ctid+1);
			param["num"] = Better;
			onTrigger.Invoke("BuyKey",param);
		}
	}
	
	/// <summary>
	/// Scans every shop entry and matches the second comma-separated field of goods_show against
	/// cid; the last matching entry wins, and 0 is returned when none match. Each goods_show must
	/// have at least two fields with an integer second field, otherwise the scan throws.
	/// </summary>
	private int OnCreateShopId(int cid)
	{
		List<XmlItemShop>items = XmlModel.GetAll<XmlItemShop>();
		int id = 0;
		
		for(int i=0;i<items.Count;i++)
		{
			string[] item = items[i].goods_show.Split(',');
			if(cid == int.Parse(item[1]))
			{
				id =items[i].id;
			}
		}
		
		return id;
	}
	
	/// <summary>
	/// Resolves the etid of the owned item whose item_id equals the box item id (last match wins, 0
	/// if absent) and sends a "UseBox" request of type 1 for num boxes.
	/// </summary>
	public void OnUseBox(int num)
	{
		BoxActivityItemValue vo = mData as BoxActivityItemValue;
		GlobalModel model = ModelManager.GetModel<GlobalModel>();
		int cid = 70003-vo.ctid+1;
		int etbid = 0;
		
		for(int i=0;i<model.Direct.Count;i++)
		{
			if(cid == model.Direct[i].item_id)
			{
				etbid = model.Direct[i].etid;
			}
		}
		
		ASObject param = new ASObject();
		if (onTrigger != null)
		{
			param["type"] = 1;
			param["etid"] = etbid;
			param["num"] = num;
			onTrigger.Invoke("UseBox",param);
		}
	}
	
	/// <summary>
	/// Sends a "UseBox" request of type 1 that carries the tier's ctid in is_free instead of an
	/// etid and a count.
	/// </summary>
	private void OnFree()
	{
		BoxActivityItemValue vo = mData as BoxActivityItemValue;
		
		ASObject param = new ASObject();
		if (onTrigger != null)
		{
			param["type"] = 1;
			param["is_free"] = vo.ctid;
			onTrigger.Invoke("UseBox",param);
		}
	}
	
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			// The window is hidden on every commit; only prices, icons and labels are refreshed.
			mWin.gameObject.SetActive(false);
			BoxActivityItemValue vo = mData as BoxActivityItemValue;
			XmlItemShop xmlb = XmlModel.Get<XmlItemShop>(OnCreateShopId(70003-vo.ctid+1));
			XmlItemShop xmlk = XmlModel.Get<XmlItemShop>(OnCreateShopId(71003-vo.ctid+1));
			XmlItemDirect xmlbox = XmlModel.Get<XmlItemDirect>(70003-vo.ctid+1);
			XmlItemDirect xmlkey = XmlModel.Get<XmlItemDirect>(71003-vo.ctid+1);
			mBox.spriteName = xmlbox.head_icon;
			mBox.width = 30;
			mBox.height = 30;
			mKey.spriteName = xmlkey.head_icon;
			mKey.width = 30;
			mKey.height = 30;
			
			// Cost is floor(missing count × gold_cost × dis), taken separately for boxes and keys;
			// e.g. boxnum 0, box gold_cost 100 and dis 0.8 give floor(1×100×0.8) = 80, and with
			// keynum 1 the key part is 0, so num1 is 80.
			double numbo = Math.Floor((double)(Math.Max(1-vo.boxnum, 0)*xmlb.gold_cost*vo.dis));
			double numko = Math.Floor((double)(Math.Max(1-vo.keynum, 0)*xmlk.gold_cost*vo.dis));
			double num1 = numbo+numko;
			
			// The ten-open price uses 10 minus each owned count, so the same example gives
			// 10×100×0.8 = 800 for boxes, plus 9 keys at the key price.
			double numbt = Math.Floor((double)(Math.Max(10-vo.boxnum, 0)*xmlb.gold_cost*vo.dis));
			double numkt = Math.Floor((double)(Math.Max(10-vo.keynum, 0)*xmlk.gold_cost*vo.dis));
			double num2 = numbt+numkt;
			
			mBoxBuyIconOne.spriteName = xmlbox.head_icon;
			mBoxBuyIconOne.width = 30;
			mBoxBuyIconOne.height = 30;
			mKeyBuyIconOne.spriteName = xmlkey.head_icon;
			mKeyBuyIconOne.width = 30;
			mKeyBuyIconOne.height = 30;
			// The green "+N" tags show how many boxes and keys each button buys, matching the
			// counts the click handlers send.
			mLblBoxBuyOne.text = "[18FF00]+"+Math.Max(1-vo.boxnum, 0);
			mLblBoxBuyOne.MakePixelPerfect();
			mLblKeyBuyOne .text = "[18FF00]+"+Math.Max(1-vo.keynum, 0);
			mLblKeyBuyOne.MakePixelPerfect();
			
			mBoxBuyIconTen.spriteName = xmlbox.head_icon;
			mBoxBuyIconTen.width = 30;
			mBoxBuyIconTen.height = 30;
			mKeyBuyIconTen.spriteName = xmlkey.head_icon;
			mKeyBuyIconTen.width = 30;
			mKeyBuyIconTen.height = 30;
			mLblBoxBuyTen.text = "[18FF00]+"+Math.Max(10-vo.boxnum, 0);
			mLblBoxBuyTen.MakePixelPerfect();
			mLblKeyBuyTen.text = "[18FF00]+"+Math.Max(10-vo.keynum, 0);
			mLblKeyBuyTen.MakePixelPerfect();
			
			mLblOne.text = num1.ToString();
			mLblOne.MakePixelPerfect();
			mLblOneMore.text = num1.ToString();
			mLblOneMore.MakePixelPerfect();
			
			mLblTen.text = num2.ToString();
			mLblTen.MakePixelPerfect();
			mLblTenMore.text = num2.ToString();
			mLblTenMore.MakePixelPerfect();
			
			mLblBoxNum.text = vo.boxnum.ToString();
			mLblBoxNum.MakePixelPerfect();
			mLblKeyNum.text = vo.keynum.ToString();
			mLblKeyNum.MakePixelPerfect();
			
			mLblBuyBox.text = vo.bbox.ToString();
			mLblBuyBox.MakePixelPerfect();
			mLblBuyKey.text = vo.bkey.ToString();
			mLblBuyKey.MakePixelPerfect();
			
			// A ctime of 0 triggers a free open right on commit; buyType is cleared first so no
			// single purchase follows it.
			if(vo.ctime == 0)
			{
				vo.buyType = 0;
				mWin.gameObject.SetActive(false);
				OnFree();
			}
			else if(vo.buyType == 1)
			{
				// A buyType of 1 makes this commit run the single-opening purchase; it is cleared
				// first so later commits do not repeat it.
				vo.buyType = 0;
				OnClickOne();
			}
		}
	}
}
