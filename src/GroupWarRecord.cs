/*
 * Shows paged battle records for the current group war day in a vertical list. The list is
 * filtered by the All, Family or Player tab, or by a name search. mModel.Day picks the request:
 * days up to 3 use the preliminary request, and days 4, 5 and 6 each use their own final request.
 * The active tab or the search picks the filter arguments. Switching tabs or searching resets the
 * model's records and asks for page 1, while centering on an item asks for RecordPage + 1. Replies
 * reach OnGetRecordSucceed, which reveals the list and hands it the data.
 */
using UnityEngine;

public class GroupWarRecord : UIScriptBehaviour
{
	public VoidEventHandler OnClose;

	private UIToggle mTabAll;
	private UIToggle mTabFamily;
	private UIToggle mTabPlayer;
	private UIInput mSearchInput;

	private UICenterOnChild mCenterOnChild;
	private UIListLayoutVertical mLayout;
	
	private GroupWarModel mModel;

	protected override void Start()
	{
		mTabAll = UnityHelper.Get<UIToggle>(transform, "Top/Menu/TabAll");
		mTabFamily = UnityHelper.Get<UIToggle>(transform, "Top/Menu/TabFamily");
		mTabPlayer = UnityHelper.Get<UIToggle>(transform, "Top/Menu/TabPlayer");
		mSearchInput = UnityHelper.Get<UIInput>(transform, "Top/Search/Input");

		mLayout = UnityHelper.Get<UIListLayoutVertical>(transform, "Top/ScrollView/Layout");
		mCenterOnChild = mLayout.GetComponent<UICenterOnChild>();

		mLayout.ItemRenderer = AssetManager.LoadAtModule("GroupWarBattleRecordRender", "GroupWar");
		mLayout.EventHandler = OnCheckReport;

		mModel = ModelManager.GetModel<GroupWarModel>();
		mModel.AddObserver("GetRecordSucceed", OnGetRecordSucceed);
		
		mCenterOnChild.onCenter = OnCenter;

		EventDelegate.Add(mTabAll.onChange, OnChangeAll);
		EventDelegate.Add(mTabFamily.onChange, OnChangeFamily);
		EventDelegate.Add(mTabPlayer.onChange, OnChangePlayer);
		
		UIButton search = UnityHelper.GetButton(transform, "Top/Search/Button");
		UIButton back = UnityHelper.GetButton(transform, "Top/Menu/Back");
		EventDelegate.Add(search.onClick, OnClickSearch);
		EventDelegate.Add(back.onClick, OnClickBack);

		// Read clipRegion back
		UIPanel panel = UnityHelper.Get<UIPanel>(transform, "Top/ScrollView");
		Vector4 clipRegion = panel.baseClipRegion;
		// The clip height is the screen height minus 320, centered below the panel origin. For
		// example, RealHeight 960 gives w = 640 and y = -320.
		clipRegion.w = Config.RealHeight - 320.0f;
		clipRegion.y = -clipRegion.w / 2.0f;
		panel.baseClipRegion = clipRegion;
		
		// Update layout
		mLayout.transform.localPosition = new Vector3(320, clipRegion.y, 0);
		// Each cell is as tall as the visible area, so the list shows one record at a time and
		// UICenterOnChild snaps between whole records.
		mLayout.cellHeight = (int)clipRegion.w;
		// Hidden until the first reply arrives in OnGetRecordSucceed.
		mLayout.gameObject.SetActive(false);
		
		// Resize background size
		UIWidget outline = UnityHelper.Get<UIWidget>(transform, "Top/Outline");
		outline.height = (int)clipRegion.w;
		
		base.Start();
	}

