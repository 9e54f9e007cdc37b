/*
 * Holds the arena data and talks to the server: the constructor registers socket reply handlers,
 * the public Do methods send requests, and each reply is turned into value objects and passed to
 * observers by notification name. athleticsVal is replaced on each challenge, ranking and exchange
 * list reply, and the controller also changes it after exchanges. ctime and ShowType are read and
 * written by the controller as well. Fight results arrive through one-shot BattleModel observers
 * and lead to rank-change or refresh notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 竞技场模块数据
/// </summary>
public class ArenaModel : Model
{
	public ArenaAthleticsValue athleticsVal;
	private string mShowType;		//打开界面默认标签
	/// <summary>
	/// Seconds left until the reward; updated from challenge list replies and counted down by the
	/// controller.
	/// </summary>
	public int ctime;				//领取奖励剩余时间
	
	private SocketManager mSocketManager;
	private List<ResourceValue> mList;
    private string mDesc;
	/// <summary>
	/// Exchange id of the latest request, read by ExchangeGoodsCallback when it builds the reward
	/// popup.
	/// </summary>
	private int mExid;

	public ArenaModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterCallback(14, 1, ChallengeListCallback, true);
		mSocketManager.RegisterCallback(14, 2, ChallengeRefeashCallback, true);
		mSocketManager.RegisterCallback(14, 3, RankingListCallback, true);
		mSocketManager.RegisterCallback(14, 4, ExchangeListCallback, true);
		mSocketManager.RegisterCallback(14, 5, ExchangeGoodsCallback, true);
		mSocketManager.RegisterCallback(100, 119, RankChangeCallback, true);		//榜单提升
	}

	//排行榜上升增加货币
	private void RankChangeCallback(ASObject response, ASObject request)
	{
		// Holds the reward and the message, then waits 2 seconds before showing them.
		// ShowRankChangeReward then opens the popup and notifies "hide_arena_rank", so the
		// controller can hide the popup while the win effect plays. Closing the popup reloads the
		// challenge list.
		int gold = (int)response["gold"];
		int order = (int)response["order_num"];
		ResourceValue value = new ResourceValue();
		value.bid = 9;
		value.num = gold;
		value.id = 99902; 

		mList = new List<ResourceValue>();
		mList.Add(value);
        mDesc = "[ffd800]歷史最高排名上升：[18FF00]" + order;

		UpdateManager.GetInstance().DelayCall(ShowRankChangeReward, 2);
	}
	private void ShowRankChangeReward()
	{
		HellBattleRewardPopup.Show(mList, CloseRankChangeReward, mDesc, 0, string.Empty);
		NotifyAnObserver("hide_arena_rank", null);
	}
	private void CloseRankChangeReward(object data)
	{
		DoChallengeList();
	}

	//响应挑战列表
	private void ChallengeListCallback(ASObject response, ASObject request)
	{
		// A failed check sends the player back to the main module. On success, rows whose userid
		// is 0 are dropped, and the rest are sorted by order_num in ascending order before being
		// sent to observers.
		if (ActionResult.Check(response["actionResult"], true))
		{
			athleticsVal = ObjectHelper.Get<ArenaAthleticsValue>(response["athletics"]);
			if (response.ContainsKey("ctime"))
				ctime = (int)response["ctime"];
			object[] defianterList = (object[])response["defianterList"];
			ListCollection listCollection = new ListCollection();
			for (int i = 0; i <defianterList.Length; i++)
			{				
				ArenaDefianterInfoValue info = ObjectHelper.Get<ArenaDefianterInfoValue>(defianterList[i]);
				if (info.userid != 0)
				{
					listCollection.Add(info);
				}
			}
			((ArrayList)listCollection).Sort(new myReverserClass());
			NotifyAnObserver("Get_challenge_list_succ", listCollection);
		}
		else
		{
			ModuleManager.Show("Main");
		}
	}

	//申请挑战列表
	public void DoChallengeList()
	{
		ASObject request = new ASObject();
		mSocketManager.PushMessage(14, 1, request);
	}
	
	//响应挑战刷新
	private void ChallengeRefeashCallback(ASObject response,ASObject request)
	{
		// A successful refresh requests the whole challenge list again instead of reading rows
		// from this reply.
		if (ActionResult.Check(response, true))
		{
			LabelAlert.Show("重新整理成功", null);
			DoChallengeList();
		}
	}

	//申请挑战刷新
	public void DoChallengeRefeash()
	{
		ASObject request = new ASObject();
		mSocketManager.PushMessage(14, 2, request);
	}

	//响应排行榜消息
	private void RankingListCallback(ASObject response,ASObject request)
	{
		if (ActionResult.Check(response["actionResult"],true))
		{
			athleticsVal = ObjectHelper.Get<ArenaAthleticsValue>(response["athletics"]);
			object[] defianterList = (object[])response["defianterList"];
			ListCollection listCollection = new ListCollection();
			for (int i = 0; i <defianterList.Length; i++)
			{
				ArenaDefianterInfoValue info = ObjectHelper.Get<ArenaDefianterInfoValue>(defianterList[i]);
				if (info.userid != 0)
				{
					listCollection.Add(info);
				}
			}
			NotifyAnObserver("Get_rank_list_succ", listCollection);
		}
	}

	//申请排行榜列表
	public void DoRankingList()
	{
		ASObject request =new ASObject();
		mSocketManager.PushMessage(14, 3, request);
	}

	//响应兑换列表
	private void ExchangeListCallback(ASObject response,ASObject request)
	{
		if (ActionResult.Check(response["actionResult"],true))
		{
			athleticsVal = ObjectHelper.Get<ArenaAthleticsValue>(response["athletics"]);
			object[] exchangeList = (object[])response["exchangeList"];
			ListCollection listCollection = new ListCollection();
			for (int i = 0; i <exchangeList.Length; i++)
			{
				ArenaExchangeListValue info = ObjectHelper.Get<ArenaExchangeListValue>(exchangeList[i]);
				listCollection.Add(info);
			}
			NotifyAnObserver("Get_exchange_list_succ", listCollection);
		}
	}
	
	//申请兑换列表
	public void DoExchangeList()
	{
		ASObject request = new ASObject();
		mSocketManager.PushMessage(14, 4, request);
	}

	//响应兑换物品
	private void ExchangeGoodsCallback(ASObject response, ASObject request)
	{
		// The reply fields are taken from the request, so observers get the exid and num that were
		// sent. exchage_things is split on commas: the first field picks the reward table and
		// ctype, the second is the id, and the third is the count per unit. With a third field of
		// 2 and num 3, the popup shows 6. An empty exchage_things returns before any observer is
		// notified.
		if (ActionResult.Check(response, false))
		{
			ASObject data = new ASObject();
			data["exid"] = (int)request["exid"];
			data["num"] = (int)request["num"];

			int exchangenum = (int)data["num"];
			XmlRankingExchange xml = XmlModel.Get<XmlRankingExchange>(mExid);
			if (xml.exchage_things == string.Empty) return;
			string[] info = xml.exchage_things.Split(new char[] { ',' });
			switch (int.Parse(info[0]))
			{
				case 1:
					XmlItemArm itemArm = XmlModel.Get<XmlItemArm>(info[1]);
					ArrayList list = new ArrayList();
					ResourceValue value = new ResourceValue();
					value.id = itemArm.id;
                    value.num = int.Parse(info[2]) * exchangenum;
					value.ctype = "item";
					list.Add(value.ToValue());
					RewardPopup.Show(list, null, string.Empty, 0, string.Empty);
					break;
				case 3:
					XmlItemTreasure itemTreasure = XmlModel.Get<XmlItemTreasure>(info[1]);
					list = new ArrayList();
					value = new ResourceValue();
					value.id = itemTreasure.id;
                    value.num = int.Parse(info[2]) * exchangenum;
					value.ctype = "treasure";
					list.Add(value.ToValue());
					RewardPopup.Show(list, null, string.Empty, 0, string.Empty);
					break;
				case 6:
					XmlItemDirect item = XmlModel.Get<XmlItemDirect>(info[1]);
					list = new ArrayList();
					value = new ResourceValue();
					value.id = item.id;
                    value.num = int.Parse(info[2]) * exchangenum;
					value.ctype = "item_consume";
					list.Add(value.ToValue());
					RewardPopup.Show(list, null, string.Empty, 0, string.Empty);
                    break;
				case 7:
					XmlHero hero = XmlModel.Get<XmlHero>(info[1]);
					list = new ArrayList();
					value = new ResourceValue();
					value.id = hero.id;
                    value.num = int.Parse(info[2]) * exchangenum;
					value.ctype = "hero";
					list.Add(value.ToValue());
					RewardPopup.Show(list, null, string.Empty, 0, string.Empty);
					break;
				case 9:
					XmlResourceBaseCell res = XmlModel.Get<XmlResourceBaseCell>(info[1]);
					list = new ArrayList();
					value = new ResourceValue();
					value.id = res.id;
                    value.num = int.Parse(info[2]) * exchangenum;
					value.ctype = "resource";
					list.Add(value.ToValue());
					RewardPopup.Show(list, null, string.Empty, 0, string.Empty);
					break;
				default:
					break;
			}
			NotifyAnObserver("ExchangeGoodsResult", data);
		}
		else
		{
			// The server message is shown only when status is 0. "exchange_fail" is always sent,
			// so the controller can clear its pending costs.
			ActionResult r = ObjectHelper.Get<ActionResult>(response);
			if (r.status == 0)
			{
				LabelAlert.Show(r.msg, null);
			}
			NotifyAnObserver("exchange_fail", null);
		}
	}

	//申请兑换物品
	public void DoExchangeGoods(int exid,int num)
	{
		ASObject request = new ASObject();
		request["exid"] = exid;
		request["num"] = num;
		mExid = exid;
		mSocketManager.PushMessage(14, 5, request);
	}

	//竞技场挑战
	public void DoRankingFight(object data)
	{
		ArenaDefianterInfoValue infoValue = data as ArenaDefianterInfoValue;
		BattleArenaValue value = new BattleArenaValue();
		value.order_num = infoValue.order_num;
		value.opponentid = infoValue.userid;
		BattleModel battleModel = ModelManager.GetModel<BattleModel>();
		// One-shot observers, added again for each fight.
		battleModel.AddOnceObserver("BattleFinish", OnBattleFinish);
		battleModel.AddOnceObserver("BattleError", OnBattleError);
		battleModel.StartBattle(value);
	}
	
	//战斗结束
	private void OnBattleFinish(object data)
	{
		// A victory notifies "change_my_rank" and a defeat sends nothing extra. Any other result
		// reloads the challenge list. "Update_area_user" is sent in every case.
		BattleResult result = (BattleResult)(int)data;
		if (result == BattleResult.Victory)
		{
			NotifyAnObserver("change_my_rank", null);
		}
		else if (result == BattleResult.Defeat)
		{
			
		}
		else
		{
			DoChallengeList();
		}
		NotifyAnObserver("Update_area_user", null);
	}
	
	//战斗加载资源出错
	private void OnBattleError(object data)
	{
		DoChallengeList();
	}
	
	//响应排行挑衅
	private void RankingShameCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"],true))
		{
			
		}
	}
	
	//申请排行榜挑衅
	public void DoRankingShame()
	{
		ASObject request = new ASObject();
		mSocketManager.PushMessage(14, 7, request);
	}

	//获取记录下来要打开的列表类型
	public object ShowType
	{ 
		get
		{
			return mShowType; 
		}
		set
		{
			// Values that are not strings are stored as their ToString text, so 2 becomes "2".
			mShowType = value is string ? (string)value : value.ToString();
		}
	}

	//用户从小到大排序
	public class myReverserClass:IComparer
	{
		int IComparer.Compare(System.Object x,System.Object y)
		{
			// Orders rows by order_num from smallest to largest.
			return ((ArenaDefianterInfoValue)x).order_num - ((ArenaDefianterInfoValue)y).order_num;
		}
	}
}
