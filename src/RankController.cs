/*
 * Shows a ranking panel for either dungeon or tower progress. Start finds the child widgets by
 * path, loads the row renderer, wires the close button and fetches both models before calling
 * base.Start. Setting Data calls InvalidNow, and the overridden CommitData picks the layout from
 * the runtime type of Data.
 */
using UnityEngine;

public class RankController :  UIAutoCommitBehaviour {
	private UISprite titleLabelSprite;
	private UILabel mineRankLabel;
	private UILabel progressLabel;
	private UILabel progressValueLabel;
	private UISprite star;
	private UIButton close;
	private UIPanel scrollView;
	private UIListContent mListContent;
	
	private object mData;

	DungeonModel mDungeonModel;
	LockDemonTowerModel mTowerModel;
	/// <summary>
	/// Write-only; the refresh goes through InvalidNow rather than a direct CommitData call.
	/// </summary>
	public object Data
	{
		set
		{
			mData = value;
			InvalidNow();
		}
	}

	protected override void Start ()
	{
		titleLabelSprite = UnityHelper.GetSprite(transform, "Background/Title/LabelSprite");
		mineRankLabel = UnityHelper.GetLabel(transform, "Background/MineRankSprite/Label");
		progressLabel = UnityHelper.GetLabel(transform, "Background/ProgressLabel");
		progressValueLabel = UnityHelper.GetLabel(transform, "Background/ProgressLabel/Label");
		star = UnityHelper.GetSprite(transform, "Background/ProgressLabel/Label/Star");
		close = UnityHelper.GetButton(transform, "CloseButton");
		scrollView = UnityHelper.Get<UIPanel>(transform, "ScrollView");
		mListContent = scrollView.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("RankItemRenderer", "Dungeon");
		EventDelegate.Add(close.onClick, OnCloseHandler);
		mDungeonModel = ModelManager.GetModel<DungeonModel>();
		mTowerModel = ModelManager.GetModel<LockDemonTowerModel>();
		// Called last so every lookup and model is set before the base class runs.
		base.Start();
		
	}

	void OnDestroy()
	{
		if(close != null)
		{
			EventDelegate.Remove(close.onClick, OnCloseHandler);
		}
	}
	
	protected override void CommitData ()
	{
		// Data of any type other than the two VOs below leaves the panel unchanged.
		if(mData != null)
		{
			if(mData is FubenOrderListVO)
			{
				FubenOrderListVO vo = (FubenOrderListVO)mData;
				titleLabelSprite.spriteName = "rank_title_dungeon";
				progressLabel.text = "副本進度:";
				star.gameObject.SetActive(true);
				// The rows come from the model's stored rank list. The VO supplies only this
				// player's star total and order.
				mListContent.DataProvider = mDungeonModel.mDungeonRankListInfo;
				progressValueLabel.text = vo.star.ToString();
				// An order of 0 or less shows the unranked text.
				mineRankLabel.text = vo.order > 0 ? vo.order.ToString() : "未上榜";
			}
			else if(mData is TowerOrderVO)
			{
				TowerOrderVO vo = (TowerOrderVO)mData;
				titleLabelSprite.spriteName = "rank_title_tower";
				progressLabel.text = "爬塔進度:";
				star.gameObject.SetActive(false);
				mListContent.DataProvider = mTowerModel.mTowerRankListInfo;
				progressValueLabel.text = vo.floor.ToString() + "層";
				mineRankLabel.text = vo.order > 0 ? vo.order.ToString() : "未上榜";
			}
		}
	}
	
	protected void OnCloseHandler ()
	{
		if(gameObject != null)
		{
			// Closing destroys the whole panel; OnDestroy then unsubscribes the button.
			GameObject.Destroy(gameObject);
		}
	}
}
