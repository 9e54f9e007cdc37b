/*
 * Lets the player choose how many units of an arena exchange item to buy. Setting Data stores the
 * item and calls InvalidNow, and CommitData then fills in the labels, resets the quantity to 1 and
 * works out mMax. The buttons and the input field edit the quantity text, and OnChange clamps
 * typed values. Confirm writes the quantity back into the item and passes it to eventHandler under
 * "Exchange_item_num", then hides the window.
 */
using UnityEngine;

public class ArenaChangeWindowController : UIAutoCommitBehaviour
{
	private UILabel mNumber;	//物品数量
	private UILabel mName;		//物品名称
	private UIInput mInput;		//数量输入框
	/// <summary>
	/// Largest quantity the player can buy, set by CommitData. It is capped both by the remaining
	/// count and by what the player's reputation or medals can pay for.
	/// </summary>
	private int mMax;			//最大兑换数量
	private ArenaGoodsValue mData;	//物品信息
	public TypeEventHandler eventHandler;	//数据更新回调
	
	protected override void Start()
	{
		mNumber = UnityHelper.GetLabel(transform,"Form/Number");
		mName = UnityHelper.GetLabel(transform,"Form/Name");
		mInput = UnityHelper.Get<UIInput>(transform,"Form/Input");
		UIButton mReduce = UnityHelper.GetButton(transform,"Form/Reduce");
		UIButton mReduce10 = UnityHelper.GetButton(transform,"Form/Reduce10");
		UIButton mIncrease = UnityHelper.GetButton(transform,"Form/Increase");
		UIButton mIncrease10 = UnityHelper.GetButton(transform,"Form/Increase10");
		UIButton mConfirm = UnityHelper.GetButton(transform,"Confirm");
		UIButton mCancel = UnityHelper.GetButton(transform,"Cancel");
		UIButton mClose = UnityHelper.GetButton(transform,"Close");
		
		EventDelegate.Add(mInput.onChange, OnChange);
		EventDelegate.Add(mReduce.onClick, OnReduce);
		EventDelegate.Add(mReduce10.onClick, OnReduce10);
		EventDelegate.Add(mIncrease.onClick, OnIncrease);
		EventDelegate.Add(mIncrease10.onClick, OnIncrease10);
		EventDelegate.Add(mConfirm.onClick, OnConfirm);
		EventDelegate.Add(mCancel.onClick, OnCancel);
		EventDelegate.Add(mClose.onClick, OnClose);
		base.Start ();
	}

	protected override void CommitData()
	{
		if (mData != null)
		{
			XmlRankingExchange xml = XmlModel.Get<XmlRankingExchange>(mData.exid);
			if (xml.exchage_things == string.Empty) return;
			string[] info = xml.exchage_things.Split (new char[]{ ',' });
			XmlItemDirect item = XmlModel.Get<XmlItemDirect>(int.Parse(info[1]));
            mNumber.text = "共可購買 [ffff00]" + mData.num + "[-] 個";
			mName.text = item.name;
			mInput.value = "1";
			// The item is paid in reputation if exchange_cost is set, otherwise in medals. When
			// the balance can't cover every unit, integer division gives the cap. For example,
			// reputation 250, cost 60 and num 5: 300 is more than 250, so mMax = 250/60 = 4.
			if (xml.exchange_cost > 0)
			{
				if (mData.reputation >= mData.num*xml.exchange_cost)
				{
					mMax = mData.num;
				}
				else
					mMax = mData.reputation/xml.exchange_cost;
			}
			else if (xml.exchange_cost_hz > 0)
			{
				if (mData.medal >= mData.num*xml.exchange_cost_hz)
				{
					mMax = mData.num;
				}
				else
					mMax = mData.medal/xml.exchange_cost_hz;
			}
		}
	}

	private void OnChange()
	{
		int num = 0;
		int.TryParse(mInput.value, out num);
		// Clamps the typed value to the range 1..mMax. Text that doesn't parse reads as 0 and
		// becomes 1. Mathf.Max runs last, so the result is 1 even when mMax is 0.
		mInput.value = Mathf.Max(Mathf.Min(num, mMax), 1).ToString();
	}
	
	private void OnReduce()
	{
		int num = int.Parse(mInput.value);
		num --;
		mInput.value = num.ToString();
		
	}
	
	private void OnReduce10()
	{
		int num = int.Parse(mInput.value);
		num -= 10;
		mInput.value = num.ToString();
	}
	
	private void OnIncrease()
	{
		int num = int.Parse(mInput.value);
		num ++;
		mInput.value = num.ToString();
	}
	
	private void OnIncrease10()
	{
		int num = int.Parse(mInput.value);
		num += 10;
		mInput.value = num.ToString();
	}
	
	private void OnConfirm()
	{
		int num = int.Parse(mInput.value);
		// Overwrites the available count with the chosen quantity; the receiver reads num as the
		// amount to exchange.
		mData.num = num;
		eventHandler("Exchange_item_num",mData);
		OnClose();
	}
	
	private void OnCancel()
	{
		OnClose();
	}
	
	private void OnClose()
	{
		gameObject.SetActive(false);
	}

	public ArenaGoodsValue Data
	{
		// Stores the item and requests a deferred CommitData, so the labels and mMax refresh even
		// when the window is reused.
		set{
			mData = value;
			InvalidNow();
		}
	}
}
