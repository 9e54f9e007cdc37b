/*
 * Client side of the arena protocol. The public Do methods push requests over the shared
 * SocketManager, and the callbacks registered in the constructor parse the matching replies into
 * public fields and notify observers by name. FightingCallback replaces mFightingInfoVO and
 * rebuilds the battle list. The add-points and auto-fight callbacks later change that object in
 * place, so they depend on an init reply having arrived first. The mail reply fills a separate
 * list for the description window.
 */
using System;

public class FightingModel : Model 
{
	#region data get

	public FightingModel()
	{
		mSocketManager = SocketManager.GetInstance();
		
		// Each reply handler is keyed by the FIGHTING command plus one sub-protocol, and the
		// request methods below push to the same pairs.
		mSocketManager.RegisterCallback((int)SocketCommand.FIGHTING, (int)FightingProtocol.FIGHTINGCHALLENGE, FightingCallback,true);
		mSocketManager.RegisterCallback((int)SocketCommand.FIGHTING, (int)FightingProtocol.FIGHTINGADD, FightingAddCallback,true);
		mSocketManager.RegisterCallback((int)SocketCommand.FIGHTING, (int)FightingProtocol.FIGHTINGMAIL, FightingOpenServerFightCallback,true);
		mSocketManager.RegisterCallback((int)SocketCommand.FIGHTING, (int)FightingProtocol.FIGHTAUTO, AutoFightCallback, true);
	}

	private void AutoFightCallback(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult> (response);
		// The reply carries no new state. The local auto flag flips between 0 and 1 only after the
		// result check passes, and then watchers of "fighting_auto_result" can read it again.
		if(ActionResult.Check(result,true,true))
		{					
			if (mFightingInfoVO.info.auto == 1) {			
				mFightingInfoVO.info.auto = 0;
			} else {
				mFightingInfoVO.info.auto = 1;
			}
			NotifyAnObserver ("fighting_auto_result", null);
		}
	}

	/// <summary>
	/// 竞技场自动战斗切换 请求
	/// </summary>
	public void DoAutoFightRequest()
	{
		mSocketManager.PushMessage((int)SocketCommand.FIGHTING, (int)FightingProtocol.FIGHTAUTO, null);
	}
	
	/// <summary>
	/// 返回战斗初始化数据
	/// </summary>
	/// <param name="response"></param>
	/// <param name="request"></param>
	private void FightingCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		// Only a result of 1 is handled; any other result keeps the previous data and sends no
		// notification.
		if(actionResult.result == 1)
		{		
			mFightingInfoVO = ObjectHelper.Get<FightingDayVO> (response);
			// A new collection is built on every reply, so anything still holding the previous
			// collection does not see the new rows.
			mFightingBattleListContent = new ListCollection();
			foreach(FightingBattleVO vo in mFightingInfoVO.info.battle)
			{
				mFightingBattleListContent.Add(vo);
			}
			NotifyAnObserver("FightingInitResult",null);
			Logger.Log("戰個痛初始化資料返回");
		}
	}
	
	/// <summary>
	/// 返回 增加战斗点数返回
	/// </summary>
	/// <param name="response"></param>
	/// <param name="request"></param>
	private void FightingAddCallback(ASObject response, ASObject request)
	{
		bool actionResult = ActionResult.Check(response ["actionResult"],false);
		if (actionResult) { 						
			if(mFightingInfoVO != null)
			{
				mFightingInfoVO.info.akinfo.attribute = ObjectHelper.Get<FightingAttributeVO>(response["attribute"]);
				// Each successful add replaces the attribute block and counts one more use in
				// costnum. If no info is loaded yet, the reply is dropped and no notification is
				// sent.
				mFightingInfoVO.info.akinfo.costnum += 1;
				NotifyAnObserver("FightingAddResult",null);
			}		
		}
	}
	
	/// <summary>
	/// 返回开服战斗
	/// </summary>
	/// <param name="response"></param>
	/// <param name="request"></param>
	private void FightingOpenServerFightCallback(ASObject response, ASObject request)
	{
		ActionResult actionResult = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		if(actionResult.result == 1)
		{		
			mFightingMailInfoListContent = new ListCollection();
			// The mail field must be an object array of ASObject entries; any other element type
			// throws an InvalidCastException in the loop.
			Object[] mailList = (Object[])response ["mailinfo"];
			foreach (ASObject mail in mailList) {
				FightingMailInfoVO vo = ObjectHelper.Get<FightingMailInfoVO>(mail);
				mFightingMailInfoListContent.Add(vo);
			}
			NotifyAnObserver("FightingMailInfoResult",null);
		}
	}
	
	#endregion
	
	#region data set
	
	public FightingDayVO mFightingInfoVO;
	public ListCollection mFightingBattleListContent;
	public ListCollection mFightingMailInfoListContent;
	private SocketManager mSocketManager;

	/// <summary>
	/// 请求初始化战斗信息
	/// </summary>
	public void DoInitializeFighting(int active = 0)
	{
		ASObject data = new ASObject ();
		// Sent as the "active" field: FightingController passes 0 when the screen opens and 1 from
		// the fight button.
		data["active"] = active;
		mSocketManager.PushMessage ((int)SocketCommand.FIGHTING, (int)FightingProtocol.FIGHTINGCHALLENGE, data);
		Logger.Log("請求初始化戰個痛資料！");
	}
	
	/// <summary>
	/// 请求增加战斗点数
	/// </summary>
	public void DoInitializeFightingAdd()
	{	
		mSocketManager.PushMessage ((int)SocketCommand.FIGHTING, (int)FightingProtocol.FIGHTINGADD, null);
		Logger.Log("請求戰個痛加成資料！");
	}	
	
	/// <summary>
	/// 请求开服战斗信息
	/// </summary>
	public void DoInitializeFightingMailInfo()
	{
		mSocketManager.PushMessage ((int)SocketCommand.FIGHTING, (int)FightingProtocol.FIGHTINGMAIL, null);
		Logger.Log("請求戰個痛戰鬥資訊資料！");
	}

	public ItemValue GetResourceValue(string resourceStr)
	{
		// Expects three comma-separated integers in the order type, id, count. For example,
		// "3,1001,5" gives type 3, id 1001 and count 5. Fewer parts or non-numeric text throws.
		string[] obj = resourceStr.Split(',');
		ItemValue item = new ItemValue();
		item.type = int.Parse(obj[0]);
		item.id = int.Parse(obj[1]);
		item.count = int.Parse(obj[2]);
		return item;
	} 
	#endregion
	
}
