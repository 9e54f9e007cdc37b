/// <summary>
/// Client-side model for the family dragon boss. Public Do...Request methods push socket messages,
/// and callbacks registered in the constructor turn server replies into observer notifications that
/// carry parsed values. Several callbacks follow a success with DoGetFamilyBossInfoRequest, so
/// boss-info observers get a fresh snapshot after a summon, a begun fight or a cooldown message.
/// DoBeginFamilyDragonFightRequest only subscribes to the battle model's start and error events,
/// and only for a single firing.
/// </summary>
public class DragonBossBattleModel : Model
{
	private SocketManager mSocketManager;
	private BattleModel mBattleModel;

	public DragonBossBattleModel()
		: base()
	{
		mSocketManager = SocketManager.GetInstance();
		mBattleModel = ModelManager.GetModel<BattleModel>();
		// Each reply is routed by a pair of numbers that must match the pair used by the
		// corresponding PushMessage call. The last three pairs have no PushMessage in this class.
		mSocketManager.RegisterCallback(9, 39, GetFamilyBossInfoCallback);
		mSocketManager.RegisterCallback(9, 40, CallDragonCallback);
		mSocketManager.RegisterCallback(9, 41, FamilyInspirProcCallback);
		mSocketManager.RegisterCallback(9, 42, BeginFamilyDragonFightCallback);
		mSocketManager.RegisterCallback(9, 43, FamilyDragonDecColdCallback);
		mSocketManager.RegisterCallback(9, 44, FamilyDragonAutoAttackCallback);
		mSocketManager.RegisterCallback(9, 45, StopDragonAutoAttackCallback);
		mSocketManager.RegisterCallback(9, 46, GetDragonTopTenCallback);
		mSocketManager.RegisterCallback(130, 1, OnGetBossHP);
		mSocketManager.RegisterCallback(100, 117, OnGetBossReward);
		mSocketManager.RegisterCallback(100, 118, OnGetAttackColdTime);
	}

	private void OnGetBossHP(ASObject response, ASObject request)
	{
		NotifyAnObserver("getBossHP", response);
	}

	/// <summary>
	/// 擊殺道BOSS後的獎勵
	/// </summary>
	/// <param name="response"></param>
	/// <param name="request"></param>
	private void OnGetBossReward(ASObject response, ASObject request)
	{
		BossBattleNormalRewardVO vo = ObjectHelper.Get<BossBattleNormalRewardVO>(response);
		NotifyAnObserver("getDragonBossFinish", vo);
	}

	/// <summary>
	/// 每次攻擊倒數
	/// </summary>
	/// <param name="response"></param>
	/// <param name="request"></param>
	private void OnGetAttackColdTime(ASObject response, ASObject request)
	{
		DoGetFamilyBossInfoRequest();
	}

	private void GetFamilyBossInfoCallback(ASObject response, ASObject request)
	{
		// On success, observers receive the parsed bossInfo. On failure, they receive a separate
		// notification with null, so views can react to both outcomes.
		if (ActionResult.Check(response["actionResult"]))
		{
			DragonBossBattleVO value = ObjectHelper.Get<DragonBossBattleVO>(response["bossInfo"]);
			NotifyAnObserver("GetFamilyBossInfoResule", value);
		}
		else
		{
			NotifyAnObserver("GetFamilyBossInfoResuleFalse", null);
		}
	}

	public void DoGetFamilyBossInfoRequest()
	{
		mSocketManager.PushMessage(9, 39, null);
	}

	private void CallDragonCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			// Observers learn of the summon first, and then the follow-up info request refreshes
			// the boss state.
			NotifyAnObserver("CallDragonResule", null);
			DoGetFamilyBossInfoRequest();
		}
	}

	public void DoCallDragonRequest(ASObject obj)
	{
		mSocketManager.PushMessage(9, 40, obj);
	}

	private void FamilyInspirProcCallback(ASObject response, ASObject request)
	{
		// The result is parsed before the check so that a failed reply with status 0 can show the
		// server's message. Other failed statuses produce no message.
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(response["actionResult"],false))
		{
			int suc_flag = (int)response["suc_flag"];
			int coldtime = (int)response["coldtime"];
			ASObject back = new ASObject();
			back["coldtime"] = coldtime;
			back["suc_flag"] = suc_flag;

			NotifyAnObserver("FamilyInspirProcResule", back);
		}
		else if (result.status == 0)
		{
			LabelAlert.Show(result.msg);
		}
	}

	public void DoFamilyInspirProcRequest(ASObject obj)
	{
		mSocketManager.PushMessage(9, 41, obj);
	}

	private void BeginFamilyDragonFightCallback(ASObject response, ASObject request)
	{
		BattleFightValue value = response["data"] as BattleFightValue;
		// Only a result of 1 triggers a boss-info refresh. The response's data entry must be a
		// BattleFightValue.
		if (value.actionResult.result == 1)
		{
			DoGetFamilyBossInfoRequest();
		}
	}

	public void DoBeginFamilyDragonFightRequest()
	{
		// Both handlers remove both subscriptions, so whichever event fires first ends the
		// subscription.
		mBattleModel.AddObserver("BattleStart", OnAttackBoss);
		mBattleModel.AddObserver("BattleError", OnAttackError);
	}

	private void OnAttackBoss(object data)
	{
		mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
		mBattleModel.RemoveObserver("BattleError", OnAttackError);
	}
	
	private void OnAttackError(object data)
	{
		mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
		mBattleModel.RemoveObserver("BattleError", OnAttackError);
	}

	private void FamilyDragonDecColdCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			NotifyAnObserver("FamilyDragonDecColdResule", null);
		}
	}

	public void DoFamilyDragonDecColdRequest()
	{
		mSocketManager.PushMessage(9, 43, null);
	}

	private void FamilyDragonAutoAttackCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			NotifyAnObserver("FamilyDragonAutoAttackResult", null);
		}
	}

	public void DoFamilyDragonAutoAttackRequest()
	{
		mSocketManager.PushMessage(9, 44, null);
	}

	private void StopDragonAutoAttackCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response))
		{
			NotifyAnObserver("StopDragonAutoAttackResult", null);
		}
	}

	public void DoStopDragonAutoAttackRequest()
	{
		mSocketManager.PushMessage(9, 45, null);
	}

	private void GetDragonTopTenCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"]))
		{
			System.Collections.Generic.List<BossBattleTopListVO> value = ObjectHelper.Get<System.Collections.Generic.List<BossBattleTopListVO>>(response["listvo"]);
			// Ranks follow the server's list order, so index 0 becomes rank 1.
			for(int i = 0; i < value.Count; i ++)
			{
				value[i].rank = i + 1;
			}

			NotifyAnObserver("GetDragonTopTenResule", value);
		}
	}

	public void DoGetDragonTopTenRequest()
	{
		mSocketManager.PushMessage(9, 46, null);
	}
}
