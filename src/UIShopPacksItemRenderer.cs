/*
 * A VIP gift-pack tile driven by a ShopPacksValue. CommitData shows the pack's name and
 * description. It shows either a struck-through original price beside the current price, or a
 * "free" label when gold_cost is zero. It also fills the goods icon and disables the buy button
 * once the pack is bought. Buying raises "Buy_packs", and tapping the goods icon raises
 * "Open_packs_show" with the pack row.
 */
using System;
using UnityEngine;

public class UIShopPacksItemRenderer : UIItemRenderer 
{
	private UIButton mBuyBtn;
	private UIButton mHeroBtn;
	private UILabel mBuyBtnLabel;
	private UIGoodsItemRenderer mGoods;
	private UILabel mGoodsInfoLabel;
	private UILabel mVipLabel;
	private UISprite mYuanLabel;
	private UILabel mYuanGoldNum;
	private UISprite mLine;
	private UISprite mXianLabel;
	private UILabel mXianGoldNum;
	private UILabel mFreeLabel;
	
	protected override void Start()
	{
		mBuyBtn = UnityHelper.GetButton(transform, "BuyBtn");
		mBuyBtnLabel = UnityHelper.GetLabel(mBuyBtn, "Label");
		mBuyBtnLabel.text = "購買";
		mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform, "GoodsItemRenderer");
		
		// The goods renderer's own UIButton doubles as the button that opens the pack's contents.
		mHeroBtn = mGoods.transform.GetComponent<UIButton>();
		mGoodsInfoLabel = UnityHelper.GetLabel(transform, "Canvas/GoodsInfoLabel");
		mVipLabel = UnityHelper.GetLabel(transform, "Title/Label");
		
		mYuanLabel = UnityHelper.GetSprite(transform, "YuanJiaLabel");
		mYuanGoldNum = UnityHelper.GetLabel(transform, "YuanJiaLabel/GoldNum");
		mLine = UnityHelper.GetSprite(transform, "YuanJiaLabel/Line");
		mXianLabel = UnityHelper.GetSprite(transform, "XianJiaLabel");
		mXianGoldNum = UnityHelper.GetLabel(transform,"XianJiaLabel/GoldNum");
		
		mFreeLabel = UnityHelper.GetLabel(transform, "FreeLabel");
		mFreeLabel.text = "免費";
		

		EventDelegate.Add(mBuyBtn.onClick,OnBuy);
		EventDelegate.Add(mHeroBtn.onClick,OnHero);
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			ShopPacksValue data = mData as ShopPacksValue;
			mVipLabel.text = data.item.name;
			mGoodsInfoLabel.text = "[4A190A]" + data.item.desc + "[-]";
			
			if(data.item.gold_cost > 0)
			{
				mYuanLabel.gameObject.SetActive(true);
				mXianLabel.gameObject.SetActive(true);
				mFreeLabel.gameObject.SetActive(false);
				mYuanGoldNum.text = data.item.gold_cost_ex.ToString();
				mXianGoldNum.text = data.item.gold_cost.ToString();
				// Stretches the strike line from its parent's origin to the right edge of the
				// original-price number. The number's local x plus its width is that edge, so the
				// line covers the whole number.
				mLine.width = (int)mYuanGoldNum.transform.localPosition.x + mYuanGoldNum.width;
			}
			else
			{
				mYuanLabel.gameObject.SetActive(false);
				mXianLabel.gameObject.SetActive(false);
				mFreeLabel.gameObject.SetActive(true);
			}
			
			
			ResourceValue value = new ResourceValue();
			string[] item_str = data.item.goods_show.Split(',');
			value.id = int.Parse(item_str[1]);
			// Only the id from goods_show is used. The type field is ignored, and the icon is
			// always shown as an item_consume.
			value.ctype="item_consume";
			mGoods.Data = value.ToValue();
			
			if(data.isBuy == 1)
			{
				mBuyBtn.isEnabled = false;
				mBuyBtnLabel.text = "已購買";
			}
			else
			{
				mBuyBtn.isEnabled = true;
				mBuyBtnLabel.text = "購買";
			}
		}
	}

	
	private void OnBuy()
	{
		AudioManager.PlayButtonSound();
		ShopPacksValue data = mData as ShopPacksValue;
		ASObject value = new ASObject();
		// The VIP level sent is the item id minus a fixed base, e.g. id 3305 gives 4.
		value["buyVipLv"] = data.item.id - 3301;
		eventHandler("Buy_packs", value);
	}
	

	private void OnHero()
	{
		ShopPacksValue data = mData as ShopPacksValue;
		eventHandler("Open_packs_show",data.item);
	}

}
