/*
 * Controller for the single-player arena's post-fight screen. It shows attacker (akinfo, left)
 * against defender (dfinfo, right), both read from FightingModel.mFightingInfoVO. Start finds the
 * widgets, wires buttons and model observers, then calls initData, which requests a redraw through
 * InvalidNow once info exists. CommitData fills both players, the countdown, progress bar, items,
 * bonuses, rewards and auto toggle. A one-second timer counts ttime down; at zero it asks the
 * model to reload, and the "FightingInitResult" observer leads back to initData. OnDestroy removes
 * the observers and the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// 界面控制器 - 单人竞技场 - 战斗结束界面
/// </summary>
public class FightingAfterController : UIScriptBehaviour
{
	
	/// <summary>
	/// Buys or rerolls the left player's attribute bonus; the label and cost icon below are set by
	/// SetAddState.
	/// </summary>
	private UIButton getFightAddBtn;					//获取属性加成按钮
	private UILabel getFightAddLabel;					//战力加成的文本控件
	private UISprite iconSprite;						//消耗品icon
	private UILabel iconLabel;							//消耗品数量
	
	private UIScrollView leftChipScrollView;			//左边道具列表
	private UIScrollView rightChipScrollView;			//右边道具列表
	private UIListContent mLeftChipListContent;
	private UIListContent mRightChipListContent;
	
	private UISprite leftHeadBorder;					//左边头像边框
	private UISprite leftHeadIcon;						//左边头像
	private UILabel leftHeadName;						//左边玩家名称
	private UILabel leftAddLabel;						//左边加成属性
	
	private UISprite rightHeadBorder;					//右边头像边框
	private UISprite rightHeadIcon;						//右边头像
	private UILabel rightHeadName;						//右边玩家名称
	private UILabel rightAddLabel;						//右边加成属性
	
	private UILabel leftFightNumLabel;					//左边玩家战力
	private UILabel rightFightNumLabel;					//右边玩家战力
	
	private UISprite leftPoint;							//左边插小红旗
	private UISprite rightPoint;						//右边插红旗
	private UISprite leftMan;							//左边人的图标
	private UISprite rightMan;							//右边人的图标
	private UISprite progress;							//进度条
	
	private UILabel todayWinLabel;						//今日胜场
	private UILabel nextTimeLabel;						//下一场时间
	private UIButton todayFightButton;					//主公自动
	
	private UIScrollView scrollView;					//列表容器
	private GameObject fightingTodayInfoWinGO;			//今日战报
	private GameObject fightingTodayDescWinGO;			//今日战报
	
	private UIListContent mListContent;					//战斗获取列表
	
	private UIButton descButton;						//查看描述按钮
	private UIButton lootButton;						//查看战报按钮
	
	/// <summary>
	/// Mirrors info.auto, where 1 means checked; it is set in CommitData and OnFightingAutoResult.
	/// </summary>
	private UIToggle mToggle;							//主工是否自动战斗
	
	//属性
	private FightingModel mModel;//model
	/// <summary>
	/// Local countdown copied from info.ttime and decremented once a second by
	/// StarMopUpTimerHandler.
	/// </summary>
	private int ttime;//剩余时间，秒
	
	//量变为质变的时间
	private float[] stateTime = new float[]{43200f,21600f,14400f};
	
	//---------------------------------------------------
	protected override void Start()
	{
		// Order matters: initEvent needs the widgets found by initView, and initData needs the
		// mModel that initEvent sets.
		initView();
		initEvent();
		initData();
		base.Start();
	}
	
	//init view
	private void initView()
	{
		getFightAddBtn = UnityHelper.GetButton(transform, "FightingMain/Background/GetFightAdd");
		getFightAddLabel = UnityHelper.GetLabel(transform, "FightingMain/Background/GetFightAdd/GetFightAddLabel");
		iconSprite = UnityHelper.GetSprite(transform, "FightingMain/Background/GetFightAdd/Icon");
		iconLabel = UnityHelper.GetLabel(transform, "FightingMain/Background/GetFightAdd/Icon/IconLabel");
		
		leftChipScrollView = UnityHelper.Get<UIScrollView>(transform, "FightingInfo/Left/LeftChip/ScrollView");
		rightChipScrollView = UnityHelper.Get<UIScrollView>(transform, "FightingInfo/Right/RightChip/ScrollView");
		
		leftHeadBorder = UnityHelper.GetSprite(transform, "FightingInfo/Left/LeftHead/Border");
		leftHeadIcon = UnityHelper.GetSprite(transform, "FightingInfo/Left/LeftHead/Icon");
		leftHeadName = UnityHelper.GetLabel(transform, "FightingInfo/Left/LeftHead/Name/NameLabel");
		leftAddLabel = UnityHelper.GetLabel(transform, "FightingInfo/Left/LeftAddLabel");
		
		rightHeadBorder = UnityHelper.GetSprite(transform, "FightingInfo/Right/RightHead/Border");
		rightHeadIcon = UnityHelper.GetSprite(transform, "FightingInfo/Right/RightHead/Icon");
		rightHeadName = UnityHelper.GetLabel(transform, "FightingInfo/Right/RightHead/Name/NameLabel");
		rightAddLabel = UnityHelper.GetLabel(transform, "FightingInfo/Right/RightAddLabel");
		
		leftFightNumLabel = UnityHelper.GetLabel(transform,"FightingMain/Background/Left/LeftFightNum/LeftFightNumLabel");
		rightFightNumLabel = UnityHelper.GetLabel(transform,"FightingMain/Background/Right/RightFightNum/RightFightNumLabel");
		
		leftPoint = UnityHelper.GetSprite(transform, "FightingMain/Background/Progress/LeftPoint");
		rightPoint = UnityHelper.GetSprite(transform, "FightingMain/Background/Progress/RightPoint");
		leftMan = UnityHelper.GetSprite(transform, "FightingMain/Background/Progress/LeftMan");
		rightMan = UnityHelper.GetSprite(transform, "FightingMain/Background/Progress/RightMan");
		progress = UnityHelper.GetSprite(transform, "FightingMain/Background/Progress/Foreground");
		
		todayWinLabel = UnityHelper.GetLabel(transform, "FightingMain/Background/TodayWinLabel");
		nextTimeLabel = UnityHelper.GetLabel(transform, "FightingMain/Background/NextTimeLabel");
		todayFightButton = UnityHelper.GetButton(transform, "FightingMain/Background/TodayFightButton");
		
		scrollView = UnityHelper.Get<UIScrollView>(transform, "FightingReward/ScrollView");
		
		descButton = UnityHelper.GetButton(transform, "FightingReward/DescButton");
		lootButton = UnityHelper.GetButton(transform, "FightingReward/LootButton");
		
		// Reward rows are drawn by FightingBoxItemRenderer and item lists by GoodsItemRenderer;
		// each list content sits under its scroll view.
		mListContent = scrollView.GetComponentInChildren<UIListContent>();	
		mListContent.ItemRenderer = AssetManager.LoadAtModule("FightingBoxItemRenderer","Fighting");
		
		mLeftChipListContent = leftChipScrollView.GetComponentInChildren<UIListContent>();
		mLeftChipListContent.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
		
		mRightChipListContent = rightChipScrollView.GetComponentInChildren<UIListContent>();
		mRightChipListContent.ItemRenderer = AssetManager.LoadAtControls("GoodsItemRenderer");
		
		mToggle = UnityHelper.Get<UIToggle>(todayFightButton,"CheckBox");
	}
	
	//init Button event
	private void initEvent()
	{
		UIEventListener.Get(leftHeadIcon.gameObject).onClick = OnCheckLeftUser;
		UIEventListener.Get(rightHeadIcon.gameObject).onClick = OnCheckRightUser;
		
		EventDelegate.Add (getFightAddBtn.onClick, OnGetFightAdd);
		EventDelegate.Add (todayFightButton.onClick, OnTodayFight);
		EventDelegate.Add (descButton.onClick, OnLookDesc);
		EventDelegate.Add (lootButton.onClick, OnLookLootInfo);
		
		//MVC
		mModel = ModelManager.GetModel<FightingModel>();
		//初始化 战斗信息
		mModel.AddObserver("FightingInitResult" , initData);
		//获取加成信息
		mModel.AddObserver("FightingAddResult" , OnFightingAddResult);
		
		// All three observers are removed in OnDestroy; adding an observer here needs a matching
		// removal there.
		mModel.AddObserver("fighting_auto_result" , OnFightingAutoResult);
	}
	
	private void OnFightingAutoResult(object data)
	{
		// Any value other than 1 unchecks the toggle.
		if(mModel.mFightingInfoVO.info.auto == 1)
		{
			mToggle.value = true;
		}
		else
		{
			mToggle.value = false;
		}
	}
	
	//init data
	private void initData(object data = null)
	{
		// Called at start with no argument and again on "FightingInitResult"; the data argument is
		// ignored. Nothing is drawn until the model holds info.
		if(mModel.mFightingInfoVO != null)
		{
			InvalidNow();
		}
	}
	
	//领取战斗加成-------------------------------------------------------------------------
	private void OnGetFightAdd()
	{
		// A negative ttime means the day's fights are over, matching the label CommitData shows.
		if(mModel.mFightingInfoVO.info.ttime < 0)
		{
			LabelAlert.Show("今天的戰鬥已結束，無法獲得屬性加成！");
			return;
		}
		if(mModel != null)
		{
			mModel.DoInitializeFightingAdd();
		}
	}
	
	//显示左方道具
	private void OnShowLeftChip()
	{
		// An empty chip array skips the update, so the list keeps whatever DataProvider it already
		// had.
		if(mModel.mFightingInfoVO.info.akinfo.chip.Length >0)
		{
			List<object> leftItemVOList = new List<object>();
			for (int i = 0; i < mModel.mFightingInfoVO.info.akinfo.chip.Length; i++)
			{
				// Each entry is converted by ToValueByBID before being listed.
				leftItemVOList.Add(mModel.mFightingInfoVO.info.akinfo.chip[i].ToValueByBID());
			}
			ListCollection itemList = new ListCollection();
			foreach (object vo in leftItemVOList)
			{
				itemList.Add(vo);
			}
			
			mLeftChipListContent.DataProvider = itemList;
		}
	}
	
	//显示右方道具
	private void OnShowRightChip()
	{
		// Mirror of OnShowLeftChip for the defender's items.
		if(mModel.mFightingInfoVO.info.dfinfo.chip.Length >0)
		{
			List<object> rightItemVOList = new List<object>();
			for (int i = 0; i < mModel.mFightingInfoVO.info.dfinfo.chip.Length; i++)
			{
				rightItemVOList.Add(mModel.mFightingInfoVO.info.dfinfo.chip[i].ToValueByBID());
			}
			ListCollection itemList = new ListCollection();
			foreach (object vo in rightItemVOList)
			{
				itemList.Add(vo);
			}
			
			mRightChipListContent.DataProvider = itemList;
		}
	}
	
	//主公自动战斗-------------------------------------------------------------------------
	private void OnTodayFight()
	{
		//主公战斗
		mModel.DoAutoFightRequest();
	}
	
	//关闭战斗日志------------------------------------------------------------------------
	private void fightingTodayInfoWinCloseHandler()
	{
		if(fightingTodayInfoWinGO != null)
		{
			Destroy(fightingTodayInfoWinGO);
			fightingTodayInfoWinGO = null;
		}
	}
	
	//查看描述信息-------------------------------------------------------------------------
	private void OnLookDesc()
	{
		// The description window is parented beside this screen and is not stored in a field, so
		// this controller never closes it.
		GameObject _listGO = AssetManager.LoadAtModule("FightingDescription","Fighting");
		GameObject _listItemGO = Instantiate(_listGO) as GameObject;
		_listItemGO.transform.parent = transform.parent;
		_listItemGO.transform.localScale = Vector3.one;
		_listItemGO.transform.localPosition = new Vector3(0f, 0f, 0f);
	}
	
	//查看战利信息-------------------------------------------------------------------------
	private void OnLookLootInfo()
	{
		// A null or empty battle list means no fights yet today, so only an alert is shown.
		if(mModel.mFightingBattleListContent == null || mModel.mFightingBattleListContent.Count <= 0)
		{
			LabelAlert.Show("您今天還沒有戰鬥過喲！");
			return;
		}
		
		// Only one log window is open at a time; its close handler destroys it and clears the
		// field so the next click can reopen it.
		if(fightingTodayInfoWinGO == null)
		{
			GameObject _listGO = AssetManager.LoadAtModule("FightingTodayInfoWin","Fighting");
			fightingTodayInfoWinGO = Instantiate(_listGO) as GameObject;
			fightingTodayInfoWinGO.transform.parent = transform;
			fightingTodayInfoWinGO.transform.localScale = Vector3.one;
			FightingTodayInfoWin _fightingTodayInfoWin = fightingTodayInfoWinGO.GetComponent<FightingTodayInfoWin>() as FightingTodayInfoWin;
			_fightingTodayInfoWin.closeEventHandler = fightingTodayInfoWinCloseHandler;
		}
	}
	
	//关闭战斗描述-------------------------------------------------------------
	private void fightingTodayDescWinCloseHandler()
	{
		if(fightingTodayDescWinGO != null)
		{
			Destroy(fightingTodayDescWinGO);
			fightingTodayDescWinGO = null;
		}
	}
	
	//查看左边玩家
    void OnCheckLeftUser(GameObject go) 
	{
		Logger.Log("檢視左邊玩家資訊");
		// A userid of 0 or less opens no formation popup.
		if(mModel.mFightingInfoVO.info.akinfo.info.userid > 0)
		{
			CheckFormationPopup.Show(mModel.mFightingInfoVO.info.akinfo.info.userid);
		}
    }
	
	//查看右边玩家
    void OnCheckRightUser(GameObject go) 
	{
		Logger.Log("檢視右邊玩家資訊");
		if(mModel.mFightingInfoVO.info.dfinfo.info.userid > 0)
		{
			CheckFormationPopup.Show(mModel.mFightingInfoVO.info.dfinfo.info.userid);
		}
    }
	
	//获取属性加成
	private void OnFightingAddResult( object data )
	{
		// Only the left bonus and the buy button are refreshed; the right side keeps its earlier
		// display.
		SetLeftAddData();
		SetAddState();
	}
	
	//业务逻辑处理
	protected override void CommitData()
	{
		// Head icons come from the HeadIcon atlas, and frames and the cost icons from the Controls
		// atlas.
		GameObject headIconPrefab = AssetManager.LoadAtCommon("HeadIcon");
		GameObject controlsPrefab = AssetManager.LoadAtCommon("Controls");
		UIAtlas headAtlas = headIconPrefab.GetComponent<UIAtlas>() as UIAtlas;
		UIAtlas atlas = controlsPrefab.GetComponent<UIAtlas>() as UIAtlas;
		
		//左侧玩家信息
		//英雄配置数据
		XmlHero _xmlHeroLeft = XmlModel.Get<XmlHero>(mModel.mFightingInfoVO.info.akinfo.info.heroid);
		// A missing left hero config stops the whole redraw, leaving every widget below unchanged.
		if(_xmlHeroLeft == null)
		{
			return;
		}
		leftHeadBorder.atlas = atlas;
		// The frame sprite is named by hero quality; quality 3 gives "hero_frame_3".
		leftHeadBorder.spriteName = "hero_frame_" + _xmlHeroLeft.quality;
		leftHeadIcon.atlas = headAtlas;
		leftHeadIcon.spriteName = _xmlHeroLeft.head_icon;
		//玩家昵称
		leftHeadName.text = mModel.mFightingInfoVO.info.akinfo.info.nickname;
		leftFightNumLabel.text = mModel.mFightingInfoVO.info.akinfo.info.power.ToString();
		
		//右方玩家信息
		XmlHero _xmlHeroRight = XmlModel.Get<XmlHero>(mModel.mFightingInfoVO.info.dfinfo.info.heroid);
		rightHeadBorder.atlas = atlas;
		rightHeadBorder.spriteName = "hero_frame_" + _xmlHeroRight.quality;
		rightHeadIcon.atlas = headAtlas;
		rightHeadIcon.spriteName = _xmlHeroRight.head_icon;
		//玩家昵称
		rightHeadName.text = mModel.mFightingInfoVO.info.dfinfo.info.nickname;
		rightFightNumLabel.text = mModel.mFightingInfoVO.info.dfinfo.info.power.ToString();
		
		
		//今日胜场
		todayWinLabel.text = "[ffff00]今日勝場：[00ff00]" + mModel.mFightingInfoVO.info.win + "[ffff00]場";
		
		//距离下一场战斗
		if(mModel.mFightingInfoVO.info.ttime > 0)
		{
			nextTimeLabel.text = "距離下一場戰鬥：\n" + TimeHelper.GetString(mModel.mFightingInfoVO.info.ttime);
			StarMopUpTimer();
			StarProgress();
		}
		else if(mModel.mFightingInfoVO.info.ttime < 0)
		{
			nextTimeLabel.text = "當天戰鬥已結束";
		}
		else
		{
			nextTimeLabel.text = "正在戰鬥中...";
		}
		
		//显示左右道具
		OnShowLeftChip();
		OnShowRightChip();
		
		//显示玩家的加成信息
		SetLeftAddData();
		SetRightAddData();
		
		//初始化加成状态
		SetAddState();
		
		//奖励部分
		SetReward();
		
		// Same mapping as OnFightingAutoResult: 1 checks the toggle.
		if(mModel.mFightingInfoVO.info.auto == 1)
		{
			mToggle.value = true;
		}
		else
		{
			mToggle.value = false;
		}
	}
	
	//量变为质变的时间
	private void StarMopUpTimer()
	{
		// The handler is removed before it is added, so repeated CommitData calls keep a single
		// one-second ticker.
		ttime = mModel.mFightingInfoVO.info.ttime;
		UpdateManager.GetInstance().RemoveTimerHandler(StarMopUpTimerHandler);
		UpdateManager.GetInstance().AddTimerHandler(StarMopUpTimerHandler, 1f, -1);
		
	}
	
	private void StarMopUpTimerHandler()
	{
		// Example: with ttime 2, the ticks show 1 and then 0, and the next tick stops the timer
		// and reloads.
		if(ttime > 0)
		{
			ttime --;
			nextTimeLabel.text = "距離下一場戰鬥：\n" + TimeHelper.GetString(ttime);
		}
		else
		{
			StopMopUpTimer();
		}
	}
	
	private void StopMopUpTimer()
	{
		// Stops ticking and asks the model to reload; initData is registered for
		// "FightingInitResult", so a reply redraws the screen.
		UpdateManager.GetInstance().RemoveTimerHandler(StarMopUpTimerHandler);
		nextTimeLabel.text = "正在戰鬥中...";
		if(mModel != null)
		{
			mModel.DoInitializeFighting(0);
		}
	}
	
	//显示左边加成状态
	private void SetLeftAddData()
	{
		// The label is shown only for a non-null attribute with a type greater than 0; otherwise
		// it is hidden.
		if(mModel.mFightingInfoVO.info.akinfo.attribute != null && mModel.mFightingInfoVO.info.akinfo.attribute.type > 0)
		{
			leftAddLabel.gameObject.SetActive(true);
			FightingAttributeVO voTemp = mModel.mFightingInfoVO.info.akinfo.attribute;
			XmlNumericBaseCell _xmlLeft = XmlModel.Get<XmlNumericBaseCell>(voTemp.type);
			// num_type 2 marks a percentage: value 5 shows "+5%" followed by the display text, and
			// other types show "+5" followed by the display text.
			if(_xmlLeft.num_type == 2)
			{ 
				leftAddLabel.text = "額外加成：+" + voTemp.value + "%" + _xmlLeft.display;
			}
			else
			{ 
				leftAddLabel.text = "額外加成：+" + voTemp.value + _xmlLeft.display;
			}
			
		}
		else
		{
			leftAddLabel.gameObject.SetActive(false);
		}
	}
	
	//显示右边加成状态
	private void SetRightAddData()
	{
		if(mModel.mFightingInfoVO.info.dfinfo.attribute != null && mModel.mFightingInfoVO.info.dfinfo.attribute.type > 0)
		{
			rightAddLabel.gameObject.SetActive(true);
			FightingAttributeVO voTemp2 = mModel.mFightingInfoVO.info.dfinfo.attribute;
			XmlNumericBaseCell _xmlRight = XmlModel.Get<XmlNumericBaseCell>(voTemp2.type);
			if(_xmlRight.num_type == 2)
			{ 
				rightAddLabel.text = "額外加成：+" + voTemp2.value + "%" + _xmlRight.display;
			}
			else
			{ 
				rightAddLabel.text = "額外加成：+" + voTemp2.value + _xmlRight.display;
			}	
		}
		else
		{
			rightAddLabel.gameObject.SetActive(false);
		}
	}
	
	//初始化加成状态
	private void SetAddState()
	{
		// costnum greater than 0 means a bonus was already taken, so the button offers a refresh
		// and shows its cost.
		if(mModel.mFightingInfoVO.info.akinfo.costnum > 0)
		{
			getFightAddLabel.text = "重新整理加成";
			// The label moves up to make room for the cost icon beneath it.
			getFightAddLabel.transform.localPosition = new Vector3(0, 14, 0);
			
			// The next cost row is costnum+1; for example, costnum 2 reads row 3. Past the last
			// configured row, the last row is reused.
			XmlFightdayAttribute _xml = XmlModel.Get<XmlFightdayAttribute>(mModel.mFightingInfoVO.info.akinfo.costnum+1);
			if(_xml == null)
			{
				List<XmlFightdayAttribute> _xmlList = XmlModel.GetAll<XmlFightdayAttribute>();
				_xml = _xmlList[_xmlList.Count-1];
			}
			iconSprite.gameObject.SetActive(true);
			
			ItemValue _itemValue = mModel.GetResourceValue(_xml.cost);
			// Resource 99901 shows the coin_silver sprite and 99902 the gold sprite. Any other
			// cost falls back to the plain "獲取加成" button with no icon.
			if(_itemValue.id == 99901)
			{
				iconSprite.spriteName = "coin_silver";
				iconSprite.transform.localPosition = new Vector3(-37, -13, 0);
				iconLabel.text = _itemValue.count.ToString();
			}
			else if(_itemValue.id == 99902)
			{
				iconSprite.spriteName = "gold";
				iconSprite.transform.localPosition = new Vector3(-19, -13, 0);
				iconLabel.text = _itemValue.count.ToString();
			}
			else
			{
				getFightAddLabel.text = "獲取加成";
				getFightAddLabel.transform.localPosition = new Vector3(0, 0, 0);
				iconSprite.gameObject.SetActive(false);
			}
		}
		else
		{
			getFightAddLabel.text = "獲取加成";
			getFightAddLabel.transform.localPosition = new Vector3(0, 0, 0);
			iconSprite.gameObject.SetActive(false);
		}
	}
	
	//初始化进度条
	private void StarProgress()
	{
		if(mModel.mFightingInfoVO.info.tact > 0)
		{
			// The ratio is remaining time over the stage length chosen by tact (1 to 3). For
			// example, tact 2 with ttime 10800 gives 10800/21600 = 0.5: the bar is 250 wide, the
			// flags sit at x ±125, and the figures at x ±175.
			float remainRatio = ((float)mModel.mFightingInfoVO.info.ttime)/(float)stateTime[mModel.mFightingInfoVO.info.tact-1];
			// A tact of 0 skips this block, so the bar keeps its previous width.
			progress.width = (int)(500.0f*remainRatio);
			
			leftPoint.transform.localPosition = new Vector3(-250.0f*remainRatio, -80f, 0);
			leftMan.transform.localPosition = new Vector3(-150.0f*remainRatio-100f, 15f, 0);
			
			rightPoint.transform.localPosition = new Vector3(250.0f*remainRatio, -80f, 0);
			rightMan.transform.localPosition = new Vector3(150.0f*remainRatio+100f, 15f, 0);
		}
	}
	
	/**------------------------奖励部分-----------------------**/
	private void SetReward()
	{
		// Every XmlFightDayAward row is listed in config order, one row per
		// FightingBoxItemRenderer.
		List<XmlFightDayAward> voArray = XmlModel.GetAll<XmlFightDayAward>();
		
		int _len = voArray.Count;
		ListCollection itemList = new ListCollection();
		
		for(int i = 0; i < _len; i ++)
		{
			itemList.Add(voArray[i]);
		}
		
		mListContent.DataProvider = itemList;
	}	
	
	void OnDestroy()
	{
		if(mModel != null)
		{
			//初始化 战斗信息
			mModel.RemoveObserver("FightingInitResult" , initData);
			//获取加成信息
			mModel.RemoveObserver("FightingAddResult" , OnFightingAddResult);
			mModel.RemoveObserver("fighting_auto_result" , OnFightingAutoResult);
		}
		// Removing the handler here is harmless even if the countdown never started.
		UpdateManager.GetInstance().RemoveTimerHandler(StarMopUpTimerHandler);
	}
}
