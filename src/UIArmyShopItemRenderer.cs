/*
 * Renders one item in the family exchange shop, accepting either a FamilyShopListValue or a
 * FamilyShopListCommonValue as mData. CommitData picks the matching ChangeAllValue overload to
 * fill the goods icon, the contribution cost and the remaining count. OnExchange packs the same
 * fields into an ASObject and sends it as Buy_family_fine or Buy_family_common. A click on the
 * goods icon is routed to OnShowItem, which opens the item's details.
 */
using UnityEngine;

/// <summary>
///兌換商店子項
/// </summary>
public class UIArmyShopItemRenderer : UIItemRenderer
{
	public UILabel itemName;
	public UIGoodsItemRenderer item;
	public UILabel dedicationLabel;
	public UILabel surplusLabel;
	public UIButton exchangeBtn;
	/// <summary>
	/// Looked up from dedicationLabel on the first fill and reused on later fills.
	/// </summary>
	private UIAddSpriteAtLabel mAddSprite;
	private GameObject atlas;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start ()
	{
		base.Start();
		
		EventDelegate.Add(exchangeBtn.onClick, OnExchange);
		item.eventHandler = OnShowItem;
	}
	
	/// <summary>
	/// Raises the exchange event.
	/// </summary>
	void OnExchange()
	{
		AudioManager.PlayButtonSound();
		// Both variants send id, num and the reward built by ToValue; only the common variant also
		// sends nlevel.
		if(mData is FamilyShopListValue)
		{
			FamilyShopListValue vo = mData as FamilyShopListValue;
			ASObject data = new ASObject();
			data["item_id"] = vo.id;
			data["num"] = vo.num;
			data["reward"] = vo.ToValue();
			eventHandler.Invoke("Buy_family_fine",data);
		}
		else if(mData is FamilyShopListCommonValue)
		{
			FamilyShopListCommonValue vo = mData as FamilyShopListCommonValue;
			ASObject data = new ASObject();
			data["item_id"] = vo.id;
			data["num"] = vo.num;
			data["nlevel"] = vo.need_level;
			data["reward"] = vo.ToValue();
			eventHandler.Invoke("Buy_family_common",data);
		}
	}
	
	/// <summary>
	/// Commits the data.
	/// </summary>
	protected override void CommitData ()
	{
		if(mData != null)
		{
			if(mData is FamilyShopListValue)
			{
				ChangeAllValue(mData as FamilyShopListValue);
			}
			else if(mData is FamilyShopListCommonValue)
			{
				ChangeAllValue(mData as FamilyShopListCommonValue);
				// When the required level is above the current level, the remaining-count text set
				// by ChangeAllValue is replaced with the level requirement. The button state set
				// there is left unchanged.
				if((mData as FamilyShopListCommonValue).need_level > (mData as FamilyShopListCommonValue).now_level)
				{
					surplusLabel.text = ("家族商店" + (mData as FamilyShopListCommonValue).need_level + "級開放");
				}
			}
		}
	}
	
	/// <summary>
	/// Changes all value.
	/// </summary>
	void ChangeAllValue(FamilyShopListValue val)
	{
		item.Data = val.ToValue();
		if(!mAddSprite)	mAddSprite = dedicationLabel.GetComponent<UIAddSpriteAtLabel>();
		// The cost text includes the {daoju_gongxian} token, and mAddSprite.Refresh is called
		// after every change to this label.
		dedicationLabel.text="[006600]消耗貢獻:" + val.price + "{daoju_gongxian}";
		mAddSprite.Refresh();
		surplusLabel.text = "家族今日還剩"+val.limit+"件";
		// This variant always enables the button, whatever the remaining limit.
		exchangeBtn.isEnabled=true;
	}
	
	/// <summary>
	/// Changes all value.
	/// </summary>
	void ChangeAllValue(FamilyShopListCommonValue val)
	{
		item.Data = val.ToValue();
		if(!mAddSprite)	mAddSprite = dedicationLabel.GetComponent<UIAddSpriteAtLabel>();
		dedicationLabel.text="[006600]消耗貢獻:" + val.price + "{daoju_gongxian}";
		mAddSprite.Refresh();
		// Shows the personal remaining count; for example, limit 5 and buy_num 2 give 3. The
		// button is enabled only when can_buy is exactly 1.
		surplusLabel.text = "你今日還可以換" + (val.limit - val.buy_num) + "次";
		if(val.can_buy==1) exchangeBtn.isEnabled=true;
		else exchangeBtn.isEnabled=false;
	}
	
	/// <summary>
	/// Raises the show item event.
	/// </summary>
	void OnShowItem(string type, object data)
	{
		if(type == "clickGoodsItem" && data != null)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}
}
