/*
 * A popup that lists where one item drops and where else it can be obtained. Show builds or reuses
 * a single instance, wraps the item's XmlDropSearch row in a ChartVO and hands it to Data.
 * CommitData parses the row's search_dungeon string into ChartDropSearchVO entries and copies the
 * player's progress from the GetFubenMaxResult reply into each. It also sets the tip and shop
 * buttons from the hero or equipment drop_des, then shows the normal list. The normal and elite
 * buttons refilter the list through CreatData. Picking an entry opens the Dungeon module at that
 * dungeon, and the shop buttons open their matching modules.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChartDropSearchController : UIAutoCommitBehaviour
{
	/// <summary>
	/// Only Show sets this. While it is null, the back and item handlers deactivate the object
	/// instead of calling Close.
	/// </summary>
	private static ChartDropSearchController mInstance = null ;
	private UIListContent mListContent ;
	private ListCollection mListCollection ;
	/// <summary>
	/// Holds all parsed entries, both normal and elite; CreatData copies one type into
	/// mListCollection.
	/// </summary>
	private List<ChartDropSearchVO> mChartDropSearchVOList ;

	private UIButton mBtnBack;
	private UIButton mBtnNormal;
	private UIButton mBtnSpecial;

	private UILabel mLblDesc ;
	private UIButton mBtnStore ;
	private UIButton mBtnShangren;
	private UIButton mBtnBox;
	private UISprite mBtnZahuo ;
	private UISprite mBtnForge;
	private UIButton mBtnRedShop ;
	private UILabel mLblTips;

	private ChartModel mChartModel ;
	private ChartFubenMaxVO mFubenMax ;
	private ActivityModel mActivityModel ;

	protected override void Start ()
	{
		mChartModel = ModelManager.GetModel<ChartModel>();
		// The reply arrives through GetFubenMaxResult and supplies the progress compared against
		// each entry.
		mChartModel.DoGetFubenMax();
		mChartModel.AddObserver("GetFubenMaxResult",OnGetFubenMaxResult);

		mActivityModel = ModelManager.GetModel<ActivityModel>();
		mActivityModel.AddObserver ("activityDiamondToChart", OnGetActivityDiamondToChartResult);

		UISprite mBackground = UnityHelper.GetSprite(transform, "Background") ;
		// The layout follows the screen height. Example: RealHeight 1136 gives a 900 px background
		// at y 568, an inner Bg of 650, and a clip region 620 high centred at -310.
		mBackground.height = (int)Config.RealHeight - 236 ;
		mBackground.transform.localPosition = new Vector3( 0, (int)Config.RealHeight / 2 );

		UISprite mOverlay =  UnityHelper.GetSprite(mBackground, "Overlay");
		mOverlay.transform.localPosition = new Vector3(0,120,0);

		UISprite mBg = UnityHelper.GetSprite(mBackground,"Bg");
		mBg.height = (int)Config.RealHeight - 486;
		
		UIPanel mPanel = UnityHelper.Get<UIPanel>(mBackground, "DropSearchPanel") ;
		Vector4 vector = mPanel.baseClipRegion ;
		vector.w = mBg.height - 30 ;
		vector.y = -vector.w/2 ;
		mPanel.baseClipRegion = vector ;

		mListContent = mPanel.GetComponentInChildren<UIListContent>() ;
		mListContent.itemSize = 170 ;
		mListContent.ItemRenderer = AssetManager.LoadAtModule("ChartDropSearchItemRenderer","Chart");
		mListContent.eventHandler = OnClickSearchItem;

		mListCollection = new ListCollection() ;
		mChartDropSearchVOList = new List<ChartDropSearchVO>() ;

		mBtnBack = UnityHelper.GetButton(mBackground, "BtnBack" );
		// Puts the back button 58 px above the bottom edge of the background.
		mBtnBack.transform.localPosition = new Vector3(0, -mBackground.height + 58, 0 );
		EventDelegate.Add(mBtnBack.onClick,OnClickBack);

		mBtnNormal = UnityHelper.GetButton(mBackground, "BtnNormal");
		EventDelegate.Add(mBtnNormal.onClick,OnClickNormal);

		mBtnSpecial = UnityHelper.GetButton(mBackground, "BtnSpecial");
		EventDelegate.Add(mBtnSpecial.onClick,OnClickSpecial);

		mLblDesc =  UnityHelper.GetLabel(mBackground, "LabelDesc" );
		mLblDesc.transform.localPosition = new Vector3(20, -mBackground.height / 2 + 100,0 );

		mBtnStore = UnityHelper.GetButton(mLblDesc, "BtnStore" );
		EventDelegate.Add(mBtnStore.onClick, OnClickStore);

		mBtnShangren = UnityHelper.GetButton(mLblDesc, "BtnShangren" );
		EventDelegate.Add(mBtnShangren.onClick,OnClickShangren);

		mBtnBox = UnityHelper.GetButton(mLblDesc, "BtnBox" );
		EventDelegate.Add (mBtnBox.onClick , OnClickBox);

		mBtnZahuo = UnityHelper.GetSprite(mLblDesc,"BtnZahuo");
		mBtnForge = UnityHelper.GetSprite(mLblDesc,"BtnForge");
		mLblTips =  UnityHelper.GetLabel(mLblDesc, "Label" );

		mBtnRedShop = UnityHelper.GetButton(mLblDesc ,"BtnRedShop");
		EventDelegate.Add (mBtnRedShop.onClick,OnClickRedShop);

		// base.Start runs only after every widget that CommitData uses has been looked up.
		base.Start ();
	}

	private void OnDestroy()
	{
		if (mChartModel != null) {
			mChartModel.RemoveObserver("GetFubenMaxResult", OnGetFubenMaxResult);
			mActivityModel.RemoveObserver("activityDiamondToChart", OnGetActivityDiamondToChartResult);
			mChartModel = null ;
			mActivityModel = null ;
		}
	}

	private void OnGetFubenMaxResult(object data)
	{
		// Stores the progress that CommitData copies into each entry, then calls InvalidNow.
		mFubenMax = (ChartFubenMaxVO)data ;
		InvalidNow () ;
	}

	private void OnClickStore()
	{
		Close();
		ModuleManager.Show("Shop");
	}
	
	private void OnClickShangren()
	{
		XmlOpenConditions mOpenCon = XmlModel.Get<XmlOpenConditions> ("SecretStore");
		// With no SecretStore open-condition record the click does nothing; otherwise the player's
		// level is checked against open_point.
		if (mOpenCon != null) {
			if (GlobalModel.GetUser ().level >= mOpenCon.open_point) {
				Close ();
				ModuleManager.Show ("SecretStore");
			} else {
				LabelAlert.Show (mOpenCon.point_out, null);
			}
		}
	}

	private void OnClickBox()
	{
		MoreActivityModel mMoreActivityModel = ModelManager.GetModel <MoreActivityModel>();
		mMoreActivityModel.defaultModule = "BoxActivity";
		Close();
		ModuleManager.Show("MoreActivity");
	}

	private void OnClickRedShop()
	{
		// openType 1 is set before the request is sent. The answer comes back through the
		// activityDiamondToChart observer.
		mActivityModel.openType = 1;
		mActivityModel.DoGetDiamondBattleInfoRequest();
	}

	private void OnGetActivityDiamondToChartResult(object data)
	{
		XmlOpenConditions mOpenCon = XmlModel.Get<XmlOpenConditions> ("DiamondBattle");
		DiamondBattleInfoValue mDiamongBattleInfoValue = (DiamondBattleInfoValue)data ;
		// The checks run in order: a positive ctime shows a not-open message, a level below
		// open_point shows the condition text, and otherwise the popup closes and the store opens.
		if (mDiamongBattleInfoValue.ctime > 0) {
			LabelAlert.Show ("紅鑽商店暫未開放", null);
		} else if (GlobalModel.GetUser ().level < mOpenCon.open_point) {
			LabelAlert.Show ("紅鑽商店" + mOpenCon.point_out_desc, null);
		} else {
			Close ();
			ModuleManager.Show ("DiamondBattleStore");
		}
	}

	private void OnClickZahuo()
	{
		MoreActivityModel mMoreActivityModel = ModelManager.GetModel <MoreActivityModel>();
		mMoreActivityModel.defaultModule = "SundriesShop";
		Close();
		ModuleManager.Show("MoreActivity");
	}
	
	private void OnClickSearchItem(string type ,object data)
	{
		if(type =="ClickSearchItem")
		{
			if(mInstance == null)
			{
				gameObject.SetActive(false);
			}
			else
			{
				Close();
			}

			ChartModel mChartModel = ModelManager.GetModel<ChartModel>();
			// Copy keeps the chosen entry on ChartModel; ChartController clears it when destroyed.
			mChartModel.Copy = data;
			ChartDropSearchVO  chart  = (ChartDropSearchVO)data ;
			DungeonModel mDungeonModel = ModelManager.GetModel<DungeonModel>();

			// Normal entries (type 0) open at a dungeon and a stronghold. Elite entries set
			// EliteOpenID and reset NodeId to 0.
			if(chart.type == 0)
			{
				mDungeonModel.OpenID = chart.search_dungeon ;
				mDungeonModel.NodeId = chart.search_stronghold ;
			}
			else
			{
				mDungeonModel.EliteOpenID =  chart.search_dungeon;
				mDungeonModel.NodeId = 0 ;
			}

			ModuleManager.Show("Dungeon");
		}
	}

	private void OnClickNormal()
	{
		AudioManager.PlayButtonSound();
		CreatData(0);
	}

	private void OnClickSpecial()
	{
		AudioManager.PlayButtonSound();
		CreatData(1);
	}

	private void OnClickBack()
	{
		AudioManager.PlayButtonSound();
		if(mInstance == null)
		{
			gameObject.SetActive(false);
		}
		else
		{
			Close();
		}
	}

	private object mData;

	public object Data 
	{
		set {
			mData = value ;
		}
	}

	/// <summary>
	/// Shows one type of entry, 0 for normal and 1 for elite, and disables that type's button so it
	/// reads as the current selection.
	/// </summary>
	private void CreatData( int type )
	{
		mListCollection.Clear() ;
		mBtnNormal.isEnabled = true;
		mBtnSpecial.isEnabled = true;

		foreach(ChartDropSearchVO  v in mChartDropSearchVOList)
		{
			if(v.type == type)
			{
				mListCollection.Add(v);
			}
		}

		mListContent.DataProvider = mListCollection ;

		// The description label is hidden and emptied each time and only shows a no-drop message
		// when the chosen type has no entries. The shop buttons and tip label were looked up under
		// it, so they share its visibility.
		mLblDesc.gameObject.SetActive(false);
		mLblDesc.text = string.Empty;

		if( mListCollection.Count <= 0)
		{
			mLblDesc.gameObject.SetActive(true);
			if( type == 0 )
			{
				mLblDesc.text = "暫不由普通副本掉落！";
			}
			else
			{
				mLblDesc.text = "暫不由精英副本掉落！";
			}

		}

		mLblDesc.MakePixelPerfect();

		if( type == 0)
		{
			mBtnNormal.isEnabled = false;
		}
		else
		{
			mBtnSpecial.isEnabled = false;
		}
	}

	protected override void CommitData()
	{
		base.CommitData();

		if( mData != null)
		{
			// Every shop button is hidden first; the drop_des checks below switch on only the ones
			// that apply.
			mBtnStore.gameObject.SetActive(false);
			mBtnShangren.gameObject.SetActive(false);
			mBtnBox.gameObject.SetActive(false);
			mBtnZahuo.gameObject.SetActive(false);
			mBtnForge.gameObject.SetActive(false);
			mBtnRedShop.gameObject.SetActive(false);

			ChartVO  v = (ChartVO)mData;

			mChartDropSearchVOList.Clear();
			// search_dungeon holds entries split by '|'. Each entry is a comma list of type,
			// dungeon and, for type 0 only, stronghold. Example: "0,3,12|1,5" gives a normal entry
			// for dungeon 3 at stronghold 12 and an elite entry for dungeon 5.
			if (v.dropSearch.search_dungeon != string.Empty) {

				string[] dungeon = v.dropSearch.search_dungeon.Split('|');
				for (int i = 0; i < dungeon.Length; i++) {
					string[] dunge = dungeon [i].Split(',');

					ChartDropSearchVO chartDropSearchVO = new ChartDropSearchVO();
					chartDropSearchVO.type = int.Parse(dunge [0]);

					chartDropSearchVO.search_dungeon = int.Parse(dunge [1]);
					if (chartDropSearchVO.type == 0) {
						chartDropSearchVO.search_stronghold = int.Parse(dunge [2]);
					}

					// mFubenMax is only set once the progress reply has arrived; until then these
					// fields keep their defaults.
					if (mFubenMax != null) {
						chartDropSearchVO.max_strong = mFubenMax.strong_id;
						chartDropSearchVO.elite = mFubenMax.elite;
					}
					mChartDropSearchVOList.Add(chartDropSearchVO);
				}
			}
				
			// Heroes (major_type 7) and equipment (major_type 1) read drop_des from their own XML
			// tables. Here drop_des 1 shows two buttons, and values 2 to 4 go through
			// OnSetLabelDesc. Other major types leave all shop buttons hidden.
			if(v.dropSearch.major_type == 7)
			{
				XmlHero xmlHero = XmlModel.Get<XmlHero>(v.dropSearch.id);
				if(xmlHero.drop_des == 1)
				{
					mBtnStore.gameObject.SetActive(true);
					mBtnShangren.gameObject.SetActive(true);
					mLblTips.text = "可在商城中招募獲得或在神祕商店中兌換獲得";
				}
				OnSetLabelDesc(xmlHero.drop_des);
			}

			if(v.dropSearch.major_type == 1)
			{
				XmlItemArm xmlItemArm = XmlModel.Get<XmlItemArm>(v.dropSearch.id);
				if(xmlItemArm.drop_des == 1)
				{
					mBtnBox.gameObject.SetActive(true);
					mBtnShangren.gameObject.SetActive(true);
					mLblTips.text = "可通過開啟黃金寶箱獲得或在神祕商店中兌換獲得";
				}
				OnSetLabelDesc(xmlItemArm.drop_des);
			}

			mLblTips.MakePixelPerfect();
			// The popup opens on the normal list.
			CreatData(0);
		}
	}

	/// <summary>
	/// Maps drop_des 2, 3 and 4 to the red shop, activity and forge buttons, each with a matching
	/// tip. Other values change nothing.
	/// </summary>
	private void OnSetLabelDesc(int drop_des)
	{
		if(drop_des == 2)
		{
			mBtnRedShop.gameObject.SetActive(true);
			mLblTips.text = "可在紅鑽商城中兌換獲得";
		}

		if(drop_des == 3)
		{
			mBtnZahuo.gameObject.SetActive(true);
			mLblTips.text = "可在精彩活動中獲得\n詳情請留意精彩活動公告";
		}

		if(drop_des == 4)
		{
			mBtnForge.gameObject.SetActive(true);
			mLblTips.text = "可在60級開放的鍛造功能中鍛造獲得";
		}
	}

	/// <summary>
	/// Creates the popup on first use and reuses it afterwards. Each call replaces its data with
	/// the drop-search row for id and copies if_god from the hero table when the id is also a hero.
	/// </summary>
	public static ChartDropSearchController Show(int id)
	{
		if(mInstance == null)
		{
			GameObject mPrefab = AssetManager.LoadAtModule("DropSearchCanvas","Chart");
			GameObject go =  GameObject.Instantiate(mPrefab) as GameObject;
			mInstance = go.GetComponent<ChartDropSearchController>();
			mInstance.Open() ;
		}

		ChartVO chart = new ChartVO();
		chart.dropSearch = XmlModel.Get<XmlDropSearch>(id);

		XmlHero mHero = XmlModel.Get<XmlHero>(id);
		if (mHero != null) {

			chart.dropSearch.if_god = mHero.if_god;
		}
		mInstance.Data = chart ;

		return mInstance;
	}

	public void Open()
	{
		PopupManager.AddPopup(gameObject, false, false, null);
	}

	public void Close()
	{
		PopupManager.RemovePopup(gameObject, true);
	}

}
