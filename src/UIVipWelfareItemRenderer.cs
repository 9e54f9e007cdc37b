/*
 * Shows one VIP welfare reward in a list. Start instantiates a goods-item renderer as a child.
 * Each data commit converts the row's ResourceValue through ToValueByBID and hands the result to
 * that child. Clicks on the goods item open its detail through UIGoodsItemRenderer.ShowItem.
 */
using UnityEngine;

/**
 * @brief VIP福利活动Item渲染器脚本
 * @date 2016.09.18
 */

public class UIVipWelfareItemRenderer:UIItemRenderer {
	
	private UIGoodsItemRenderer itemRenderer;//物品渲染器
	
	/**
	 * @brief 初始化
	 */
	protected override void Start()
	{
		// InitView runs before base.Start so the child renderer exists; CommitData skips the
		// hand-off while itemRenderer is still null.
		InitView();
		base.Start();
	}
	
	/**
	 * @brief 刷新
	 */
	private void Update()
	{
		
	}
	
	/**
	 * @brief 初始化界面
	 */
	private void InitView()
	{
		GameObject itemPrefab = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
		GameObject item = Instantiate(itemPrefab) as GameObject;
		item.transform.parent = this.transform;
		item.transform.localScale = Vector3.one;
		item.transform.localPosition = Vector3.zero;
		itemRenderer = item.GetComponent<UIGoodsItemRenderer>();
	}
	
	/**
	 * @brief 提交数据
	 */
	protected override void CommitData()
	{
		base.CommitData();	
		// mData must be a ResourceValue or null; any other type makes this cast throw.
		ResourceValue item = (ResourceValue)mData;
		if(item != null && itemRenderer != null)
		{
			itemRenderer.Data = item.ToValueByBID();
			itemRenderer.eventHandler = OnClickItem;
		}
	}

	/**
	 * @brief 点击物品回调
	 */
	private void OnClickItem(string type,object data)
	{
		if(type == "clickGoodsItem" && data != null)
		{
			UIGoodsItemRenderer.ShowItem(data);
		}
	}
}
