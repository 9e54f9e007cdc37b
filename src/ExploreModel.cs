/*
 * Client-side state for the exploration feature, kept in step with the server over socket module
 * 35. Each public Do* method pushes one request id, and the constructor registers a callback for
 * the matching reply id. Every callback checks the action result, copies fields into the shared
 * mArea, node, adventure, report and total objects, then raises a named observer event for the UI.
 * After Start, a one-second timer counts down the area's times locally and asks the server for
 * fresh state when either runs out; Clear stops that timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExploreModel : Model
{
	/// <summary>
	/// Like the other lists, this is assigned only in the constructor and later refilled in place
	/// through ObjectHelper.SetValue, so the references handed out by the properties stay current.
	/// </summary>
	private List<ExploreNodeValue> mNodes;
	private List<ExploreAdvValue> mAdvs;
	private List<ExploreReportValue> mReports;

	private List<XmlExploreShop> mShops;

	private ExploreAreaValue mArea;
	private ExploreTotalValue mTotal;

	/// <summary>
	/// Exploration currency balance. It is set from each init or explore reply and lowered locally
	/// after an exchange.
	/// </summary>
	private int mPaper = 0;

	private int mOpenType;

	private SocketManager mSocketManager;

	public ExploreModel()
	{
		mNodes = new List<ExploreNodeValue>();
		mAdvs = new List<ExploreAdvValue>();
		mReports = new List<ExploreReportValue>();

		mArea = new ExploreAreaValue();
		mArea.eventlist = new List<ExploreEventValue>();
		mTotal = new ExploreTotalValue();

		// Shop entries are read once from static XML data and are not reloaded afterwards.
		mShops = XmlModel.GetAll<XmlExploreShop>();

		mSocketManager = SocketManager.GetInstance();
		// Sub-ids 1, 2, 3, 5, 6, 7, 8 and 10 pair with the PushMessage calls in the Do* methods
		// below; no callback is registered here for 4 or 9.
		mSocketManager.RegisterCallback(35, 1, InitCallback, true);
		mSocketManager.RegisterCallback(35, 2, ExploreCallback, true);
		mSocketManager.RegisterCallback(35, 3, RefreshCallback, true);
		mSocketManager.RegisterCallback(35, 5, MeetingCallback, true);
		mSocketManager.RegisterCallback(35, 6, TotalCallback, true);
		mSocketManager.RegisterCallback(35, 7, ReportCallback, true);
		mSocketManager.RegisterCallback(35, 8, FinishCallback, true);
		mSocketManager.RegisterCallback(35, 10, ExchangeCallback, true);
	}

	private void InitCallback(ASObject response, ASObject request)
	{
		// This callback copies the same fields as ExploreCallback; only the observer event name
		// differs.
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			int status = (int)response["dstatus"];
			mArea.dstatus = status;
			mArea.area_id = (int)response["area_id"];
			mArea.ctime = (int)response["ctime"];
			mArea.nexttime = (int)response["nexttime"];
			mArea.battle_num = (int)response["battle_num"];
			mPaper = (int)response["paper"];

			ObjectHelper.SetValue(mArea.eventlist, response["eventlist"]);
			ObjectHelper.SetValue(mNodes, response["arealist"]);
			ObjectHelper.SetValue(mAdvs, response["adventurelist"]);

			// adv_cout mirrors the adventure count, so views that hold only mArea can show it.
			mArea.adv_cout = mAdvs.Count;

			NotifyAnObserver("InitSucceed", mArea);
		}
	}

	private void ExploreCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			mArea.dstatus = (int)response["dstatus"];
			mArea.area_id = (int)response["area_id"];
			mArea.ctime = (int)response["ctime"];
			mArea.nexttime = (int)response["nexttime"];
			mArea.battle_num = (int)response["battle_num"];
			mPaper = (int)response["paper"];

			ObjectHelper.SetValue(mArea.eventlist, response["eventlist"]);
			ObjectHelper.SetValue(mNodes, response["arealist"]);
			ObjectHelper.SetValue(mAdvs, response["adventurelist"]);

			mArea.adv_cout = mAdvs.Count;

			NotifyAnObserver("ExploreSucceed", mArea);
		}
	}

	private void RefreshCallback(ASObject response, ASObject request)
	{
		// The server message is shown whether or not the refresh succeeded; only result 1 updates
		// battle_num.
		ActionResult refresh = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		LabelAlert.Show(refresh.msg, null);
		if (refresh.result == 1)
		{
			mArea.battle_num = (int)response["battle_num"];
			NotifyAnObserver("RefreshSucceed", null);
		}
	}

	private void MeetingCallback(ASObject response, ASObject  request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			// The idx comes from the request this reply answers, not from the response, and the
			// first adventure with that idx is dropped.
			int idx = (int)request["idx"];
			RemoveAdv(idx);
			mArea.adv_cout = mAdvs.Count;
			List<ResourceValue> rewards = ObjectHelper.Get<List<ResourceValue>>(response["reward"]);
			NotifyAnObserver("MeetingSucceed", rewards);
		}
	}

	private void TotalCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			mTotal.commonlist = ObjectHelper.Get<ExploreCommonValue>(response["commonlist"]);
			mTotal.bosslist = ObjectHelper.Get<ExploreBossValue>(response["bosslist"]);
			mTotal.pvplist = ObjectHelper.Get<ExplorePvPValue>(response["pvplist"]);
			NotifyAnObserver("InitTotalSucceed", null);
		}
	}

	private void ReportCallback(ASObject response, ASObject  request)
	{
		if (ActionResult.Check(response["actionResult"], ActionResult.Type.LABEL))
		{
			ObjectHelper.SetValue(mReports, response["battlelist"]);
			NotifyAnObserver("InitReportSucceed", null);
		}
	}

	private void FinishCallback(ASObject response, ASObject  request)
	{
		if (ActionResult.Check(response, ActionResult.Type.LABEL))
		{
			// Zeroing ctime makes OnTimer return early, so the countdown and the automatic
			// re-initialise stop until new state arrives. nexttime keeps its old value.
			mArea.dstatus = 0;
			mArea.area_id = 0;
			mArea.ctime = 0;

			NotifyAnObserver("FinishSucceed", null);
		}
	}

	private void ExchangeCallback(ASObject response, ASObject request)
	{
		ActionResult action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (action.result == 1)
		{
			List<ResourceValue> rewards = ObjectHelper.Get<List<ResourceValue>>(response["listvo"]);
			RewardPopup.Show(rewards, (EventHandler)null, string.Empty, 0, string.Empty);

			int sid = (int)request["sid"];
			int num = (int)request["num"];
			XmlExploreShop xml = XmlModel.Get<XmlExploreShop>(sid);
			// Only paper-priced items lower the local balance. For example, exchange_cost 10 and
			// num 3 subtract 30, while other items leave mPaper unchanged until the next init or
			// explore reply.
			if (xml != null && xml.exchange_cost > 0)
			{
				mPaper -= xml.exchange_cost * num;
			}

			NotifyAnObserver("ExchangeSucceed", null);
		}
		else
		{
			LabelAlert.Show(action.msg, null);
		}
	}

	private void OnTimer()
	{
		// A ctime of 0 means no exploration is running, so nothing counts down.
		if (mArea.ctime == 0)
		{
			return;
		}

		mArea.ctime--;
		mArea.nexttime--;

		NotifyAnObserver("Timer", null);

		// Each tick is one second. With ctime 1, the tick drops it to 0, raises Timer, then
		// requests fresh state through DoInitialize.
		if (mArea.nexttime <= 0 || mArea.ctime <= 0)
		{
			DoInitialize();
		}
	}

	private void RemoveAdv(int idx)
	{
		// Removes only the first match; an unknown idx leaves the list unchanged.
		for (int i = 0; i < mAdvs.Count; i++)
		{
			if (mAdvs[i].idx == idx)
			{
				mAdvs.RemoveAt(i);
				return;
			}
		}
	}

	public void DoInitialize()
	{
		mSocketManager.PushMessage(35, 1, null);
	}

	public void DoStartExplore(int areaID, int time)
	{
		ASObject data = new ASObject();
		data["area_id"] = areaID;
		data["cost_id"] = time;
		mSocketManager.PushMessage(35, 2, data);
	}

	public void DoRefresh()
	{
		mSocketManager.PushMessage(35, 3, null);
	}

	public void DoMeeting(int idx, int answer)
	{
		ASObject data = new ASObject();
		data["idx"] = idx;
		data["answer_id"] = answer;
		mSocketManager.PushMessage(35, 5, data);
	}

	public void DoInitTotal()
	{
		mSocketManager.PushMessage(35, 6, null);
	}

	public void DoInitReport()
	{
		mSocketManager.PushMessage(35, 7, null);
	}

	public void DoFinish()
	{
		mSocketManager.PushMessage(35, 8, null);
	}

	public void DoExchange(int id, int num)
	{
		ASObject data = new ASObject();
		data["sid"] = id;
		data["num"] = num;
		mSocketManager.PushMessage(35, 10, data);
	}

	/// <summary>
	/// The countdown runs only after this call registers OnTimer with a one-second interval; Clear
	/// removes it again.
	/// </summary>
	public void Start()
	{
		UpdateManager.GetInstance().AddTimerHandler(OnTimer, 1f, -1);
	}

	public List<ExploreNodeValue> Nodes
	{
		get { return mNodes; }
	}

	public List<ExploreAdvValue> Advs
	{
		get { return mAdvs; }
	}

	public List<ExploreReportValue> Reports
	{
		get { return mReports; }
	}

	public List<XmlExploreShop> Shops
	{
		get { return mShops; }
	}

	public ExploreAreaValue Area
	{
		get { return mArea; }
	}

	public ExploreTotalValue Total
	{
		get { return mTotal; }
	}

	public int Paper
	{
		get { return mPaper; }
	}

	/// <summary>
	/// This value is stored for callers only; nothing in this model reads it.
	/// </summary>
	public int OpenType
	{
		get { return mOpenType; }
		set { mOpenType = value; }
	}

	/// <summary>
	/// Linear search by area_id; returns null when no node matches.
	/// </summary>
	public ExploreNodeValue GetNodeByID(int id)
	{
		for (int i = 0; i < mNodes.Count; i++)
		{
			if (mNodes[i].area_id == id)
			{
				return mNodes[i];
			}
		}

		return null;
	}

	public void Clear()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
	}
}