	private void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("GetRecordSucceed", OnGetRecordSucceed);
			mModel = null;
		}
	}

	/// <summary>
	/// Runs when the list snaps to an item. It asks for page RecordPage + 1 with the same arguments
	/// as the active tab's change handler. Nothing is sent when no tab is on or the day is above 6.
	/// </summary>
	private void OnCenter(GameObject go)
	{
		// Request next page
		
		if (mTabAll.value)
		{
			if (mModel.Day <= 3)
			{
				mModel.DoGetPreliminary(mModel.Day, 2, mModel.RecordPage + 1, string.Empty);
			}
			else if (mModel.Day == 4)
			{
				mModel.DoGetFinal1(0, 1, mModel.RecordPage + 1, string.Empty, string.Empty);
			}
			else if (mModel.Day == 5)
			{
				mModel.DoGetFinal2(0, 2, mModel.RecordPage + 1, string.Empty);
			}
			else if (mModel.Day == 6)
			{
				mModel.DoGetFinal3(1, mModel.RecordPage + 1, 0, string.Empty);
			}
		}
		else if (mTabFamily.value)
		{
			if (mModel.Day <= 3)
			{
				mModel.DoGetPreliminary(mModel.Day, 3, mModel.RecordPage + 1, string.Empty);
			}
			else if (mModel.Day == 4)
			{
				mModel.DoGetFinal1(0, 16, mModel.RecordPage + 1, string.Empty, string.Empty);
			}
			else if (mModel.Day == 5)
			{
				mModel.DoGetFinal2(0, 5, mModel.RecordPage + 1, string.Empty);
			}
			else if (mModel.Day == 6)
			{
				mModel.DoGetFinal3(16, mModel.RecordPage + 1, 0, string.Empty);
			}
		}
		else if (mTabPlayer.value)
		{
			if (mModel.Day <= 3)
			{
				mModel.DoGetPreliminary(mModel.Day, 4, mModel.RecordPage + 1, string.Empty);
			}
			else if (mModel.Day == 4)
			{
				mModel.DoGetFinal1(0, 8, mModel.RecordPage + 1, string.Empty, string.Empty);
			}
			else if (mModel.Day == 5)
			{
				mModel.DoGetFinal2(0, 4, mModel.RecordPage + 1, string.Empty);
			}
			else if (mModel.Day == 6)
			{
				mModel.DoGetFinal3(8, mModel.RecordPage + 1, 0, string.Empty);
			}
		}
	}

	/// <summary>
	/// Toggle onChange fires both for the tab turning on and for the one turning off. The value
	/// check keeps the request to the newly selected tab.
	/// </summary>
	private void OnChangeAll()
	{
		if (mTabAll.value)
		{
			// ResetRecord runs before the page 1 request, so the new tab's pages start from the
			// model's reset state.
			mModel.ResetRecord();

			if (mModel.Day <= 3)
			{
				mModel.DoGetPreliminary(mModel.Day, 2, 1, string.Empty);
			}
			else if (mModel.Day == 4)
			{
				mModel.DoGetFinal1(0, 1, 1, string.Empty, string.Empty);
			}
			else if (mModel.Day == 5)
			{
				mModel.DoGetFinal2(0, 2, 1, string.Empty);
			}
			else if (mModel.Day == 6)
			{
				// DoGetFinal3 takes the filter value first and the page second, unlike the other
				// requests.
				mModel.DoGetFinal3(1, 1, 0, string.Empty);
			}
		}
	}

	private void OnChangeFamily()
	{
		if (mTabFamily.value)
		{
			mModel.ResetRecord();

			if (mModel.Day <= 3)
			{
				mModel.DoGetPreliminary(mModel.Day, 3, 1, string.Empty);
			}
			else if (mModel.Day == 4)
			{
				mModel.DoGetFinal1(0, 16, 1, string.Empty, string.Empty);
			}
			else if (mModel.Day == 5)
			{
				mModel.DoGetFinal2(0, 5, 1, string.Empty);
			}
			else if (mModel.Day == 6)
			{
				mModel.DoGetFinal3(16, 1, 0, string.Empty);
			}
		}
	}

	private void OnChangePlayer()
	{
		if (mTabPlayer.value)
		{
			mModel.ResetRecord();

			if (mModel.Day <= 3)
			{
				mModel.DoGetPreliminary(mModel.Day, 4, 1, string.Empty);
			}
			else if (mModel.Day == 4)
			{
				mModel.DoGetFinal1(0, 8, 1, string.Empty, string.Empty);
			}
			else if (mModel.Day == 5)
			{
				mModel.DoGetFinal2(0, 4, 1, string.Empty);
			}
			else if (mModel.Day == 6)
			{
				mModel.DoGetFinal3(8, 1, 0, string.Empty);
			}
		}
	}

	/// <summary>
	/// The row's data has to be a GroupWarReportValue, whose bkey starts the replay battle.
	/// </summary>
	private void OnCheckReport(string type, object data)
	{
		BattleModel battleModel = ModelManager.GetModel<BattleModel>();
		GroupWarReportValue reportValue = data as GroupWarReportValue;
		battleModel.StartGroupWarReportBattle(reportValue.bkey);
	}

	private void OnGetRecordSucceed(object data)
	{
		mLayout.gameObject.SetActive(true);
		mLayout.DataProvider = data as ListCollection;
	}

	/// <summary>
	/// An empty or null name shows an alert and sends nothing. Otherwise the search uses the same
	/// day switch with its own filter values and page 1.
	/// </summary>
	private void OnClickSearch()
	{
		string name = mSearchInput.value;
		if (string.IsNullOrEmpty(name))
		{
			LabelAlert.Show("請輸入玩家暱稱!", null);
			return;
		}

		mModel.ResetRecord();

		if (mModel.Day <= 3)
		{
			mModel.DoGetPreliminary(mModel.Day, 5, 1, name);
		}
		else if (mModel.Day == 4)
		{
			// The name goes in the fourth argument of DoGetFinal1, and its fifth string stays
			// empty.
			mModel.DoGetFinal1(0, 32, 1, name, string.Empty);
		}
		else if (mModel.Day == 5)
		{
			mModel.DoGetFinal2(0, 6, 1, name);
		}
		else if (mModel.Day == 6)
		{
			mModel.DoGetFinal3(32, 1, 0, name);
		}
	}

	private void OnClickBack()
	{
		// Destroy is deferred to the end of the frame, so OnClose runs before OnDestroy unhooks
		// the observer.
		Destroy(gameObject);
		if (OnClose != null)
		{
			OnClose();
		}
	}
}
