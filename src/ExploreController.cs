/*
 * Runs the exploration screen. Start fits the scroll clip to the screen height, sets up the node
 * list, subscribes to the ExploreModel events it handles and then asks the model to initialize.
 * Model replies arrive in the On...Succeed handlers, which build or patch the node list data and
 * refresh whichever child panels exist. Child panels report clicks back through the single
 * OnTrigger switch, which opens panels or sends model requests. Panels are built from prefabs
 * under this transform and cached in fields; several paths destroy a panel and null its field so
 * the next open builds a new one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExploreController : UIScriptBehaviour
{
	private GameObject mContent;
	private UIExploreNode mNode;
	private UIExploreArea mArea;
	private UIExploreMeeting mMeeting;
	private UIExploreTotal mTotal;
	private UIExploreReport mReport;
	private UIExploreShop mShop;
	private UIExploreExchange mExchange;
	private UIExploreTimeSelector mTimeSelector;
	private UIExploreMeetSelector mMeetSelector;
	private GameObject mRedPoint;

	private UIListContent mLayout;
	private ExploreModel mModel;

	protected override void Start()
	{
		mContent = UnityHelper.GetObject(transform, "Content");

        UIPanel panel = UnityHelper.Get<UIPanel>(mContent, "ScrollView");
        Vector4 clipRegion = panel.baseClipRegion;
        // The clip height is the screen height minus 296 units, and y at minus half that height
        // puts the clip's top edge at the panel origin; for example, RealHeight 1136 gives w 840
        // and y -420, so the clip spans 0 to -840.
        clipRegion.w = Config.RealHeight - 296f;
        clipRegion.y = -clipRegion.w / 2f;
        panel.baseClipRegion = clipRegion;

		mLayout = UnityHelper.Get<UIListContent>(panel, "Layout");
		// Each list row is built from this prefab, and row events go to the same OnTrigger switch
		// used by the child panels.
		mLayout.ItemRenderer = AssetManager.LoadAtModule("ExploreNodeRender", "Explore");
		mLayout.eventHandler = OnTrigger;

		UIButton mShopButton = UnityHelper.GetButton(mContent, "Button");
		EventDelegate.Add(mShopButton.onClick, OnClickShop);
		// The red point is a child of the shop button and is switched on in OnInitSucceed and
		// OnExchangeSucceed when mModel.Paper is at least 225.
		mRedPoint = UnityHelper.GetObject(mShopButton, "Sprite");

		GameObject userInfoPrefab = AssetManager.LoadAtControls("SubUserInfoBattle");
		GameObject userInfoGo = Instantiate(userInfoPrefab) as GameObject;

		userInfoGo.transform.parent = transform;
		userInfoGo.transform.localScale = Vector3.one;
		userInfoGo.transform.localPosition = new Vector3(0, -65, 0);

		// Observers are added before DoInitialize and Start so the replies to those requests reach
		// the handlers below.
		mModel = ModelManager.GetModel<ExploreModel>();
		mModel.AddObserver(ExploreEventType.INIT_SUCCEED, OnInitSucceed);
		mModel.AddObserver(ExploreEventType.INIT_TOTAL_SUCCEED, OnInitTotalSucceed);
		mModel.AddObserver(ExploreEventType.INIT_REPORT_SUCCEED, OnInitReportSucceed);
		mModel.AddObserver(ExploreEventType.EXPLORE_SUCCEED, OnExploreSucceed);
		mModel.AddObserver(ExploreEventType.MEETING_SUCCEED, OnMeetingSucceed);
		mModel.AddObserver(ExploreEventType.REFRESH_SUCCEED, OnRefreshSucceed);
		mModel.AddObserver(ExploreEventType.FINISH_SUCCEED, OnFinishSucceed);
		mModel.AddObserver(ExploreEventType.EXCHANGE_SUCCEED, OnExchangeSucceed);
		mModel.AddObserver(ExploreEventType.TIMER, OnTimer);

		mModel.DoInitialize();
		mModel.Start();

		base.Start();
	}

	/// <summary>
	/// Creates the node panel on first use, then reuses it until OnExploreSucceed destroys it; the
	/// data is the model's node for this area id.
	/// </summary>
	private void OpenNode(int id)
	{
		if (mNode == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("ExploreNode", "Explore");
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;

			mNode = go.GetComponent<UIExploreNode>();
			mNode.onTrigger = OnTrigger;
		}
		mNode.gameObject.SetActive(true);
		mNode.Data = mModel.GetNodeByID(id);
	}

	/// <summary>
	/// The panel is never hidden here; it is closed by destroying it (CLOSE_AREA, OnFinishSucceed),
	/// which also nulls mArea, so the handlers that test mArea for null only act while it exists.
	/// </summary>
	private void OpenArea()
	{
		if (mArea == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("ExploreArea", "Explore");
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			
			mArea = go.GetComponent<UIExploreArea>();
			mArea.onTrigger = OnTrigger;
		}
		mArea.Data = mModel.Area;
	}

	private void OpenMeeting()
	{
		if (mMeeting == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("ExploreMeeting", "Explore");
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;

			mMeeting = go.GetComponent<UIExploreMeeting>();
			mMeeting.onTrigger = OnTrigger;
		}
		mMeeting.gameObject.SetActive(true);
		// A fresh ListCollection wraps mModel.Advs on every open and again in OnMeetingSucceed.
		mMeeting.Data = new ListCollection(mModel.Advs);
	}

	/// <summary>
	/// Opens without data; OnInitTotalSucceed fills it when the DoInitTotal reply arrives and the
	/// panel exists.
	/// </summary>
	private void OpenTotal()
	{
		if (mTotal == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("ExploreTotal", "Explore");
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;

			mTotal = go.GetComponent<UIExploreTotal>();
			mTotal.onTrigger = OnTrigger;
		}
		mTotal.gameObject.SetActive(true);
	}

	private void OpenReport()
	{
		if (mReport == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("ExploreReport", "Explore");
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;

			mReport = go.GetComponent<UIExploreReport>();
			mReport.onTrigger = OnTrigger;
		}
		mReport.gameObject.SetActive(true);
	}

	/// <summary>
	/// data is the ExploreNodeValue from CLICK_START; DO_EXPLORE later reads it back from
	/// mTimeSelector.Data to get the area id.
	/// </summary>
	private void OpenTimeSelector(object data)
	{
		if (mTimeSelector == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("ExploreTimeSelector", "Explore");
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;

			mTimeSelector = go.GetComponent<UIExploreTimeSelector>();
			mTimeSelector.onTrigger = OnTrigger;
		}
		mTimeSelector.Data = data;
		mTimeSelector.gameObject.SetActive(true);
	}

	/// <summary>
	/// No cached instance here: each call builds a new panel and overwrites mMeetSelector, so
	/// DO_MEETING always reads the most recently opened selector.
	/// </summary>
	private void OpenMeetSelector(object data)
	{
		GameObject prefab = AssetManager.LoadAtModule("ExploreMeetSelector", "Explore");
		GameObject go = Instantiate(prefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;
		
		mMeetSelector = go.GetComponent<UIExploreMeetSelector>();
		mMeetSelector.onTrigger = OnTrigger;
		mMeetSelector.Data = data;
	}

	private void OpenShop()
	{
		if (mShop == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("ExploreShop", "Explore");
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;

			mShop = go.GetComponent<UIExploreShop>();
			mShop.onTrigger = OnTrigger;
		}
		// The main content stays hidden while the shop is shown; CLOSE_SHOP reverses both steps.
		mContent.gameObject.SetActive(false);
		mShop.gameObject.SetActive(true);
		mShop.Data = mModel.Paper;
	}

	private void OpenExchange(object data)
	{
		if (mExchange == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("ExploreExchange", "Explore");
			GameObject go = Instantiate(prefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			
			mExchange = go.GetComponent<UIExploreExchange>();
		}
		mExchange.gameObject.SetActive(true);
		mExchange.Data = data;
	}

	/// <summary>
	/// Clears the status of the first row whose status is non-zero and stops there, so at most one
	/// row changes; OnFinishSucceed calls it before destroying the area panel.
	/// </summary>
	private void ResetNodeTime()
	{
		ListCollection dp = mLayout.DataProvider;
		if (dp == null)
			return;

		for (int i = 0; i < dp.Count; ++i)
		{						
			ExploreNodeValue item = dp[i] as ExploreNodeValue;
			if (item.status != 0)
			{
				item.status = 0;
				dp.UpdateItem(item);
				break;
			}
		}
	}

	/// <summary>
	/// Walks the rows in order and changes at most one: a row with this area id takes the new
	/// status and time; when id is 0, the first row with a non-zero status is reset to 0 instead.
	/// For example, id 0 with statuses [0, 2, 0] resets the second row and breaks.
	/// </summary>
	private void UpdateNodeTime(int id, int status, int time)
	{
		ListCollection dp = mLayout.DataProvider;
		if (dp == null)
			return;

		for (int i = 0; i < dp.Count; ++i)
		{
			ExploreNodeValue item = dp[i] as ExploreNodeValue;
			if (item.area_id == id)
			{
				item.status = status;
				item.time = time;
				dp.UpdateItem(item);
				break;
			}
			else if (id == 0 && item.status != 0)
			{
				item.status = 0;
				dp.UpdateItem(item);
				break;
			}
		}
	}

	/// <summary>
	/// Removes the same nine observers that Start added, then clears the model and drops the
	/// reference so the null check skips this work on a later call.
	/// </summary>
	private void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver(ExploreEventType.INIT_SUCCEED, OnInitSucceed);
			mModel.RemoveObserver(ExploreEventType.INIT_TOTAL_SUCCEED, OnInitTotalSucceed);
			mModel.RemoveObserver(ExploreEventType.INIT_REPORT_SUCCEED, OnInitReportSucceed);
			mModel.RemoveObserver(ExploreEventType.EXPLORE_SUCCEED, OnExploreSucceed);
			mModel.RemoveObserver(ExploreEventType.MEETING_SUCCEED, OnMeetingSucceed);
			mModel.RemoveObserver(ExploreEventType.REFRESH_SUCCEED, OnRefreshSucceed);
			mModel.RemoveObserver(ExploreEventType.FINISH_SUCCEED, OnFinishSucceed);
			mModel.RemoveObserver(ExploreEventType.EXCHANGE_SUCCEED, OnExchangeSucceed);
			mModel.RemoveObserver(ExploreEventType.TIMER, OnTimer);

			mModel.Clear();
			mModel = null;
		}
	}

	/// <summary>
	/// data is the current area state. The first reply builds the whole list; later replies only
	/// patch the matching row through UpdateNodeTime.
	/// </summary>
	private void OnInitSucceed(object data)
	{
		ExploreAreaValue update = data as ExploreAreaValue;

		mRedPoint.SetActive(mModel.Paper >= 225);

		if (mLayout.DataProvider == null)
		{
			List<ExploreNodeValue> nodes = mModel.Nodes;
			ListCollection dp = new ListCollection();

			for (int i = 0; i < nodes.Count; i++)
			{
				// The area's config decides whether the row is listed, and a node whose area id
				// matches the update takes its status and time before being added.
				XmlExploreArea area = XmlModel.Get<XmlExploreArea>(nodes[i].area_id);
				if (update.area_id == nodes[i].area_id)
				{
					nodes[i].status = update.dstatus;
					nodes[i].time = update.ctime;
				}

				// A node with no config or no prerequisite area (area_basis 0) is always listed;
				// otherwise it is listed only when the prerequisite node has opened 1. For
				// example, nodes A (no basis), B (basis A, A opened 1) and C (basis B, B opened 0)
				// give the list [A, B], reversed to [B, A].
				if (area == null || area.area_basis == 0)
				{
					dp.Add(nodes[i]);
				}
				else
				{
					ExploreNodeValue node = mModel.GetNodeByID(area.area_basis);
					if (node != null && node.opened == 1)
					{
						dp.Add(nodes[i]);
					}
				}
			}
			dp.Reverse();
			mLayout.DataProvider = dp;
		}
		else
		{
			UpdateNodeTime(update.area_id, update.dstatus, update.ctime);
		}

		if (mArea != null)
		{
			mArea.Data = update;
		}

		// OpenType 1 asks for the shop to open once after init; it is reset to 0 first so later
		// init replies don't reopen it.
		if (mModel.OpenType == 1)
		{
			mModel.OpenType = 0;
			OpenShop();
		}
	}

	private void OnInitTotalSucceed(object data)
	{
		if (mTotal != null)
		{
			mTotal.Data = mModel.Total;
		}
	}

	private void OnInitReportSucceed(object data)
	{
		if (mReport != null)
		{
			ListCollection dp = new ListCollection(mModel.Reports);
			// Reversed so the last report in mModel.Reports is shown first.
			dp.Reverse();
			mReport.Data = dp;
		}
	}

	/// <summary>
	/// The reply to DO_EXPLORE: the row is patched, then the time selector and node panel are
	/// destroyed and the area panel opens. Both fields are dereferenced without a null check, so
	/// both panels must exist when this arrives.
	/// </summary>
	private void OnExploreSucceed(object data)
	{
		ExploreAreaValue vdata = data as ExploreAreaValue;

		UpdateNodeTime(vdata.area_id, vdata.dstatus, vdata.ctime);

		Destroy(mTimeSelector.gameObject);
		Destroy(mNode.gameObject);

		mTimeSelector = null;
		mNode = null;

		OpenArea();
	}

	private void OnMeetingSucceed(object data)
	{
		List<ResourceValue> result = data as List<ResourceValue>;
		RewardPopup.Show(result);

		if (mMeeting != null)
		{
			mMeeting.Data = new ListCollection(mModel.Advs);
		}

		// While entries remain, the selector opens again for the first one in mModel.Advs, as a
		// new instance each time.
		if (mModel.Advs.Count > 0)
		{
			OpenMeetSelector(mModel.Advs[0]);
		}

		if (mArea != null)
		{
			mArea.UpdateMeetCount();
		}
	}

	private void OnRefreshSucceed(object data)
	{
		if (mArea != null)
		{
			mArea.UpdateAbility();
		}
	}

	/// <summary>
	/// Does nothing unless the area panel exists; otherwise it resets the one active row and
	/// destroys the panel.
	/// </summary>
	private void OnFinishSucceed(object data)
	{	
		if (mArea != null)
		{
			ResetNodeTime();

			Destroy(mArea.gameObject);
			mArea = null;
		}
	}

	private void OnExchangeSucceed(object data)
	{	
		mRedPoint.SetActive(mModel.Paper >= 225);

		if (mShop != null)
		{
			mShop.Data = mModel.Paper;
		}
	}

	private void OnTimer(object data)
	{
		if (mArea != null)
		{
			mArea.UpdateTime();
		}
	}

	private void OnClickShop()
	{
		OpenShop();
	}

	/// <summary>
	/// Single entry point for row and panel events; type picks the action and data carries the
	/// event's payload.
	/// </summary>
	private void OnTrigger(string type, object data)
	{
		switch (type)
		{
			case ExploreEventType.CLICK_NODE:
				ExploreNodeValue value = data as ExploreNodeValue;
				// With mModel.Area.dstatus 0 the node panel opens; otherwise a row with non-zero
				// status opens the area panel, and any other row raises an alert naming the area
				// from mModel.Area.
				if (mModel.Area.dstatus == 0)
				{
					OpenNode(value.area_id);
				}
				else if (value.status != 0)
				{
					OpenArea();
				}
				else
				{
					XmlExploreArea area1 = XmlModel.Get<XmlExploreArea>(mModel.Area.area_id);
					LabelAlert.Show("您當前仍在" + area1.name + "區域探索中。");
				}
				break;
			case ExploreEventType.CLICK_START:
				ExploreNodeValue vdata = data as ExploreNodeValue;
				// A node with opened 0 shows the requirement message built from its own config and
				// its prerequisite area's config, listing open_need2 and open_need1; an opened
				// node goes to the time selector.
				if (vdata.opened == 0)
				{
					XmlExploreArea area = XmlModel.Get<XmlExploreArea>(vdata.area_id);
					XmlExploreArea preArea = XmlModel.Get<XmlExploreArea>(area.area_basis);
					string message = "要開始[ff9900]" + area.name + "[-]的探索，需要";
					message += "[ff9900]" + preArea.name + "[-]區域達到以下戰績要求：\n";
					message += "[ff00ff]BOSS戰績[-] " + area.open_need2;
					message += "\n[ff00ff]PVP戰績[-] " + area.open_need1;
					Alert.Show(message);
				}
				else
				{
					OpenTimeSelector(vdata);
				}
                break;
			case ExploreEventType.CLICK_REFRESH:			
				mModel.DoRefresh();
				break;
			case ExploreEventType.CLICK_TOTAL:				
				mModel.DoInitTotal();
				OpenTotal();
				break;
			case ExploreEventType.CLICK_MEETING:				
				OpenMeeting();
				break;
			case ExploreEventType.CLICK_REPORT:				
				mModel.DoInitReport();
				OpenReport();
				break;
			case ExploreEventType.CLICK_EXCHANGE:				
				OpenExchange(data);
				break;
			case ExploreEventType.SELECT_MEET:				
				OpenMeetSelector(data);
				break;
			case ExploreEventType.DO_MEETING:
				// The selected entry comes from the latest meet selector and the int choice from
				// data; both go to DoMeeting.
				ExploreAdvValue adv = mMeetSelector.Data as ExploreAdvValue;
				mModel.DoMeeting(adv.idx, (int)data);
				break;
			case ExploreEventType.DO_CHECK_REPORT:
				ExploreReportValue report = data as ExploreReportValue;
				BattleModel bModel = ModelManager.GetModel<BattleModel>();			
				// The report's battle_key is handed to BattleModel to start the report battle.
				bModel.StartReportBattle(report.battle_key);
				break;
			case ExploreEventType.DO_EXPLORE:
				// The area id comes from the node stored in the time selector, and data is the int
				// chosen there.
				ExploreNodeValue enode = mTimeSelector.Data as ExploreNodeValue;
				mModel.DoStartExplore(enode.area_id, (int)data);
				break;
			case ExploreEventType.CLICK_FINISH:	
				mModel.DoFinish();
				break;
			case ExploreEventType.CLICK_INSERT:
				ModuleManager.Show("Stone");
				break;
			case ExploreEventType.CLOSE_SHOP:
				mShop.gameObject.SetActive(false);
				mContent.SetActive(true);
				break;
			case ExploreEventType.CLOSE_AREA:			
				Destroy(mArea.gameObject);
				mArea = null;
				break;
		}
	}
}

/// <summary>
/// Event names shared by the model notifications registered in Start and the panel triggers handled
/// in OnTrigger.
/// </summary>
public class ExploreEventType
{
	public const string INIT_SUCCEED = "InitSucceed";
	public const string INIT_TOTAL_SUCCEED = "InitTotalSucceed";
	public const string INIT_REPORT_SUCCEED = "InitReportSucceed";
	public const string EXPLORE_SUCCEED = "ExploreSucceed";
	public const string REFRESH_SUCCEED = "RefreshSucceed";
	public const string MEETING_SUCCEED = "MeetingSucceed";
	public const string FINISH_SUCCEED = "FinishSucceed";
	public const string EXCHANGE_SUCCEED = "ExchangeSucceed";

	public const string TIMER = "Timer";
	public const string SELECT_MEET = "OpenMeeting";
	public const string CLOSE_SHOP = "CloseShop";
	public const string CLOSE_AREA = "CloseArea";
	public const string CLICK_NODE = "ClickNode";
	public const string CLICK_START = "ClickStart";
	public const string CLICK_REFRESH = "ClickRefresh";
	public const string CLICK_TOTAL = "ClickTotal";
	public const string CLICK_MEETING = "ClickMeeting";
	public const string CLICK_REPORT = "ClickReport";
	public const string CLICK_EXCHANGE = "ClickExchange";
	public const string CLICK_FINISH = "ClickFinish";
	public const string CLICK_INSERT = "ClickInsert";
	public const string DO_EXPLORE = "DoExplore";
	public const string DO_MEETING = "DoMeeting";
	public const string DO_CHECK_REPORT = "DoCheckReport";
}
