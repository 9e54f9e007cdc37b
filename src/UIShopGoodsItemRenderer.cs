/*
 * A shop goods tile driven by a ShopGoodsValue and its XmlItemShop row. CommitData shows the
 * description, a price that can rise with the purchase count, the goods icon, and the remaining
 * daily purchases. OnBuy rechecks that daily limit before raising "Buy_goods".
 */
using System;
using UnityEngine;

public class UIShopGoodsItemRenderer : UIItemRenderer {
	
	private UIButton mBuyBtn;
	private UIGoodsItemRenderer mGoods;
	private UILabel mAlsoLabel;
	private UILabel mGoodsInfoLabel;
	private UILabel mGoldNum;
	
	protected override void Start()
	{
		mBuyBtn = UnityHelper.GetButton(transform, "BuyBtn");
		mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
		mAlsoLabel = UnityHelper.GetLabel(transform, "Canvas/AlsoLabel");
		mGoodsInfoLabel = UnityHelper.GetLabel(transform, "Canvas/GoodsInfoLabel");
		UILabel label = UnityHelper.GetLabel(transform, "JiaGeLabel");
		label.text = "價格:";
		mGoldNum = UnityHelper.GetLabel(label, "GoldNum");
		
		EventDelegate.Add(mBuyBtn.onClick, OnBuy);
		
		base.Start();
	}
	
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			ShopGoodsValue data = mData as ShopGoodsValue;
			XmlItemShop xmlItemShop = XmlModel.Get<XmlItemShop>(data.shopid);
			mGoodsInfoLabel.text = "[4A190A]" + xmlItemShop.desc + "[-]";

			// need_cost_change is "flag,step,cap". With flag 1, the price is gold_cost +
			// proc_count * step, clipped to cap. For example, gold_cost 20, proc_count 3 and step
			// 10 give 50; with cap 40 the label shows "40", the cap string as written.
			string[] change_str = xmlItemShop.need_cost_change.Split(',');
			if (int.Parse(change_str[0]) == 1)
			{
				int goldCost = xmlItemShop.gold_cost + data.proc_count * int.Parse(change_str[1]);
				mGoldNum.text = goldCost > int.Parse(change_str[2]) ? change_str[2] : goldCost.ToString();
			}
			else
			{
				mGoldNum.text = xmlItemShop.gold_cost.ToString();
			}

			ResourceValue value = new ResourceValue();
			// goods_show is "type,id" with the same 1 to 9 type codes as the pack-contents rows.
			// An unknown code leaves ctype unset.
			string[] item_str = xmlItemShop.goods_show.Split(',');
			value.id = int.Parse(item_str[1]);
			switch(int.Parse(item_str[0]))
			{
			case 1:
				value.ctype = "item";
				break;
			case 2:
				value.ctype = "item_freagment";
				break;
			case 3:
				value.ctype = "treasure";
				break;
			case 4:
				value.ctype = "treasure_freagment";
				break;
			case 5:
				value.ctype = "dress";
				break;
			case 6:
				value.ctype = "item_consume";
				break;
			case 7:
				value.ctype = "hero";
				break;
			case 8:
				value.ctype = "hero_fragment";
				break;
			case 9:
				value.ctype = "resource";
				break;
			}

			mGoods.Data = value.ToValue();
			
			// A positive times_limit_every marks a daily-limited item. bproc is then shown as the
			// number still buyable today.
			if(xmlItemShop.times_limit_every > 0)
			{
				mAlsoLabel.text = "(今日還可購買"+ data.bproc +"個)";
			}
			else
			{
				mAlsoLabel.text = string.Empty;
			}
		}
	}
	
	
	private void OnBuy()
	{
		AudioManager.PlayButtonSound();
		ShopGoodsValue data = mData as ShopGoodsValue;
		XmlItemShop xmlItemShop = XmlModel.Get<XmlItemShop>(data.shopid);
		// Only limited items are blocked. When bproc is 0 or below, the alert "purchase count used
		// up" is shown and no event is raised.
		if(xmlItemShop.times_limit_every > 0 && data.bproc <= 0)
		{
			LabelAlert.Show("購買次數已經用完",null);
			return;
		}
		eventHandler("Buy_goods", data);
	}
}
