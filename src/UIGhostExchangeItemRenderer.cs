using UnityEngine;

/// <summary>
/// One ghost reward: the reward item, the bounty it needs, and a mark when it can be taken
/// (status 1).
/// </summary>
public class UIGhostExchangeItemRenderer : UIItemRenderer
{
	private UIGoodsItemRenderer mGoods;
	private UILabel mNeed;
	private UISprite mCanGet;

	protected override void Start()
	{
		mGoods = UnityHelper.Get<UIGoodsItemRenderer>(transform,"GoodsItemRenderer");
		mNeed = UnityHelper.GetLabel(transform,"Need");
		mCanGet = UnityHelper.GetSprite(transform,"CanGet");
		mGoods.eventHandler = OnClickItem;
		base.Start();
	}

	private void OnClickItem(string type, object data)
	{
		if (type == "clickGoodsItem" && data != null)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}

	protected override void CommitData()
	{
		GhostExchangeDataValue value = (GhostExchangeDataValue)mData;
		mGoods.Data = value.reward.ToValue();
		mNeed.text = "賞金:" + value.ghost_need;
		mCanGet.gameObject.SetActive(value.status == 1);
	}
}
