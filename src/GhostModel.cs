/*
 * Holds the catch screen's state and talks to the server. Each Do method sends command 7 with a
 * sub-id, and the callback registered for that sub-id stores the reply and notifies observers by
 * name. The list, catch and one-key replies recompute slot status and then request the exchange
 * list; isCheckHasCanExchange decides whether that reply goes out as has_can_exchange or
 * open_exchange_succeed. The controller also reads and writes isShowingEffect, nowCatchedGhost and
 * isAfterOneKeyCatch between requests.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 捉鬼界面model
/// </summary>
public class GhostModel : Model 
{
	private SocketManager mSocketManager;
	public GhostListValue ghostListValue;
	public List<GhostExchangeDataValue> ghostExchangeDataValue;
	public int selectGhostPos;
	public bool isShowingEffect = false;
	public int nowCatchedGhost = 0;
	public bool isNeedShowEffect = false;
	public int refreshCost = 0;
	public bool isAfterOneKeyCatch = false;
	private List<ResourceValue> mResourcesValue;

	public bool isCheckHasCanExchange = true;
	public GhostModel() : base()
	{
		mSocketManager = SocketManager.GetInstance();
		// Sub-ids 1 to 8 pair each callback with the Do method that sends the same sub-id.
		mSocketManager.RegisterCallback(7,1,GetGhostListCallback,true);
		mSocketManager.RegisterCallback(7,2,CatchGhostCallback,true);
		mSocketManager.RegisterCallback(7,3,RefreshChooseCallback,true);
		mSocketManager.RegisterCallback(7,4,OpenExchangeCallback,true);
		mSocketManager.RegisterCallback(7,5,GhostExchangeCallback,true);
		mSocketManager.RegisterCallback(7,6,GhostRefreshExchangeCallback,true);
		mSocketManager.RegisterCallback(7,7,OneKeyGetGhostCallback,true);
        mSocketManager.RegisterCallback(7, 8, ResetCatchTimeCallback, true);
	}
	
	private void GetGhostListCallback(ASObject response,ASObject request)
	{
		if(ActionResult.Check(response["actionResult"],true))
		{
			// The new list replaces the old one, and slot status and caught count are derived
			// before observers see it.
			ghostListValue = ObjectHelper.Get<GhostListValue>(response);
			CheckHasTargetGhost();
			CheckNowTargetGhostCount();
			isCheckHasCanExchange = true;
			DoOpenExchange();
			NotifyAnObserver("get_ghost_list_succeed",ghostListValue);
		}
	}
	
	private void CatchGhostCallback(ASObject response,ASObject request)
	{
		ActionResult aResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		// Result 1 is success. Any other result notifies failure with the unchanged list and shows
		// the server message.
		if(aResult.result == 1)
		{
			ghostListValue = ObjectHelper.Get<GhostListValue>(response);
			CheckHasTargetGhost();
			isCheckHasCanExchange = true;
			DoOpenExchange();
			NotifyAnObserver("catch_ghost_succeed",ghostListValue);
		}else
		{
			NotifyAnObserver("catch_ghost_failed",ghostListValue);
			LabelAlert.Show(aResult.msg,null);
		}
	}
	
	private void RefreshChooseCallback(ASObject response,ASObject request)
	{
		if(ActionResult.Check(response["actionResult"],true))
		{
			ghostListValue = ObjectHelper.Get<GhostListValue>(response);
			CheckHasTargetGhost();
			CheckNowTargetGhostCount();
			NotifyAnObserver("get_ghost_list_succeed",ghostListValue);
		}
	}
	
	private void OpenExchangeCallback(ASObject response,ASObject request)
	{
		if(ActionResult.Check(response["actionResult"],true))
		{
			ghostExchangeDataValue = ObjectHelper.Get< List<GhostExchangeDataValue> >(response["change"]);
			// The gold field becomes refreshCost, shown by the exchange panel.
			refreshCost = (int)response["gold"];
			bool hasCanExchange = CheckHasCanExchange();
			// When the flag is set, only the red-dot state is announced. When it is cleared, the
			// full list goes to the exchange panel.
			if(isCheckHasCanExchange)
			{
				NotifyAnObserver("has_can_exchange",hasCanExchange);
			}else{
				NotifyAnObserver("open_exchange_succeed",ghostExchangeDataValue);
			}
			// ext_icon[8] is cleared only when tries are used up and nothing can be claimed, e.g.
			// cur 5 of max 5 with no status-1 entry; otherwise it is set to 1. This reads
			// ghostListValue, so a list reply must have come first.
			if(ghostListValue.cur >= ghostListValue.max && !hasCanExchange)
			{
				GlobalModel.GetUser().ext_icon[8] = 0;
			}else{
				GlobalModel.GetUser().ext_icon[8] = 1;
			}
        }
	}
	
	private void GhostExchangeCallback(ASObject response,ASObject request)
	{
		ActionResult aResult = ObjectHelper.Get<ActionResult>(response);
		if(aResult.result == 1)
		{
			// The popup shows the rewards gathered in DoGhostExchange, and the exchange list is
			// then requested again.
			RewardPopup.Show(mResourcesValue);
			DoOpenExchange();
			NotifyAnObserver("has_can_exchange",false);
		}else
		{
			LabelAlert.Show(aResult.msg,null);
		}
	}

	private void GhostRefreshExchangeCallback(ASObject response,ASObject request)
	{
		if(ActionResult.Check(response,true))
		{
			LabelAlert.Show("重新整理成功",null);
			// The flag is cleared so the new list is sent out as open_exchange_succeed.
			isCheckHasCanExchange = false;
			DoOpenExchange();
		}
	}

	/// <summary>
	/// 翻开剩余牌收到服务器返回
	/// </summary>
	private void OneKeyGetGhostCallback(ASObject response,ASObject request)
	{
		ActionResult aResult = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if(ActionResult.Check(aResult,false,true))
		{
			ghostListValue = ObjectHelper.Get<GhostListValue>(response);
			CheckHasTargetGhost();
			CheckNowTargetGhostCount();
			isCheckHasCanExchange = true;
			DoOpenExchange();
			// The controller's list handler reads this flag to play the one-key effect, then
			// clears it.
			isAfterOneKeyCatch = true;
			NotifyAnObserver("get_ghost_list_succeed",ghostListValue);
		}else{
			NotifyAnObserver("catch_ghost_failed",null);
			LabelAlert.Show(aResult.msg,null);
		}
	}

    /// <summary>
    /// 刷新捉拿神技能时间收到服务器返回
    /// </summary>
    private void ResetCatchTimeCallback(ASObject response, ASObject request)
    {
        ActionResult aResult = ObjectHelper.Get<ActionResult>(response);
        if (ActionResult.Check(aResult, false,true))
        {
            // A successful reset requests the list again.
            DoGetGhostList();
            NotifyAnObserver("reset_catch_succeed", null);
        }
    }
	#region CheckFunction
	//检查当前的可抓的鬼里面是否有目标鬼
	private void CheckHasTargetGhost()
	{
		// Sets status 1 on slots whose targetid matches an uncaught target (status 0). It never
		// sets status back to 0.
		for(int i = 0; i < ghostListValue.choose.Count; i ++)
		{
			for(int j = 0; j < ghostListValue.target.list.Count; j ++)
			{
				//目标鬼物品相同而且没有抓到（只有没有抓到的时候才会模糊成问号且无法捉拿）
				if(ghostListValue.choose[i].targetid == ghostListValue.target.list[j].target && ghostListValue.target.list[j].status == 0)
				{
					ghostListValue.choose[i].status = 1;
				}
			}
		}
	}
	
	//当前目标鬼总数
	private void CheckNowTargetGhostCount()
	{
		// Counts targets with status 1, e.g. two caught of four gives 2.
		nowCatchedGhost = 0;
		for(int i = 0; i < ghostListValue.target.list.Count; i ++)
        {
			if(ghostListValue.target.list[i].status == 1)
			{
				nowCatchedGhost ++;
			}
		}
	}
	
	//捉的时候检查是否为目标鬼
	private void CheckHasGhostWhenCatch(int targetid)
	{
		// Runs before a catch is sent: if targetid matches an uncaught target, nowCatchedGhost
		// goes up by one. CatchGhostCallback does not recount, so this local count is what the
		// controller compares with 4.
		for(int i = 0; i < ghostListValue.target.list.Count; i ++)
        {
			if(ghostListValue.target.list[i].status == 0 && ghostListValue.target.list[i].target == targetid)
			{
				nowCatchedGhost++;
				return ;
			}
		}
	}
	
	//检查是否捉到鬼可以兑换
	public bool CheckHasCanExchange()
	{
		// Reads ghostExchangeDataValue, so an exchange reply must have arrived first.
		for(int i = 0; i < ghostExchangeDataValue.Count; i++)
		{
			if(ghostExchangeDataValue[i].status == 1)
			{
				return true;
			}
		}
		return false;
	}
	
	#endregion
	

	#region Request
	/// <summary>
	/// 获取捉鬼列表
	/// </summary>
	public void DoGetGhostList()
	{
		mSocketManager.PushMessage(7,1,null);
	}
	
	/// <summary>
	/// 捉鬼
	/// </summary>
	public void DoCatchGhost(int pos ,int targetid)
	{
		// The controller reads selectGhostPos to place the move effect.
		selectGhostPos = pos;
		CheckHasGhostWhenCatch(targetid);
		ASObject value = new ASObject();
		value["pos"] = pos;
		mSocketManager.PushMessage(7,2,value);
	}
	
	/// <summary>
	/// 刷新选项
	/// </summary>
	public void DoRefreshChoose()
	{
		mSocketManager.PushMessage(7,3,null);
	}
	
	/// <summary>
	/// 打开兑换界面
	/// </summary>
	public void DoOpenExchange()
	{
		mSocketManager.PushMessage(7,4,null);
	}
	
	/// <summary>
	/// 领取奖励
	/// </summary>
	public void DoGhostExchange(int exid)
	{
		// Gathers the reward of every status-1 entry for the popup shown on success.
		mResourcesValue = new List<ResourceValue>();
		for(int i = 0; i < ghostExchangeDataValue.Count; i++)
		{
			if(ghostExchangeDataValue[i].status == 1)
			{
				mResourcesValue.Add(ghostExchangeDataValue[i].reward);
			}
		}
		ASObject value = new ASObject();
		mSocketManager.PushMessage(7,5, value);
	}
	
	public void DoRefreshExchange()
	{
		mSocketManager.PushMessage(7, 6, null);
	}

	/// <summary>
	/// 翻开剩余牌
	/// </summary>
	public void DoOneKeyGetGhost()
	{
		mSocketManager.PushMessage(7,7,null);
	}

	/// <summary>
	/// 刷新捉拿神技能时间
	/// </summary> 
	public void DoResetCatchTime()
	{
		mSocketManager.PushMessage(7, 8, null);
	}
	#endregion
}
