/*
 * Draws one wishing broadcast line by copying the row value's boardcast text into the label found
 * in Start.
 */
using UnityEngine;

/**
 * @brief 许愿广播渲染器脚本
 * @date 2016.09.13
 */

public class UIWishingBroadcastItemRenderer : UIItemRenderer 
{
	private UILabel mText;//文字
	
	/**
	 * @brief 初始化
	 */
	protected override void Start()
	{
		mText = UnityHelper.GetLabel(this.transform,"Label");
		base.Start();
	}
	
	/**
	 * @brief 提交数据
	 */
	protected override void CommitData()
	{
		// mData must be a non-null WishingBoardcastItemRendererValue.
		WishingBoardcastItemRendererValue value = (WishingBoardcastItemRendererValue)mData;
		mText.text = value.boardcast;
	}
	
}
