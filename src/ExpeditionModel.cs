/*
 * Socket-backed expedition model behind the IExpeditionMoel interface. Requests go to module 4
 * with command ids 22–26, except DoFight, which hands the floor to BattleModel. Each registered
 * callback checks its result and, on success, notifies an observer by name. Init and reset success
 * reload state, and the Init snapshot is stored in mData and exposed through Data.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IExpeditionMoel : IModel
{
	ExpeditionValue Data{get;}
	void DoInitialize();
	void DoFight(int floor);
	void DoGetReward(int floor);
	void DoBuyTimes();
	void DoResetFight();
}

public class ExpeditionModel : Model,IModel,IExpeditionMoel
{
	private const int EXPEDITION_MODULE = 4;
	private const int EXPEDITION_INIT = 22;
	private const int EXPEDITION_FIGHT = 23;
	private const int EXPEDITION_GETREWARD = 24;
	private const int EXPEDITION_BUYTIMES = 25;
	private const int EXPEDITION_RESETFIGHT = 26;

	private ExpeditionValue mData;
	private SocketManager mSocket;
	
	public ExpeditionModel()
	{
		mSocket = SocketManager.GetInstance();

		// The fight command is registered with BattleFightValue, which is why FightCallback casts
		// response["data"] to that type.
		mSocket.RegisterProtocol(EXPEDITION_MODULE, EXPEDITION_FIGHT, typeof(BattleFightValue));
		mSocket.RegisterCallback(EXPEDITION_MODULE, EXPEDITION_INIT, InitCallback, true);
		mSocket.RegisterCallback(EXPEDITION_MODULE, EXPEDITION_FIGHT, FightCallback, true);
		mSocket.RegisterCallback(EXPEDITION_MODULE, EXPEDITION_GETREWARD, GetRewardCallback, true);
		mSocket.RegisterCallback(EXPEDITION_MODULE, EXPEDITION_BUYTIMES, BuyTimesCallback, true);
		mSocket.RegisterCallback(EXPEDITION_MODULE, EXPEDITION_RESETFIGHT, ResetCallback, true);
	}
	
	private void InitCallback(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			mData = ObjectHelper.Get<ExpeditionValue>(response);
			NotifyAnObserver("InitSucceed", null);
		}
	}
	
	private void FightCallback(ASObject response, ASObject request)
	{
		BattleFightValue data = response["data"] as BattleFightValue;
		
		// A result of 1 reloads expedition state and notifies FightSucceed.
		if(data.actionResult.result == 1)
		{
			DoInitialize();
			NotifyAnObserver("FightSucceed", null);
		}
	}
	
	private void GetRewardCallback(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			// floor_id is read back from the request that DoGetReward posted. Only the matching
			// floor's box is set to 2 locally; no reload is requested.
			int floor = (int)request["floor_id"];
			
			for(int i=0; i<mData.floorinfo.Length; i++)
			{
				if(mData.floorinfo[i].floor_id == floor)
				{
					mData.floorinfo[i].box = 2;
					break;
				}
			}
			
			List<ResourceValue> reward = ObjectHelper.Get<List<ResourceValue>>(response["rewardinfo"]);
			NotifyAnObserver("GetRewardSucceed", reward);
		}
	}
	
	private void BuyTimesCallback(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response, ActionResult.Type.LABEL))
		{
			NotifyAnObserver("BuyTimesSucceed", null);
		}
	}

	private void ResetCallback(ASObject response, ASObject request)
	{
		if(ActionResult.Check(response, ActionResult.Type.LABEL))
		{
			// A reset asks for fresh state and then notifies ResetFightSucceed, which the
			// controller uses to scroll back to the start.
			DoInitialize();
			NotifyAnObserver("ResetFightSucceed", null);
		}
	}
	
	public ExpeditionValue Data {
		get {
			return mData;
		}
	}
	
	public void DoInitialize()
	{
		mSocket.PushMessage(EXPEDITION_MODULE, EXPEDITION_INIT, null);
	}
	public void DoFight (int floor)
	{		
		BattleModel model = ModelManager.GetModel<BattleModel>();
		model.StartExpedtionBattle(floor);
	}
	
	public void DoGetReward(int floor)
	{
		ASObject postData = new ASObject();
		postData["floor_id"] = floor;
		mSocket.PushMessage(EXPEDITION_MODULE, EXPEDITION_GETREWARD, postData);
	}

	public void DoBuyTimes()
	{
		mSocket.PushMessage(EXPEDITION_MODULE, EXPEDITION_BUYTIMES, null);
	}
	public void DoResetFight()
	{
		mSocket.PushMessage(EXPEDITION_MODULE, EXPEDITION_RESETFIGHT, null);
	}
}
