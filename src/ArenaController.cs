/*
 * Runs the arena screen: three tabs (challenge, ranking, exchange) share one scrolling list.
 * Choosing a tab asks ArenaModel for data and swaps the list's item renderer. The model's
 * notifications then fill the list and show the matching info panel. Row events come through
 * OnTriggerEvent, which starts fights, refreshes the challenge list or sends exchange requests,
 * either straight away for one unit or through the quantity window. A won fight that raises the
 * rank plays a win effect. A one-second timer counts down to the daily reward time.
 */
using UnityEngine;
using System;

public class ArenaController : Controller
{
	/// <summary>
	/// Values for ArenaModel.ShowType: the tab to open ("1" ranking, "2" exchange).
	/// </summary>
	public class ShowType
	{
		public const string Shop = "2";
	}

	public UIPanel arenaInfo;	//竞技场页签信息布局
	public UIPanel rankInfo;	//排行榜页签信息布局
	public UIPanel exchangeInfo;	//兑换页签信息布局

	public UIPanel panel;		//滚动布局容器的
	public UIToggle tabArena;	//竞技场页签
	public UIToggle tabExchange;//兑换页签
	public UIToggle tabRank;	//排行榜页签

	public UILabel curRankNum;
	public UILabel nextLabel;	//下次挑战英雄恢复比例
	public UIButton timeBtn;	//倒计时
	public UILabel getRewardTime;	//领取奖励倒计时时间
	public UIButton closeBtn;

	public UILabel reputationNum;	//挑战信息的声望

	public UILabel enduranceNum;	//耐力
	public UILabel silverNum;	//银币
	public UILabel goldNum;		//金币

	public UILabel rankRankNum;	//排行榜排名
	public UILabel exchangeReputationNum;	//兑换声望数量
	public UILabel exchangeBadgeNum;		//兑换徽章数量

	private ArenaModel mModel;
	private GlobalModel mGlobalModel;
	private UIListContent mListContent;
	private UIToggle mSelectTab;				//当前选中的页签
	private DateTime mNowTime;					//当前时间
	private DateTime mToTime;					//目标时间
	/// <summary>
	/// Per-unit costs of the pending exchange. OnTriggerEvent sets them before sending the request,
	/// OnExchangeGoodsResult uses them to deduct the spent balance locally, and it and
	/// OnExchangeFail reset them to 0.
	/// </summary>
	private int mRedeemReputationNum;			//兑换声望数量
	private int mExchangeBadgeNum;				//兑换徽章数量
	/// <summary>
	/// Units in the pending exchange; OnExchangeGoodsResult multiplies the per-unit costs by this
	/// value.
	/// </summary>
	private int mExChangeNum;					//当前兑换数量
	/// <summary>
	/// Exchange rows from the latest exchange list. OnExchangeGoodsResult searches it to lower a
	/// row's remaining count.
	/// </summary>
	private ListCollection mListCollection;		//兑换展示集合
	private ArenaChangeWindowController mArenaChangeController;

	/// <summary>
	/// Row the player last chose to fight. OnChangeMyRank reads it when deciding whether to play
	/// the win effect.
	/// </summary>
	private UIArenaItemRenderer mArenaTargetItem;//记录点击的item
	private UIArenaItemRenderer mArenaNowItem;//记录当前的item;
	/// <summary>
	/// The player's own row in the challenge list, found by user id in OnChallengeList.
	/// </summary>
	private ArenaDefianterInfoValue mAreanNowItemValue;
	private UIListScrollView mListScrollView;
	private UIScriptBehaviour mArenaWinEffect;

	/// <summary>
	/// Reward popup found and hidden by OnHideArenaRank. It is shown again once the win effect
	/// finishes.
	/// </summary>
	private GameObject rewardGo;//记录奖励界面
	/// <summary>
	/// True until the first "mark_my_rank" event, so the entry effect plays only once per Start.
	/// </summary>
	private bool mIsFirstEnrty=true;

