/*
 * Shows a single month-card purchase popup listing the rewards, with optional paid and needed-gold
 * text. The static Show overloads create and open the popup if none is open, then reset its data,
 * text and handler and ask for a commit. Confirm passes the data to the handler before closing.
 * Close clears the static reference, so the next Show builds a fresh popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MonthCardBuyPopup : UIAutoCommitBehaviour
{
	private static MonthCardBuyPopup mInstance = null;
	
	private UIButton mClose;
	private UIButton mConfirm;
	private UILabel mHavePayLabel;
	private UILabel mNeedGoldLabel;
	private UILabel mSpendLabel;
	
	private UIListContent mList;
	
	private ArrayList Data;
	
	public EventHandler handler = null;
	
	public string havePayStr = string.Empty;
	public string needGoldStr = string.Empty;
	
	protected override void Start()
	{
		mClose = UnityHelper.GetButton(transform, "Popup/Background/Close");
		mConfirm = UnityHelper.GetButton(transform, "Popup/Confirm");
		mHavePayLabel = UnityHelper.GetLabel(transform, "Popup/NeedGoldLabel/HavePayLabel");
		mNeedGoldLabel = UnityHelper.GetLabel(transform, "Popup/NeedGoldLabel/NeedGoldLabel");
		mSpendLabel = UnityHelper.GetLabel(transform, "Popup/SpendLabel");
		
		mSpendLabel.text = "花費:30";
		
		mList = UnityHelper.Get<UIListContent>(transform, "Popup/RewardInfo/ScrollView/ListContent");
		mList.ItemRenderer = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
		
		EventDelegate.Add(mClose.onClick, OnClose);
		EventDelegate.Add(mConfirm.onClick, OnConfirm);
		base.Start();
	}
	
	protected override void CommitData()
	{
		if (Data != null)
		{
			// An empty string leaves the label text that the prefab set; only non-empty strings
			// replace it.
			if (havePayStr != string.Empty)
			{
				mHavePayLabel.text= havePayStr;
			}
			
			if (needGoldStr != string.Empty)
			{
				mNeedGoldLabel.text = needGoldStr;
			}
			mList.DataProvider = Data as ListCollection;
		}
	}
	
	private void OnConfirm()
	{
		AudioManager.PlayButtonSound();
		if (handler != null)
		{
			// The handler gets the same reward collection that Show was given, before Close clears
			// it.
			handler(Data);
		}
		Close();
	}
	
	private void OnClose()
	{
		AudioManager.PlayButtonSound();
		Close();
	}
	
	public static void Show(List<ResourceValue> data, string havepay = "",string needgold = "",EventHandler handler = null)
	{	
		// A null list returns without opening anything.
		if (data == null)
		{
			return ;
		}
		
		ListCollection list = new ListCollection();
		for(int i = 0; i < data.Count; i ++)
		{
			// Entries with bid 9 are retyped as "resource" before conversion; entries whose
			// conversion gives null are left out.
			if(data[i].bid == 9)
			{
				data[i].ctype = "resource";
			} 
			
			var value = data[i].ToValue();
			if (value != null)
			{
				list.Add(value);
			}
		}
		
		Show(list, havepay, needgold, handler);
	}
	
	public static void Show(ListCollection data, string havepay = "",string needgold = "", EventHandler handler = null)
	{	
		// A popup that is already open is reused: only its data, strings and handler are replaced.
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("MonthCardBuyPopup", "MonthCard");
			GameObject instance = UnityEngine.Object.Instantiate(prefab) as GameObject;

			mInstance = instance.GetComponent<MonthCardBuyPopup>();
			
			mInstance.Open();
			
		}
		
		mInstance.Data = data;
		mInstance.havePayStr = havepay;
		mInstance.needGoldStr = needgold;
		mInstance.handler = handler;
		mInstance.InvalidNow();
	}

	public static void Hide()
	{
        if (mInstance != null)
        {
            mInstance.Close();
        }
	}
	
	public void Open()
	{		
		PopupManager.AddPopup(this.gameObject, true, true);
	}
	
	public void Close()
	{
        Data = null;
        // Clearing the static reference here means Hide and Show no longer reach this popup once
        // it has closed.
        mInstance = null;
        handler = null;
		PopupManager.RemovePopup(this.gameObject, true);
	}
	
	private void OnShowItem(string type, object data)
	{
        if (type == "clickGoodsItem" && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
	}
}
