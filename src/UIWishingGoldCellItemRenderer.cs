/*
 * Draws one digit column of the wishing machine. Start builds five digit sprites in a grid, and
 * CommitData fills them from a WishingItemRendererValue. BeginTweenPosition scrolls the grid, then
 * reports "finish_one_wishing_rolling" with this column's index through eventHandler. The owning
 * controller sets index and eventHandler and uses each report to start the next column.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * @brief 许愿界面财宝界面Renderer演示
 * @date 2016-09-13
 */
public class UIWishingGoldCellItemRenderer : UIItemRenderer {
	
	public  int index = 0;										//标识
	private int mMaxCount = 5;									//单元格个数
	private UIGrid mGrid;										//动画
	private TweenPosition mTweenPostion;
	
	private Vector3 mVec1;
	private Vector3 mVec2;
	private List<UISprite> mNumbers;
	
	/**
	 * @breif 初始化
	 */
	protected override void Start () 
	{
		mGrid = UnityHelper.Get<UIGrid>(this.transform,"Grid");	
		mNumbers = new List<UISprite>();
		// With mMaxCount 5 the tween target is (0, -272, 0); mVec2 is the start position restored
		// on every commit.
		mVec1 = new Vector3(0,-68*(mMaxCount-1),0);
		mVec2 = new Vector3(0,0,0);
		
		InitView();
		base.Start();
	}
	
	/**
	 * @brief 初始化界面
	 */
	private void InitView()
	{
		GameObject cellPrefab = AssetManager.LoadAtModule("WishingGoldCellNumberItemRenderer","Wishing");
		for(int i = 0;i < mMaxCount;i++)
		{
			GameObject cell = Instantiate(cellPrefab) as GameObject;
			cell.transform.parent = mGrid.transform;
			cell.transform.localScale = Vector3.one;
			cell.transform.localPosition = new Vector3(0,-83*i,0);
			
			UISprite number = cell.GetComponentInChildren<UISprite>();
			number.spriteName = "-";
			
			mNumbers.Add(number);
		}
		mGrid.repositionNow = true;
	}
	
	/**
	 * @brief 提交数据
	 */
	protected override void CommitData()
	{
		WishingItemRendererValue value = (WishingItemRendererValue)mData;
		if(value != null)
		{
			mGrid.transform.localPosition = mVec2;
			// For gold "7" with isOld true, sprites 0 and 4 show "7" and sprites 1 to 3 show
			// random digits; with isOld false, sprite 4 shows "-" instead. A gold of "-" sets
			// every sprite to "-".
			if(value.gold != "-")
			{
				mNumbers[0].spriteName = value.gold.ToString();
				mNumbers[0].MakePixelPerfect();
				for(int i = 1;i < mMaxCount;i++)
				{
					mNumbers[i].spriteName = NGUITools.RandomRange (0,9).ToString();
					mNumbers[i].MakePixelPerfect();
				}
				
				if(!value.isOld)
				{
					mNumbers[mMaxCount-1].spriteName = "-";
				}
				else
				{
					mNumbers[mMaxCount-1].spriteName = value.gold.ToString();
				}
				mNumbers[mMaxCount-1].MakePixelPerfect();
			}
			else
			{
				for(int i = 0;i < mMaxCount;i++)
				{
					mNumbers[i].spriteName = value.gold.ToString();
					mNumbers[i].MakePixelPerfect();
				}
			}
		}
    }
	
	/// <summary>
	/// 开始滚动动画
	/// </summary>
	public void BeginTweenPosition()
	{
		mTweenPostion = TweenPosition.Begin(mGrid.gameObject,0.2f*mMaxCount,mVec1);		
		mTweenPostion.method = UITweener.Method.EaseInOut ;
		// The duration is 0.2 × 5 = 1 second. Every column but index 4 reports at the halfway
		// point (0.5 seconds), so the next column starts while this one still moves; index 4
		// reports only when its tween finishes.
		if(index < mMaxCount-1)
		{
			UpdateManager.GetInstance().DelayCall(OnfinishTweenPostion,0.2f*mMaxCount/2.0f);
		}
		else
		{
			mTweenPostion.AddOnFinished(OnfinishTweenPostion);
		}
	}
	
	/// <summary>
	/// 结束滚动回调
	/// </summary>
	private void OnfinishTweenPostion()
	{
		eventHandler("finish_one_wishing_rolling",index);
	}
}