	protected override void Start()
	{
		// Created before any list arrives so that OnExchangeList can call Clear on it the first
		// time.
		mListCollection = new ListCollection();
		InitializeData();
		
		mAreanNowItemValue = new ArenaDefianterInfoValue();

		mListContent = panel.GetComponentInChildren<UIListContent>();
		mListContent.eventHandler = OnTriggerEvent;
		mListScrollView = panel.GetComponentInChildren<UIListScrollView>();

		//竞技场消息映射
		mModel = ModelManager.GetModel<ArenaModel>();
		mModel.AddObserver("Get_challenge_list_succ", OnChallengeList);
		mModel.AddObserver("Get_rank_list_succ", OnRnakList);
		mModel.AddObserver("Get_exchange_list_succ", OnExchangeList);
		mModel.AddObserver("Update_area_user", OnUpdateUser);
		mModel.AddObserver("change_my_rank", OnChangeMyRank);
		mModel.AddObserver("hide_arena_rank", OnHideArenaRank);
		mModel.AddObserver("exchange_fail", OnExchangeFail);
		mModel.AddObserver("ExchangeGoodsResult", OnExchangeGoodsResult);
        nextLabel.text = "[FFFF00]挑戰方可獲得20%暴擊傷害加成[-]";
		mGlobalModel=ModelManager.GetModel<GlobalModel>();
		mGlobalModel.AddObserver("UpdateUserAfter", OnUpdateUser);
		EventDelegate.Add(closeBtn.onClick,OnClose);
		EventDelegate.Add(tabArena.onChange,OnTab);
		EventDelegate.Add(tabExchange.onChange,OnTab);
		EventDelegate.Add(tabRank.onChange,OnTab);
		EventDelegate.Add(timeBtn.onClick,OnTimeClick);
		
		// The countdown target is the next 22:00 local time. At 21:30 it is 22:00 today; at 23:10
		// it is 22:00 tomorrow. TimerHander counts from mNowTime to it.
		mNowTime = DateTime.Now;
		if (mNowTime.Hour >= 22 )
		{
			mToTime = mNowTime.Date.AddDays(1).AddHours(22);

		}else{
			mToTime = new DateTime(mNowTime.Year,mNowTime.Month,mNowTime.Day,22,0,0);
		}
		
		mIsFirstEnrty=true;
		
		// Selecting a tab raises the toggle's onChange, so this is what sends the first list
		// request.
		StartOpenType();
		
		base.Start();
	}

	//处理兑换信息
	void OnExchangeGoodsResult(object data)
	{
		ASObject result = data as ASObject;
		int exid = (int)result["exid"];
		int num = (int)result["num"];
		
		// Lowers the remaining count of the exchanged row by the bought amount, never below 0, and
		// redraws only that row.
		foreach(ArenaExchangeListValue value in mListCollection)
		{
			if(value.exid == exid)
			{
				value.extime -= num;
				if (value.extime < 0) value.extime = 0;
				mListContent.DataProvider.UpdateItem(value);
			}
		}
		//扣除各种积分
		if (mRedeemReputationNum > 0)
		{
			mModel.athleticsVal.score = mModel.athleticsVal.score-(mRedeemReputationNum*mExChangeNum);
		}
		if (mExchangeBadgeNum > 0)
		{
			mModel.athleticsVal.medal = mModel.athleticsVal.medal - (mExchangeBadgeNum*mExChangeNum);
		}
		mRedeemReputationNum = 0;
		mExchangeBadgeNum = 0;
		exchangeReputationNum.text = mModel.athleticsVal.score.ToString();
		exchangeBadgeNum.text = mModel.athleticsVal.medal.ToString();
	}

	//初始化数据
	private void InitializeData()
	{
		// Integers are divided before the result is stored as a float. A 720x1280 screen gives
		// 640*1280/720 = 1137. The clip height becomes 1137 - 408 = 729, and y = -364.5 centres
		// it. x and z are kept from the existing clip region.
		float height = (640 * Screen.height / Screen.width);
		Vector4 baseClipRegion  = new Vector4();
		Vector4 vectorRect = panel.baseClipRegion;
		baseClipRegion.x = vectorRect.x;
		baseClipRegion.z = vectorRect.z;
		
		baseClipRegion.w = height - 408;
		baseClipRegion.y = -baseClipRegion.w/2;
		
		panel.baseClipRegion = baseClipRegion;
	}

	//判断默认页签
	private void StartOpenType()
	{
		// ShowType is cleared afterwards, so the requested tab applies only to this opening. Any
		// value other than "1" or "2" opens the challenge tab.
		switch((string)mModel.ShowType)
		{
			case "1" :
				tabRank.value = true;
				break;
			case "2" :
				tabExchange.value = true;
				break;
			default :
				tabArena.value = true;
				break;
		}
		mModel.ShowType = string.Empty;
	}

