/*
 * Drives a collection screen with hero, equipment and treasure tabs. Start asks ChartModel for the
 * panel data and sizes the UI from Config.RealHeight. The reply, and each tab change, filters one
 * of the model's lists, builds a row of sub-category buttons and assigns the result to Data, which
 * stores it and calls CommitData to fill the grid and redraw the completion counters. A
 * sub-category click refilters the same model lists. An item click either shows the treasure tip
 * or opens ChartDropSearchController for that item's id.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChartController : Controller
{
	//页签Tap
	private UIToggle mTabHero;//武将
	private UIToggle mTabEquip;//装备
	private UIToggle mTabTreasure;//宝物

	private UIPanel mPanel;
	private UIListLayout mGrid;
	private SpringPanel mSpringPanel;

	//武将细分
	private UIGrid mBtnGrid;
	private List<GameObject> mBtnGame;

	//UI显示
	private UILabel mLblNum;
	private UISprite mProgressNum;
	private UILabel mLblHero;
	private UISprite mProgressHero;
	private UILabel mLblEquip;
	private UISprite mProgressEquip;
	private UILabel mLblTreasure;
	private UISprite mProgressTreasure;

	//宝物Tip
	private ChartTreasureTipController mChartTreasureTipController;

	/// <summary>
	/// Holds the currently shown list; CommitData casts it to List&lt;ChartVO&gt;.
	/// </summary>
	private object mData;

	private ChartModel mChartModel;
	private ActivityModel mActivityModel;

	protected override void Start ()
	{
		base.Start ();

		mChartModel = ModelManager.GetModel<ChartModel> ();
		// The reply comes back under the name GetChartPanelResult and reaches
		// OnGetChartPanelResult, which shows the hero tab.
		mChartModel.DoGetChartPanelRequest ();
		mChartModel.AddObserver ("GetChartPanelResult", OnGetChartPanelResult);

		mActivityModel = ModelManager.GetModel<ActivityModel>();

		UISprite mBgSprite = UnityHelper.GetSprite (transform, "Background");
		// The background is full height and moved down by half of it. Example: RealHeight 1136
		// gives height 1136 at y -568.
		mBgSprite.height = (int)Config.RealHeight;
		mBgSprite.transform.localPosition = new Vector3 (0, -Config.RealHeight / 2, 0);

		mTabHero = UnityHelper.Get<UIToggle>(transform, "Border/Tab/TabHero") ;
		EventDelegate.Add(mTabHero.onChange, OnHero);

		mTabEquip = UnityHelper.Get<UIToggle>(transform, "Border/Tab/TabEquip") ;
		EventDelegate.Add ( mTabEquip.onChange, OnEquip );

		mTabTreasure = UnityHelper.Get<UIToggle>(transform, "Border/Tab/TabTreasure") ;
		EventDelegate.Add ( mTabTreasure.onChange, OnTreasure );

		UISprite fubg = UnityHelper.GetSprite(transform, "Canvas/Background");
		fubg.height =  (int)Config.RealHeight - 296;

		UISprite bg = UnityHelper.GetSprite(transform, "Canvas/Bg");
		bg.height = (int)Config.RealHeight - 436;

		mPanel  =  UnityHelper.Get<UIPanel>(transform,"Canvas/HeroPanel") ;
		Vector4 vector =  mPanel.baseClipRegion;
		// The clip height is 65 px less than the inner background, with its centre at minus half
		// its height, so the region reaches downward from the panel origin. Example: RealHeight
		// 1136 gives bg 700, w 635 and y -317.5.
		vector.w = bg.height - 65;
		vector.y = -vector.w / 2 ;
		mPanel.baseClipRegion = vector ;

		mSpringPanel = mPanel.GetComponent<SpringPanel>();

		mGrid = UnityHelper.Get<UIListLayout>(transform, "Canvas/HeroPanel/Grid");
		mGrid.ItemRenderer = AssetManager.LoadAtModule("ChartItemRenderer","Chart");
		// Item events from the grid's renderers arrive at OnClickItem.
		mGrid.EventHandler = OnClickItem;

		mBtnGrid =  UnityHelper.Get<UIGrid>(transform, "Canvas/BtnGrid") ;
		// Keeps the sub-category buttons built by CreatBtn so the next call can destroy them.
		mBtnGame = new List<GameObject>() ;

		mLblNum = UnityHelper.GetLabel(transform, "Canvas/LabelNum" );
		mProgressNum = UnityHelper.GetSprite(mLblNum,"ProgressBg/Progress");

		mLblHero = UnityHelper.GetLabel(transform, "Canvas/Minor/ProgressBgHero/Label" );
		mProgressHero = UnityHelper.GetSprite(transform,"Canvas/Minor/ProgressBgHero/Progress");

		mLblEquip = UnityHelper.GetLabel(transform, "Canvas/Minor/ProgressBgEquip/Label" );
		mProgressEquip = UnityHelper.GetSprite(transform,"Canvas/Minor/ProgressBgEquip/Progress");

		mLblTreasure = UnityHelper.GetLabel(transform, "Canvas/Minor/ProgressBgTreasure/Label" );
		mProgressTreasure = UnityHelper.GetSprite(transform,"Canvas/Minor/ProgressBgTreasure/Progress");

		mChartTreasureTipController =UnityHelper.Get<ChartTreasureTipController>(transform, "ChartTreasureTip" );
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		if (mChartModel != null) {
			mChartModel.RemoveObserver("GetChartPanelResult", OnGetChartPanelResult);
			// ChartDropSearchController sets openType to 1 before asking for the red shop info; it
			// is set back to 0 here.
			mActivityModel.openType = 0;
			mActivityModel = null ;
			// Copy is set when a drop-search entry is picked and is cleared when this screen is
			// destroyed.
			mChartModel.Copy = null;
			mChartModel = null;
		}
	}

	private void OnGetChartPanelResult(object data)
	{
		// OnHero does nothing unless the hero toggle is the one switched on.
		OnHero ();
	}

	private void OnHero()
	{
		// onChange fires when a toggle turns off as well as on, so only the newly selected tab
		// rebuilds.
		if (mTabHero .value) 
		{
			List<ChartVO> mHeros = new List<ChartVO> ();
			foreach (ChartVO mHero in mChartModel.Heros) 
			{
				// The starting filter, race 1, matches the first sub-button, which CreatBtn leaves
				// disabled as the current choice.
				if(mHero.dropSearch.race == 1)
				{
					mHeros.Add(mHero);
				}
			}
			Data = mHeros ;
			mBtnGrid.cellWidth = 200 ;
			// Builds two buttons under major type 7, for races 1 and 2, with race 1 selected.
			CreatBtn (2,7,1);
		}

	}

	private void OnEquip()
	{
		if (mTabEquip .value) 
		{
			List<ChartVO> mEquips = new List<ChartVO>();
			foreach(ChartVO mEquip in mChartModel.Equips)
			{
				if(mEquip.dropSearch.minor_type == 1)
				{
					mEquips.Add(mEquip);
				}
			}
			Data = mEquips ;	
			mBtnGrid.cellWidth = 150 ;
			// Builds four buttons for minor types 1 to 4, with the first selected.
			CreatBtn (4,1,1);
		}
	}

	private void OnTreasure()
	{
		if (mTabTreasure.value)
		{
			List<ChartVO> mTreasures = new List<ChartVO> ();
			foreach(ChartVO mTreasure in  mChartModel.Treasures)
			{
				if(mTreasure.dropSearch.minor_type == 5)
				{
					mTreasures.Add(mTreasure);
				}
			}
			Data = mTreasures ;
			mBtnGrid.cellWidth = 200 ;
			// Builds two buttons for minor types 5 and 6 under major type 3, with 5 selected to
			// match the filter above.
			CreatBtn (2,3,5);
		}
	}

	/// <summary>
	/// Rebuilds the sub-category row. Button i gets minor + i, and every button's is_on is the
	/// start value, so only the first is drawn as selected. Example: CreatBtn(4,1,1) gives minors
	/// 1, 2, 3 and 4 with is_on 1.
	/// </summary>
	private void CreatBtn(int length , int majorType,int minor)
	{
		// Scrolls the list back to its starting position. The spring target is moved as well, so
		// SpringPanel does not move it away again.
		mPanel.transform.localPosition = new Vector3(-290,-350);
		mPanel.clipOffset = Vector3.zero;
		mSpringPanel.target.y = -349;
		for (int i = 0; i < mBtnGame.Count; i++) 
		{
			GameObject.Destroy (mBtnGame[i].gameObject);
		}
		mBtnGame.Clear ();

		for (int i = 0; i < length; i++) 
		{
			ASObject mAs = new ASObject();
			mAs["majorType"] = majorType ;
			mAs["minor"] = i + minor ;
			mAs["is_on"] = minor ;

			GameObject mPrefab = AssetManager.LoadAtModule("ChartMinorItemRenderer" ,"Chart");
			GameObject mItemRender = Object.Instantiate(mPrefab) as GameObject;
			mItemRender.transform.parent = mBtnGrid.transform;
			mItemRender.transform.localScale = Vector3.one;
			mItemRender.transform.localPosition = Vector3.zero;
			ChartMinorItemRendererController mItem = mItemRender.GetComponent<ChartMinorItemRendererController>();
			mItem.Data = mAs;
			mItem.eventHandler = OnClickMinor;
			mBtnGame.Add(mItemRender);
		}
		// UIGrid lays out the new buttons using the cellWidth that the tab set.
		mBtnGrid.repositionNow = true ;
	}

	private void OnClickMinor(string   type, object  data)
	{
		if(type == "clickMinor")
		{
			mPanel.transform.localPosition = new Vector3(-290,-350);
			mPanel.clipOffset = Vector3.zero;
			mSpringPanel.target.y = -349;
			ASObject  as_data = (ASObject)data;
			int majorType =  (int)as_data ["majorType"];
			int minor =  (int)as_data ["minor"];
			List<ChartVO> mMinors = new List<ChartVO>();

			// Heroes are matched on race, and equipment and treasures on minor_type. Any other
			// majorType leaves the list empty.
			if(majorType == 7)
			{
				foreach(ChartVO mHero in  mChartModel.Heros)
				{
					if(mHero.dropSearch.race == minor)
					{
						mMinors.Add(mHero);
					}
				}
			}

			if(majorType == 1)
			{
				foreach(ChartVO mEquips in  mChartModel.Equips)
				{
					if(mEquips.dropSearch.minor_type == minor)
					{
						mMinors.Add(mEquips);
					}
				}
			}

			if(majorType == 3)
			{
				foreach(ChartVO mTreasure in  mChartModel.Treasures)
				{
					if(mTreasure.dropSearch.minor_type == minor)
					{
						mMinors.Add(mTreasure);
					}
				}
			}

			for(int i = 0 ; i < mBtnGame.Count; i++)
			{
				ChartMinorItemRendererController mChartMinorItem = mBtnGame[i].GetComponent<ChartMinorItemRendererController>();
				ASObject minor_data = (ASObject)mChartMinorItem.Data ;
				// Writing the clicked minor into is_on and assigning Data back lets each button
				// recheck whether it is the selected one.
				minor_data["is_on"] = minor;
				mChartMinorItem.Data = minor_data;
			}

			Data = mMinors ;

		}
	}

	public object Data {
		set {
			mData = value ;
			CommitData();
		}
	}

	/// <summary>
	/// The top counter covers only the shown list. The three small counters always cover the whole
	/// hero, equipment and treasure lists from the model. Only a state of 1 counts as complete.
	/// </summary>
	protected virtual void CommitData()
	{
		if (mData != null) {

			List<ChartVO> list = (List<ChartVO>)mData ;
			mGrid.DataProvider = new ListCollection(list);

			int mLength = 0 ;
			foreach(ChartVO chart in list)
			{
				if(chart.state == 1)
				{
					mLength += 1;
				}
			}

			mLblNum.text = "完成度" + mLength + "/" + list.Count ;
			mLblNum.MakePixelPerfect();
			// Bar width is proportional to owned/total with integer division, in pixels out of
			// 500. Example: 3 of 12 gives 125. An empty list gives 0.
			mProgressNum.width = list.Count == 0 ? 0 : 500 * mLength / list.Count ;
			mProgressNum.MakePixelPerfect();

			int hero = 0 ;
			foreach(ChartVO chart_hero in mChartModel.Heros)
			{
				if(chart_hero.state == 1)
				{
					hero += 1;
				}
			}

			mLblHero.text = hero + "/" + mChartModel.Heros.Count ;
			mLblHero.MakePixelPerfect();
			// Uses the same ratio on a 120 px bar. Example: 5 of 40 heroes gives 120*5/40 = 15. An
			// empty list gives 0.
			mProgressHero.width = mChartModel.Heros.Count == 0 ? 0 : 120 * hero / mChartModel.Heros.Count ;
			mProgressHero.MakePixelPerfect();

			int equip = 0 ;
			foreach(ChartVO chart_equip in mChartModel.Equips)
			{
				if(chart_equip.state == 1)
				{
					equip += 1;
				}
			}

			mLblEquip.text = equip + "/" + mChartModel.Equips.Count ;
			mLblEquip.MakePixelPerfect();
			mProgressEquip.width = mChartModel.Equips.Count == 0 ? 0 : 120 * equip / mChartModel.Equips.Count ;
			mProgressEquip.MakePixelPerfect();

			int treasure = 0 ;
			foreach(ChartVO chart_treasure in mChartModel.Treasures)
			{
				if(chart_treasure.state == 1)
				{
					treasure += 1;
				}
			}

			mLblTreasure.text = treasure + "/" + mChartModel.Treasures.Count ;
			mLblTreasure.MakePixelPerfect();
			mProgressTreasure.width = mChartModel.Treasures.Count == 0 ? 0 : 120 * treasure / mChartModel.Treasures.Count ;
			mProgressTreasure.MakePixelPerfect();
		}
	}

	private void OnClickItem( string type, object data)
	{
		if( type == "DropSearch")
		{
			ChartVO   mChart  = (ChartVO)data ;

			// Treasures open the in-screen tip panel instead of the drop-source popup.
			if(mChart.dropSearch.major_type == 3)
			{
				mChartTreasureTipController.gameObject.SetActive(true);
			}
			else
			{
				// Any other major type opens the drop-source popup for this item's id.
				ChartDropSearchController.Show(mChart.dropSearch.id);
			}
		}
	}
}
