/*
 * Client side of the copper feature's server traffic. The constructor registers a socket callback
 * for each (30, n) reply that the Do*Request methods push, plus a (100, 102) notice. Each callback
 * checks the ActionResult and republishes the payload to observers under a result name. The region
 * and page of the last successful page fetch are kept so that a new_peento notice can fetch that
 * same page again. Occupying is not a socket call but a battle started through BattleModel.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopperModel : Model
{
	SocketManager mSocketManager;
	BattleModel mBattleModel;

	/// <summary>
	/// Start at region 1, page 1, and only OnGetCopper overwrites them, using the request that
	/// succeeded.
	/// </summary>
	int mRegion = 1;
	int mPage = 1;

	public CopperModel()
	{
		mBattleModel = ModelManager.GetModel<BattleModel> ();
		mSocketManager = SocketManager.GetInstance ();
		mSocketManager.RegisterCallback (30, 01, OnGetCopper, true);
		mSocketManager.RegisterCallback (30, 02, OnOccupPeentoPos, true);
		mSocketManager.RegisterCallback (30, 03, OnFindpeento, true);
		mSocketManager.RegisterCallback (30, 04, OnOpenPeentoMail, true);
		mSocketManager.RegisterCallback (30, 05, OnOpenServerOccup, true);
		mSocketManager.RegisterCallback (30, 06, OnDropPeentoTree, true);
		mSocketManager.RegisterCallback (30, 07, OnOverPeentoTime, true);
		mSocketManager.RegisterCallback (100, 102, OnUpdataCopper, true);

	}

	private void OnUpdataCopper(ASObject response, ASObject request)
	{
		NoticeValue notice = ObjectHelper.Get<NoticeValue> (response);
		// Other notice types are ignored here.
		if (notice.type == "new_peento") {
			ASObject requestObj = new ASObject ();
			requestObj ["region_id"] = mRegion;
			requestObj ["page_id"] = mPage;
			DoGetCopperRequest (requestObj);
		}
	}

	/// <summary>
	/// 藥田資訊
	/// </summary>
	private void OnGetCopper(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		if (ActionResult.Check (result, true)) {
			List<CopperUserInfoVO> user = ObjectHelper.Get<List<CopperUserInfoVO>>(response ["selfinfo"]);
			List<CopperPageInfoVO> pageInfo = ObjectHelper.Get<List<CopperPageInfoVO>>(response ["pageinfo"]);
			// Taken from the request, not the response, so they match what was asked for.
			mRegion = (int)request ["region_id"];
			mPage = (int)request ["page_id"];
			ASObject obj = new ASObject ();
			obj ["UserInfo"] = user;
			obj ["PageInfo"] = pageInfo;
			NotifyAnObserver ("GetCopperResult", obj);
		}
	}

	public void DoGetCopperRequest(ASObject obj)
	{
		mSocketManager.PushMessage(30, 1, obj);
	}

	private void OnOccupPeentoPos(ASObject response, ASObject request)
	{
		BattleFightValue battleResult = response["data"] as BattleFightValue;

		// Only result 1 sends a notification; any other result produces no event.
		if (battleResult.actionResult.result == 1)
		{
			NotifyAnObserver("OccupPeentoPosResult", null);
		}
	}

	public void DoOccupPeentoPosRequest(ASObject obj)
	{
		// Both observers are added for each request, and whichever of BattleStart or BattleError
		// fires removes both, so each attempt leaves no handler behind.
		mBattleModel.AddObserver("BattleStart", OnAttackBoss);
		mBattleModel.AddObserver("BattleError", OnAttackError);
		BattlePeentoValue value = ObjectHelper.Get<BattlePeentoValue> (obj);
		mBattleModel.StartBattle (value);
	}

	private void OnAttackBoss (object data)
	{
		mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
		mBattleModel.RemoveObserver("BattleError", OnAttackError);
	}

	private void OnAttackError (object data)
	{
		mBattleModel.RemoveObserver("BattleStart", OnAttackBoss);
		mBattleModel.RemoveObserver("BattleError", OnAttackError);
	}

	/// <summary>
	/// 尋找藥田
	/// </summary>
	private void OnFindpeento(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		// Check is called with false here, and this handler shows result.msg itself on success. On
		// failure it shows msg only when status is 0.
		if (ActionResult.Check (result, false)) {
			LabelAlert.Show (result.msg);
			ASObject obj = new ASObject ();
			obj ["page_id"] = (int)response ["page_id"];
			obj ["region_id"] = (int)response ["region_id"];
			NotifyAnObserver ("FindpeentoResult", obj);
		} else {
			if (result.status == 0) {
				LabelAlert.Show (result.msg);
			}
		}
	}

	public void DoFindpeentoRequest(ASObject obj)
	{
		mSocketManager.PushMessage(30, 3, obj);
	}

	/// <summary>
	/// 他人搶田郵件
	/// </summary>
	private void OnOpenPeentoMail(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if(ActionResult.Check(result, true))
		{
			List<CopperMailVO> mailinfo = ObjectHelper.Get<List<CopperMailVO>>(response["mailinfo"]);
			NotifyAnObserver("OpenPeentoMailResult", mailinfo);
		} else {
			if (result.status == 0) {
				LabelAlert.Show (result.msg);
			}
		}
	}

	public void DoOpenPeentoMailRequest(ASObject obj)
	{
		mSocketManager.PushMessage(30, 4, obj);
	}

	/// <summary>
	/// 全服搶田資訊
	/// </summary>
	private void OnOpenServerOccup(ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if(ActionResult.Check(result, true))
		{
			List<CopperMsgVO> mailinfo = ObjectHelper.Get<List<CopperMsgVO>>(response["mailinfo"]);
			NotifyAnObserver("OpenServerOccupResult", mailinfo);
		}
	}

	public void DoOpenServerOccupRequest()
	{
		mSocketManager.PushMessage(30, 5, null);
	}

	private void OnDropPeentoTree(ASObject response, ASObject request)
	{
		// Parsed from the whole response rather than from an actionResult field, as in
		// OnOverPeentoTime.
		ActionResult result = ObjectHelper.Get<ActionResult> (response);
		if (ActionResult.Check (result, true)) {
			// Drop and extend both publish OccupPeentoPosResult, so listeners refresh the same way
			// as after an occupation.
			NotifyAnObserver("OccupPeentoPosResult", null);
		}
	}

	public void DoDropPeentoTreeRequest(ASObject obj)
	{
		mSocketManager.PushMessage(30, 6, obj);
	}

	//延時
	private void OnOverPeentoTime (ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult> (response);
		if (ActionResult.Check (result, true)) {
			LabelAlert.Show ("成功延長佔領時間8小時");
			NotifyAnObserver ("OccupPeentoPosResult", null);
		}
	}

	public void DoOverPeentoTimeRequest(ASObject obj)
	{
		mSocketManager.PushMessage(30, 7, obj);
	}
}