	//模块销毁
	protected override void OnDestroy()
	{
		// The models outlive this screen, so every observer is removed here. Otherwise the models
		// would keep calling into a destroyed controller. The countdown timer is stopped for the
		// same reason.
		if (mModel != null)
		{
			mModel.RemoveObserver("Get_challenge_list_succ",OnChallengeList);
			mModel.RemoveObserver("Get_rank_list_succ",OnRnakList);
			mModel.RemoveObserver("Get_exchange_list_succ",OnExchangeList);
			mModel.RemoveObserver ("Update_area_user",OnUpdateUser);
			mModel.RemoveObserver("change_my_rank",OnChangeMyRank);
			mModel.RemoveObserver("hide_arena_rank",OnHideArenaRank);
			mModel.RemoveObserver ("ExchangeGoodsResult",OnExchangeGoodsResult);
			mModel.RemoveObserver("exchange_fail", OnExchangeFail);
			mModel = null;
		}

		if (mGlobalModel != null)
		{
			mGlobalModel.RemoveObserver("UpdateUserAfter", OnUpdateUser);
		}
		UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);
	}	

	//事件绑定
	private void OnTriggerEvent(string type, object data)
	{
		switch (type)
		{
			case "change_my_rank_finish":
				ChangeMyRankFinish();
				break;
		    //刷新列表
			case "Refresh_challenge_list":
				mModel.DoChallengeRefeash();
				break;

			//标记我的排名
			case "mark_my_rank":
				mArenaNowItem = data as UIArenaItemRenderer;					
				if (mIsFirstEnrty)
				{
					mArenaNowItem.ShowEntryEffect();
				}
				mIsFirstEnrty = false;
				break;
			
			//排名挑战
			case "Ranking_fight":
				mArenaTargetItem = data as UIArenaItemRenderer;	//存储点击的item
				mModel.DoRankingFight(((UIArenaItemRenderer)data).Data);
				break;
			
			//兑换物品
			case "Exchange_item":
				ArenaExchangeListValue value = (ArenaExchangeListValue)data;
				// The quantity window opens only when more than one unit is left and the row
				// allows multiple purchases (moretimes == 1). Otherwise one unit is requested at
				// once.
				if (value.extime > 1 && value.moretimes == 1)
				{
					ArenaGoodsValue aValue = new ArenaGoodsValue();
					aValue.num = value.extime;
					aValue.reputation = mModel.athleticsVal.score;
					aValue.medal = mModel.athleticsVal.medal;
					aValue.exid = value.exid;

					// The window is created once, parented under this screen and reused. Routing
					// its eventHandler to this method makes its Confirm arrive as
					// "Exchange_item_num".
					if (mArenaChangeController == null)
					{
						GameObject obj = AssetManager.LoadAtModule("ArenaChangeWindow", "Arena");
						GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
						go.transform.parent = transform;
						go.transform.localScale = Vector3.one;
						mArenaChangeController = go.GetComponent<ArenaChangeWindowController>();
						mArenaChangeController.eventHandler = OnTriggerEvent;
					}
					mArenaChangeController.gameObject.SetActive(true);
					mArenaChangeController.Data = aValue;
				}
				else
				{
					XmlRankingExchange xml = XmlModel.Get<XmlRankingExchange>(value.exid);
					//判断兑换类型，处理扣除积分
					if (xml.exchange_cost > 0)
					{
						mRedeemReputationNum = xml.exchange_cost;
					}
					else if (xml.exchange_cost_hz > 0)
					{
						mExchangeBadgeNum = xml.exchange_cost_hz;
					}
					// The per-unit cost and the count are set before the request, because
					// OnExchangeGoodsResult reads them when the reply arrives.
					mExChangeNum = 1;
					mModel.DoExchangeGoods(value.exid,1);
				}
				break;

			case "Show_hero":
				UIGoodsItemRenderer.ShowItem(data);
				break;

			//兑换对话框确认兑换数量
			case "Exchange_item_num":
				ArenaGoodsValue goodsValue = data as ArenaGoodsValue;

				// The quantity chosen in the window is sent only when the item has a reputation or
				// medal cost. The cost and the count are recorded for the later deduction.
				XmlRankingExchange ranvxml = XmlModel.Get<XmlRankingExchange>(goodsValue.exid);
				if (ranvxml.exchange_cost > 0)
				{
					mRedeemReputationNum = ranvxml.exchange_cost;
					mModel.DoExchangeGoods(goodsValue.exid,goodsValue.num);
					mExChangeNum = goodsValue.num;
				}
				else if (ranvxml.exchange_cost_hz > 0)
				{
					mExchangeBadgeNum = ranvxml.exchange_cost_hz;
					mModel.DoExchangeGoods(goodsValue.exid,goodsValue.num);
					mExChangeNum = goodsValue.num;
				}

				break;
		}	
	}

	//点击切换页签
	private void OnTab()
	{
		// All three toggles call this method on every change, including when a toggle turns off.
		// mSelectTab makes sure only a newly chosen tab sends a request. The old rows are cleared
		// until the server's list arrives.
		if (tabArena.value && mSelectTab != tabArena)
		{
			mSelectTab = tabArena;
			mModel.DoChallengeList();
			mListContent.ItemRenderer=AssetManager.LoadAtModule("ArenaItemRenderer","Arena");
			mListContent.DataProvider = null;
		}
		else if(tabExchange.value && mSelectTab != tabExchange)
		{
			mSelectTab = tabExchange;
			mModel.DoExchangeList();
			mListContent.ItemRenderer=AssetManager.LoadAtModule("ArenaExchangeItemRenderer","Arena");
			mListContent.DataProvider = null;
		}
		else if(tabRank.value && mSelectTab != tabRank)
		{
			mSelectTab = tabRank;
			mModel.DoRankingList();
			mListContent.ItemRenderer=AssetManager.LoadAtModule("ArenaRankItemRenderer","Arena");
			mListContent.DataProvider = null;
		}
	}

	//获取挑战列表消息映射
	private void OnChallengeList(object data)
	{
		getRewardTime.text = TimeHelper.GetString(mModel.ctime);

		// Removing the handler before adding it again keeps repeated list replies from stacking
		// several one-second timers.
		UpdateManager.GetInstance().RemoveTimerHandler(TimerHander);
		UpdateManager.GetInstance().AddTimerHandler(TimerHander, 1, -1);
		arenaInfo.gameObject.SetActive(true);
		rankInfo.gameObject.SetActive(false);
		exchangeInfo.gameObject.SetActive(false);
		mListContent.DataProvider = data as ListCollection;
		for (int i = 0; i < mListContent.DataProvider.Count; i++)
		{
			ArenaDefianterInfoValue val = mListContent.DataProvider[i] as ArenaDefianterInfoValue;
			// Scrolls to the player's own row. If the rows from the player's row onward are taller
			// than the panel, the list moves by that row's offset; otherwise it moves to the end.
			// For example, with item size 100, 10 rows and panel height 400: i = 3 gives 300, and
			// i = 8 gives 1000 - 400 = 600.
			if(val.userid == ModelManager.GetModel<GlobalModel>().User.id)
			{
				mAreanNowItemValue = val;	
				int totalSize = mListContent.itemSize * mListContent.DataProvider.Count;
				int offset = totalSize - mListContent.itemSize * i > panel.height ? mListContent.itemSize * i : totalSize - (int)panel.height;
				mListScrollView.MoveRelative(new Vector3(0,offset,0));
				break;
			}
		}
		updateUserInfo();
	}

	//获取排行榜列表消息映射
	private void OnRnakList(object data)
	{
		rankInfo.gameObject.SetActive(true);
		arenaInfo.gameObject.SetActive(false);
		exchangeInfo.gameObject.SetActive(false);
		updateUserInfo();
		mListContent.DataProvider = data as ListCollection;
	}

	//获取兑换列表消息映射
	private void OnExchangeList(object data)
	{
		exchangeInfo.gameObject.SetActive(true);
		rankInfo.gameObject.SetActive(false);
		arenaInfo.gameObject.SetActive(false);
		updateUserInfo();
		// The old collection is cleared before it is replaced by the new one.
		mListCollection.Clear();
		mListCollection = data as ListCollection;
		mListContent.DataProvider = mListCollection;
	}

	//更新个人信息
	private void updateUserInfo()
	{
		reputationNum.text = "聲望:" + mModel.athleticsVal.score;
		enduranceNum.text = "耐力:" + GlobalModel.GetUser().endurace + "/" + GlobalModel.GetUser().endu_max;
		silverNum.text =  GlobalModel.GetUser().silver.ToString();
		goldNum.text = GlobalModel.GetUser().gold.ToString();
		curRankNum.text = "歷史最高排名: [FFFF00]" + mModel.athleticsVal.max_order + "[-]";
		rankRankNum.text = "我的排名:[FFFF00]" + mModel.athleticsVal.order_num+ "[-]";

		exchangeReputationNum.text = mModel.athleticsVal.score.ToString();
		exchangeBadgeNum.text = mModel.athleticsVal.medal.ToString();
	}

	//关闭按钮
	private void OnClose()
	{
		AudioManager.PlayButtonSound();
		ModuleManager.Show("Main");
	}

	//倒计时按钮
	private void OnTimeClick()
	{
		AudioManager.PlayButtonSound();
        Alert.Show("競技場會在每天的22點發放獎勵", string.Empty, 1, null, null);
	}

	//时间倒记时
	private void TimerHander()
	{
		// Uses the server's remaining seconds while they last. After that it steps a local clock
		// by one second toward the next 22:00, moving the target a day ahead once it is reached.
		// The first 8 characters of the TimeSpan text give hh:mm:ss and drop the fraction of a
		// second carried over from DateTime.Now.
		if (mModel.ctime > 0)
		{
			mModel.ctime--;
			getRewardTime.text = TimeHelper.GetString(mModel.ctime);
		}
		else
		{
			mNowTime = mNowTime.AddSeconds(1);
			if (mNowTime >= mToTime)
			{
				mToTime = mToTime.AddDays(1);
			}
			TimeSpan start = new TimeSpan(mNowTime.Ticks);
			TimeSpan end = new TimeSpan(mToTime.Ticks);
			
			TimeSpan sPoke = start.Subtract(end).Duration();
			getRewardTime.text = sPoke.ToString().Substring(0,8);
		}
	}

	//更新请求返回的玩家信息
	private void OnUpdateUser(object obj)
	{
		enduranceNum.text = "耐力:" + GlobalModel.GetUser().endurace + "/" + GlobalModel.GetUser().endu_max;
		silverNum.text =  GlobalModel.GetUser().silver.ToString();
		goldNum.text = GlobalModel.GetUser().gold.ToString();
	}
	
	//隱藏奖勵界面
	private void OnHideArenaRank(object obj)
	{
		// Looks three levels up the hierarchy for the reward popup the model has just opened.
		// Hiding it and keeping the reference lets the win effect play first.
		rewardGo = UnityHelper.GetObject(gameObject.transform.parent.parent.parent,"HellBattleRewardPopup");
		if(rewardGo!=null)
			rewardGo.SetActive(false);
	}
	
	//兑换失败
	private void OnExchangeFail(object obj)
	{
		mRedeemReputationNum = 0;
		mExchangeBadgeNum = 0;
	}

	//当前玩家重新排名
	private void OnChangeMyRank(object obj)
	{
		// Plays the effect only when the player's order_num is larger than that of the defeated
		// row. It depends on mArenaTargetItem, which the "Ranking_fight" event sets.
		if(mAreanNowItemValue.order_num <= (mArenaTargetItem.Data as ArenaDefianterInfoValue).order_num)
			return;
		AreanEffectValue arenaValue = new AreanEffectValue();
		arenaValue.enemyValue = mArenaTargetItem.Data as ArenaDefianterInfoValue;
		arenaValue.myValue = mAreanNowItemValue;
		float height = (640 * Screen.height / Screen.width);
		arenaValue.height = height - 408;
		AudioManager.PlayButtonSound();
		// The effect object and its script are created once and reused on later wins.
		if (mArenaWinEffect == null)
		{
			GameObject effectObj = Load("ArenaEffect");
			GameObject child = NGUITools.AddChild(gameObject, effectObj);
			child.SetActive(true);
			mArenaWinEffect = ScriptManager.AddScript(child, "AreanWinEffectController");
			mArenaWinEffect.onTrigger = OnAreanWinEffectTrigger;
		}
		mArenaWinEffect.Data = arenaValue;
		mArenaWinEffect.Call("Show");
	}

	private void OnAreanWinEffectTrigger(string type, object data)
	{
		// When the effect ends, the hidden reward popup is shown again if there is one; otherwise
		// the challenge list is reloaded.
		if(rewardGo!=null)
			rewardGo.SetActive(true);
		else
			mModel.DoChallengeList();
	}

	private void ChangeMyRankFinish()
	{
		mModel.DoChallengeList();
	}

	private void ShowEnrtyEffect()
	{
	}
}
