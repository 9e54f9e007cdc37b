/*
 * Runs the dungeon screen, whose general, elite and activity tabs share one scrolling list; each
 * tab swaps the list's data provider. Start wires the tab toggles and the elite buy button,
 * subscribes to DungeonModel notifications, then calls InitializeData. Data requested from the
 * model comes back through the observer callbacks, which fill the list, update the remaining elite
 * count and the red points, and open child panels (map, elite fight, farm fight) under this
 * transform. List item clicks come back through OnTriggerEvent, keyed by a type string. OpenID,
 * EliteOpenID and TabType on the model act as pending requests and are reset to 0 once used.
 */
using UnityEngine;

using System.Collections.Generic;

public class DungeonController : MonoBehaviour
{
	/// <summary>
	/// Tab toggles; their onChange fires when a toggle turns on and when it turns off, so each
	/// handler only acts when its value is true.
	/// </summary>
	public UIToggle tabGeneral;
	public UIToggle tabElite;
	public UIToggle tabActivity;

	/// <summary>
	/// Panel holding the shared list; Start resizes its clip region to fit the screen height.
	/// </summary>
	public UIPanel scrollView;

	/// <summary>
	/// Holds the remaining elite count label; only the elite tab shows it.
	/// </summary>
	public UIPanel dungeonCountPanel;
	public UILabel dungeonCount;
	public UIButton dungeonEliteAddCount;

	/// <summary>
	/// Tab red points; checkRedPoint reads their active state to decide whether to clear the
	/// navigation flag.
	/// </summary>
	public UISprite eliteRedPoint;
	public UISprite activityRedPoint;

	/// <summary>
	/// Child panels are created lazily under this transform and reused; the elite fight panel is
	/// destroyed and nulled after a win, so the next entry creates it again.
	/// </summary>
	private GameObject dungeonMapGO;
	private GameObject dungeonEliteFightGO;
	private GameObject dungeonFarmFightGO;

	private UIListContent mListContent;

	private DungeonModel mModel;
	private FateModel mFateModel;

	/// <summary>
	/// 0 before any tab is chosen, then 1 general, 2 elite, 3 activity; used to switch back to the
	/// previous toggle when a level-gated tab is refused.
	/// </summary>
	private int _curTabIndex = 0;

	void Start()
	{
		// Keeps x and z of the designed clip region and sets height w = RealHeight - 420 with
		// centre y = -w/2, so the region hangs down from the panel origin; e.g. RealHeight 1136
		// gives w 716 and y -358, spanning 0 to -716.
		Vector4 tmpV4 = new Vector4();
		Vector4 itemV4 = scrollView.baseClipRegion;
		tmpV4.x = itemV4.x;
		tmpV4.z = itemV4.z;
		tmpV4.w = Config.RealHeight - 420;
		tmpV4.y = -tmpV4.w / 2;			
		scrollView.baseClipRegion = tmpV4;

		// Item clicks in the list are routed to OnTriggerEvent with a type string and the item's
		// data.
		mListContent = scrollView.gameObject.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("DungeonsItemRenderer","Dungeon");
		mListContent.eventHandler = new TypeEventHandler(OnTriggerEvent);
			
		mModel=ModelManager.GetModel<DungeonModel>();
		mFateModel=ModelManager.GetModel<FateModel>();

		// Each notification name maps to one handler; OnDestroy removes the same pairs.
		mModel.AddObserver("GeneralDungeonResult",new NotificationObserver(OnGeneralDungeonResult));
		mModel.AddObserver("EliteDungeonResult",new NotificationObserver(OnEliteDungeonResult));
		mModel.AddObserver("GeneralDungeonFightSuccess",new NotificationObserver(OnUpdateFightSuccess));
		mModel.AddObserver("GeneralDungeonGetBoxRewardSuccess",new NotificationObserver(OnUpdateGetBoxRewardSuccess));
		mModel.AddObserver("EliteDungeonFightSuccess",new NotificationObserver(OnUpdateEliteDungeonFightSuccess));
		mModel.AddObserver("EliteDungeonOpen",new NotificationObserver(OnUpdateEliteDungeonOpen));
		mModel.AddObserver("ActivityDungeonResult", new NotificationObserver(OnActivityDungeonResult));
		mModel.AddObserver("GetFubenPreBuy", new NotificationObserver(OnGetFubenPreBuy));
		mModel.AddObserver("GeneralDungeonUpdate", new NotificationObserver(OnGeneralDungeonUpdate));

		EventDelegate.Add(this.tabGeneral.onChange, new EventDelegate.Callback(OnTabGeneral));
		EventDelegate.Add(this.tabElite.onChange, new EventDelegate.Callback(OnTabElite));
		EventDelegate.Add(this.tabActivity.onChange, new EventDelegate.Callback(OnTabActivity));
		EventDelegate.Add(this.dungeonEliteAddCount.onClick, new EventDelegate.Callback(OnClickEliteAddCount));

		// Must run after mModel is set and observers are added, because the requests it sends
		// report back only through those notifications.
		InitializeData();
	}

    private void OnDestroy()
    {
        if (mModel != null)
        {
			mModel.RemoveObserver("GeneralDungeonResult",new NotificationObserver(OnGeneralDungeonResult));
			mModel.RemoveObserver("EliteDungeonResult",new NotificationObserver(OnEliteDungeonResult));
			mModel.RemoveObserver("GeneralDungeonFightSuccess",new NotificationObserver(OnUpdateFightSuccess));
			mModel.RemoveObserver("GeneralDungeonGetBoxRewardSuccess",new NotificationObserver(OnUpdateGetBoxRewardSuccess));
			mModel.RemoveObserver("EliteDungeonFightSuccess",new NotificationObserver(OnUpdateEliteDungeonFightSuccess));
			mModel.RemoveObserver("EliteDungeonOpen", new NotificationObserver(OnUpdateEliteDungeonOpen));
			mModel.RemoveObserver("ActivityDungeonResult", new NotificationObserver(OnActivityDungeonResult));
			mModel.RemoveObserver("GetFubenPreBuy", new NotificationObserver(OnGetFubenPreBuy));
			mModel.RemoveObserver("GeneralDungeonUpdate", new NotificationObserver(OnGeneralDungeonUpdate));

			// Clears pending open requests so that opening the screen again does not jump straight
			// into a dungeon.
			mModel.OpenID = 0;
			mModel.EliteOpenID = 0;

			mModel = null;
        }

		if (this.tabGeneral != null) {
			EventDelegate.Remove (this.tabGeneral.onChange, new EventDelegate.Callback (OnTabGeneral));
		}
		if (this.tabElite != null) {
			EventDelegate.Remove (this.tabElite.onChange, new EventDelegate.Callback (OnTabElite));
		}
		if (this.tabActivity != null) {
			EventDelegate.Remove (this.tabActivity.onChange, new EventDelegate.Callback (OnTabActivity));
		}
		if (this.dungeonEliteAddCount != null) {
			EventDelegate.Remove (this.dungeonEliteAddCount.onClick, new EventDelegate.Callback (OnClickEliteAddCount));
		}
    }

	private void InitializeData()
	{
		// Sweep data is always requested; elite data only from level 15 and activity data only
		// from level 25, both only when ext_icon[13] is 1, otherwise those red points are hidden.
		mModel.DoDungeonSweepData();
		if (GlobalModel.GetUser().ext_icon[13] == 1){
			if (GlobalModel.GetUser().level >= 15) {
				mModel.DoInitializeEliteDungeon ();
			}
			if (GlobalModel.GetUser().level >= 25) {
				mModel.DoGetActivityFuben ();
			}
		}else{
			
			eliteRedPoint.gameObject.SetActive(false);
			activityRedPoint.gameObject.SetActive(false);
		}
		// A pending OpenID is served here only if the general list is already loaded; otherwise
		// OnGeneralDungeonResult serves it when the list arrives. It is cleared either way so it
		// fires once.
		if (mModel.OpenID != 0 && mModel.mGeneralDungeonList.Count > 0)
		{
			FubenDungeonListVO voData = mModel.GetDungeonData(mModel.OpenID);
			if (voData != null) {
				OnTriggerEvent("GeneralDungeon", voData);
			} else {
				LabelAlert.Show("該副本未達到開放條件！",null);
			}
			mModel.OpenID = 0;
		}
	}

	/// <summary>
	/// Hides the limit-shop goods item, then shows the cached general list (with the bounce
	/// animation) or requests it when the list is still empty.
	/// </summary>
	void OnTabGeneral()
    {
        if (tabGeneral.value == true)
        {
			GameObject limitShopGoods = UnityHelper.GetObject(transform, "LimitShopGoods");
			if(limitShopGoods != null)
				limitShopGoods.SetActive(false);

			AudioManager.GetInstance().PlaySound("normal_button");

			_curTabIndex = 1;
			dungeonCountPanel.gameObject.SetActive(false);
            if (mModel.mGeneralDungeonList.Count > 0)
            {
                OnGeneralDungeonResult(true);
            }
            else
            {
                mModel.DoInitializeGeneralDungeon();
            }
            mModel.mCurDungeonType = 1;
        }
    }

    /// <summary>
    /// Below level 15 the elite tab is refused and the previous tab's toggle is turned back on;
    /// with _curTabIndex 0 nothing is re-selected.
    /// </summary>
    void OnTabElite()
    {
        if (tabElite.value == true)
        {
			AudioManager.GetInstance().PlaySound("normal_button");

            if (GlobalModel.GetUser().level < 15)
            {
                LabelAlert.Show("精英副本需要15級開放！", null);

				if (this._curTabIndex == 1)
                    this.tabGeneral.value = true;

				if (this._curTabIndex == 2)
					this.tabElite.value = true;
				return;
            }
			
			// The popup's close handler feeds OnTowerLimitShopGoodsCancelResult, which shows or
			// hides the goods item.
			LimitShopPopup.Show (2, new EventHandler (CloseLimitShopEventHandler), DungeonModel.isShowingLimitShopGoods);

			_curTabIndex = 2;
			dungeonCountPanel.gameObject.SetActive(true);
            // Uses the cached elite list when present; otherwise the request's reply arrives in
            // OnEliteDungeonResult.
            if (mModel.mEliteDungeonList.Count > 0)
            {
                SetEliteData();
            }
            else
            {
                mModel.DoInitializeEliteDungeon();
            }
            mModel.mCurDungeonType = 2;
        }
    }

    void OnTabActivity()
    {
        if (tabActivity.value == true)
        {
			GameObject limitShopGoods = UnityHelper.GetObject(transform, "LimitShopGoods");
			if(limitShopGoods != null)
				limitShopGoods.SetActive(false);

			AudioManager.GetInstance().PlaySound("normal_button");

			// Same level gate as the elite tab, at 25, with the same switch back to the previous
			// toggle.
			if (GlobalModel.GetUser().level < 25)
            {
                LabelAlert.Show("活動副本需要25級開放！", null);
				if (this._curTabIndex == 1) {
					tabGeneral.value = true;
				} else if (this._curTabIndex == 2) {
					tabElite.value = true;
				}
                return;
            }
			_curTabIndex = 3;
			dungeonCountPanel.gameObject.SetActive(false);
			// Unlike the other tabs, activity data is re-requested each time the tab is chosen.
			mModel.DoGetActivityFuben();
			mModel.mCurDungeonType = 3;
        }
    }

    /// <summary>
    /// Central dispatcher for list item clicks and for internal re-entry (pending OpenID, next
    /// dungeon); the type string decides how data is cast.
    /// </summary>
    private void OnTriggerEvent(string type, System.Object data)
    {
        if (mModel == null)
        {
            Alert.Show("DungeonController code:120 出錯了!");
            return;
        }
        if (type == "EliteDungeon")
        {
            EnterEliteDungeon((FubenEliteListVO)data);
        }
        else if (type == "GeneralDungeon")
        {
            FubenDungeonListVO d = (FubenDungeonListVO)data;
			XmlDungeon x = XmlModel.Get<XmlDungeon>(d.dungeon_id);
			// Enters only when the entry is open and the user's level reaches the config's
			// level_limit1; the story popup shows only on a dungeon with no stars yet and when
			// stories are enabled.
			if ((d.is_open == 1) && (GlobalModel.GetUser().level >= x.level_limit1)){
                mModel.EnterDungeonMap(d);
                EnterGeneralDungeon(d);
				if (d.cur_star == 0 && Config.IsShowStory){
					GuideStoryPopup.Show(d.dungeon_id);
				}
			}
            else
            {
				// On refusal the config's mission_show_name text is shown as the alert.
				LabelAlert.Show(x.mission_show_name,null);
            }
			Logger.Log("進入普通副本："+x.name);
        }
        else if (type == "ActivityDungeon")
        {
            FubenActivityListVO d = (FubenActivityListVO)data;
            XmlActivityDungeon x = XmlModel.Get<XmlActivityDungeon>(d.dungeon_id);
            GlobalModel model = ModelManager.GetModel<GlobalModel>();
            DirectValue v = model.GetDirectByID(12086);

            // A positive proc enters at once: dungeon 250003 opens the farm panel first and the
            // rest are challenged directly.
            if (d.proc > 0)
            {//進入正常流程
                if (d.dungeon_id == 250003)
                {
                    OpenActivityDungeonFarm(d.dungeon_id);
                }
                else
                {
                    mModel.DoChallengeActivityNpc(d.dungeon_id);
                }
            }
            else if (v != null)
            {
                if (v.num > 0 && d.dungeon_id == 250003)
                {
                    OpenActivityDungeonFarm(d.dungeon_id);
                    
                }
                else
                {
                    BuyActivityDungeonCount(d.dungeon_id);
                }

            }
            else
            {
                BuyActivityDungeonCount(d.dungeon_id);
            }
            Logger.Log("進入活動副本：" + x.name);
        }
        else if (type == "ActivityPreBuyType") {
			// For this type the data is the activity dungeon id itself.
			BuyActivityDungeonCount ((int)data);
		}
    }

    /// <summary>
    /// Creates the map panel on first use at local origin and unit scale, or re-activates it; data
    /// and both callbacks are set again on each entry.
    /// </summary>
    private void EnterGeneralDungeon(FubenDungeonListVO voData)
    {
        if (dungeonMapGO == null)
        {
                GameObject asset = AssetManager.LoadAtModule("DungeonMap","Dungeon");
                dungeonMapGO = Object.Instantiate(asset) as GameObject;
                dungeonMapGO.transform.parent = transform;
                dungeonMapGO.transform.localPosition = new Vector3(0, 0, 0);
                dungeonMapGO.transform.localScale = Vector3.one;
        }
        else
        {
            dungeonMapGO.SetActive(true);
        }
		DungeonMapController dungeonMapController = dungeonMapGO.GetComponent<DungeonMapController>();
		dungeonMapController.Data = voData;
        dungeonMapController.nextDungeonEventHandler = GoToNextDungeon;
        dungeonMapController.exitDungeonMapEventHandler = ExitDungeonMap;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, and Unity's null check on dungeonMapGO turns
    /// true once it is destroyed; the 0.2 s delay lets that happen, so EnterGeneralDungeon builds a
    /// fresh map for the next dungeon.
    /// </summary>
    private void GoToNextDungeon(System.Object data)
    {
        if (dungeonMapGO != null)
        {
            Destroy(dungeonMapGO);
        }
        int id = (int)data;
        FubenDungeonListVO voData = mModel.GetDungeonData(id);
        if (voData != null)
        {
            UpdateManager.GetInstance().DelayCall(NextDungeon, 0.2f, voData);
        }
    }

    private void NextDungeon(System.Object val)
    {
        UpdateManager.GetInstance().RemoveDelayCall(NextDungeon);
        FubenDungeonListVO voData = (FubenDungeonListVO)val;
        OnTriggerEvent("GeneralDungeon", voData);
    }

    /// <summary>
    /// Asks the list to update the entry with this dungeon id so its renderer shows the state left
    /// after the map.
    /// </summary>
    private void ExitDungeonMap(System.Object data)
    {
        int id = (int)data;
        foreach (FubenDungeonListVO vo in mModel.mGeneralDungeonList)
        {
            if (vo.dungeon_id == id)
            {
                mModel.mGeneralDungeonList.UpdateItem(vo);
            }
        }
    }
		
	private void OnGeneralDungeonResult(System.Object data = null)
	{
		mListContent.DataProvider = mModel.mGeneralDungeonList;
		mListContent.ResetPosition();

		// When data is true and the pending tab is not activity, the list springs 150 down, then
		// SetPos springs it back up. Callers must pass a bool, because data is cast to one here.
		if ((bool)data && mModel.TabType != 2) {
			SpringPanel.Begin (scrollView.gameObject, new Vector3 (0, scrollView.transform.localPosition.y - 150, 0), 50).onFinished = SetPos;
		}

		
		if (mModel.OpenID != 0 && mModel.mGeneralDungeonList.Count > 0)
		{
			FubenDungeonListVO voData = mModel.GetDungeonData(mModel.OpenID);
			if (voData != null)
			{
				OnTriggerEvent("GeneralDungeon", voData);
			}
			mModel.OpenID = 0;
		}

		// A pending elite id switches to the elite tab; SetEliteData then finds and enters that
		// dungeon.
		if (mModel.EliteOpenID != 0) {
			tabElite.value = true;
			OnTabElite();
		}

		// TabType 1 jumps to the elite tab and 2 to the activity tab; it is then reset so the jump
		// happens once.
		if (mModel.TabType == 1) {
			tabElite.value = true;
			OnTabElite ();
		} else if (mModel.TabType == 2) {
			tabActivity.value = true;
			OnTabActivity ();
		}

		mModel.TabType = 0;
	}

	private void OnGeneralDungeonUpdate(object data) {
		int id = (int)data;
		foreach (FubenDungeonListVO vo in mModel.mGeneralDungeonList)
		{
			if (vo.dungeon_id == id)
			{
				mModel.mGeneralDungeonList.UpdateItem(vo);
			}
		}
	}

    /// <summary>
    /// Entry is allowed while used count mEliteCount[0] is below limit mEliteCount[1]; e.g. [3,5]
    /// enters, [5,5] opens the pre-buy for type 1.
    /// </summary>
    private void EnterEliteDungeon(FubenEliteListVO data)
    {
        FubenEliteListVO voData = data;
        XmlEliteDungeon xmlData = XmlModel.Get<XmlEliteDungeon>(voData.elite_id);
        if (voData.is_open == 1)
        {
            if (mModel.mEliteCount[0] < mModel.mEliteCount[1])
            {
                mModel.EnterDungeonEliteFight(voData);
                if (dungeonEliteFightGO == null)
                {
                    GameObject asset = AssetManager.LoadAtModule("DungeonEliteFight", "Dungeon");
                    dungeonEliteFightGO = Object.Instantiate(asset) as GameObject;
                    dungeonEliteFightGO.transform.parent = transform;
                    dungeonEliteFightGO.transform.localPosition = new Vector3(0, 0, 0);
                    dungeonEliteFightGO.transform.localScale = Vector3.one;
                }
                DungeonEliteFightController dungeonEliteChallengeController = dungeonEliteFightGO.GetComponent<DungeonEliteFightController>();
                dungeonEliteChallengeController.Data = voData;
            }
            else
            {
                mModel.DoPreBuyFuben(1);
            }
        }
        else
        {
            // For a locked elite the general dungeon with id open_mission_id - 1 is checked; if it
            // is already passed the missing step is the previous elite (before_eliteid), otherwise
            // that general dungeon, and its name is shown.
            if (xmlData.open_mission_id > 0)
            {
                foreach (FubenDungeonListVO vo in mModel.mGeneralDungeonList)
                {
                    if (vo.dungeon_id == (xmlData.open_mission_id - 1))
                    {
                        if (mModel.isNormalDungeonPass(vo.npc_info))
                        {
                            XmlEliteDungeon tempXmlData = XmlModel.Get<XmlEliteDungeon>(xmlData.before_eliteid);
                            LabelAlert.Show("開啟條件：通關" + tempXmlData.name, null);
                        }
                        else
                        {
                            XmlDungeon tempXmlData = XmlModel.Get<XmlDungeon>(xmlData.open_mission_id - 1);
                            LabelAlert.Show("開啟條件：通關" + tempXmlData.name, null);
                        }
                        break;
                    }
                }
            }
            else
            {
                LabelAlert.Show("該副本未達到開放條件！", null);
            }
        }
		Logger.Log ("進入精英副本："+xmlData.name);
    }

    /// <summary>
    /// Refreshes the list only when the elite tab is showing, without the bounce; the elite red
    /// point is updated in every case.
    /// </summary>
    private void OnEliteDungeonResult(System.Object data)
    {
        if (tabElite.value == true)
        {
            if (mModel.mEliteDungeonList.Count > 0)
            {
                SetEliteData(isActiveAnimate : false);
            }
        }

		checkEliteRedPoint ();
    }

	/// <summary>
	/// Second half of the bounce: springs the list 150 up from where the first spring ended.
	/// </summary>
	private void SetPos(){
		SpringPanel.Begin (scrollView.gameObject, new Vector3 (0, scrollView.transform.localPosition.y + 150, 0), 10);
	}

    private void SetEliteData(bool isActiveAnimate = true)
    {
        mListContent.DataProvider = mModel.mEliteDungeonList;
        mListContent.ResetPosition();


		if (isActiveAnimate) {
			SpringPanel.Begin (scrollView.gameObject, new Vector3 (0, scrollView.transform.localPosition.y - 150, 0), 50).onFinished = SetPos;
		}

        if (mModel.mEliteCount != null)
        {
            // Remaining count is limit minus used; e.g. [2,5] shows 3.
            dungeonCount.text = "今日剩餘[00ff00]" + (mModel.mEliteCount[1] - mModel.mEliteCount[0]) + "[ffffff]次";
        }

        // Scans for the pending elite id; the alert shows only when the last item is reached
        // without a match. The id is cleared either way.
        if (mModel.EliteOpenID != 0 && mModel.mEliteDungeonList.Count > 0)
        {
            int length = mModel.mEliteDungeonList.Count;
            for (int i = 0; i < length; i++)
            {
                FubenEliteListVO voData = (FubenEliteListVO)mModel.mEliteDungeonList[i];
                if (voData.elite_id == mModel.EliteOpenID)
                {
                    EnterEliteDungeon(voData);
                    break;
                }
                else if (i == length - 1)
                {
                    LabelAlert.Show("該副本暫未開啟！", null);
                }
            }
            mModel.EliteOpenID = 0;
        }
    }
		
	/// <summary>
	/// Farm panel is created once and re-activated later; its handler passes a dungeon id back to
	/// FightActivityDungeonFarm, which starts the challenge.
	/// </summary>
	private void OpenActivityDungeonFarm(int dungeonId)
	{
		if (dungeonFarmFightGO == null)
		{	
			GameObject fight = AssetManager.LoadAtModule("DungeonFarmFight" ,"Dungeon");
			dungeonFarmFightGO = Object.Instantiate(fight) as GameObject;
			dungeonFarmFightGO.transform.parent = transform;
			dungeonFarmFightGO.transform.localScale = Vector3.one;
		}
		else
		{
			dungeonFarmFightGO.SetActive(true);
		}
		DungeonFarmFight dungeonFarmFightController = dungeonFarmFightGO.GetComponent<DungeonFarmFight>() ;
		dungeonFarmFightController.eventHandler = FightActivityDungeonFarm;
		dungeonFarmFightController.DungeonId = dungeonId;
	}
		
	private void FightActivityDungeonFarm(System.Object data)
	{
		mModel.DoChallengeActivityNpc((int)data);
	}
		
	/// <summary>
	/// Extra elite attempts can be bought only when none remain; otherwise the user is told to use
	/// them first.
	/// </summary>
	private void OnClickEliteAddCount()
	{
		if (mModel != null)
		{
            if (mModel.mEliteCount[1] - mModel.mEliteCount[0] > 0)
            {
                LabelAlert.Show("請使用完剩餘次數再選擇購買！", null);
            }
            else {
				mModel.DoPreBuyFuben(1);
			}
		}
		else
		{
			Alert.Show("DungeonController code:217 出錯了！");
		}
	}

    /// <summary>
    /// Records the id on the model, then maps each activity dungeon to its pre-buy type (2, 3 or
    /// 4); any other id is only recorded. The reply arrives through OnGetFubenPreBuy.
    /// </summary>
    private void BuyActivityDungeonCount(int activityDungeonId)
    {
        mModel.mCurBuyActivityDungeonId = activityDungeonId;
        switch (activityDungeonId)
        {
            case 250001:
                mModel.DoPreBuyFuben(2);
                break;
            case 250002:
                mModel.DoPreBuyFuben(3);
                break;
            case 250003:
                mModel.DoPreBuyFuben(4);
                break;
        }      
    }

	/// <summary>
	/// Places the list at -200, then chains springs to -400, -290, -310, -295 and -300, each
	/// started when the previous finishes, settling at -300.
	/// </summary>
	private void GeneralTween(){
		this.scrollView.clipOffset = new Vector2(0, -100);
		this.scrollView.transform.localPosition = new Vector3 (0, -200, 0);

		SpringPanel.Begin (scrollView.gameObject, new Vector3 (0, -400, 0), 30).onFinished = ScrollViewTween1;
	}

	private void ScrollViewTween1(){
		
		SpringPanel.Begin (scrollView.gameObject, new Vector3 (0, -290, 0), 40).onFinished = ScrollViewTween2;
	}

	private void ScrollViewTween2(){
		
		SpringPanel.Begin (scrollView.gameObject, new Vector3 (0, -310, 0), 50).onFinished = ScrollViewTween3;
	}

	private void ScrollViewTween3(){
		
		SpringPanel.Begin (scrollView.gameObject, new Vector3 (0, -295, 0), 50).onFinished = ScrollViewTween4;
	}

	private void ScrollViewTween4(){
		
		SpringPanel.Begin (scrollView.gameObject, new Vector3 (0, -300, 0), 50);
	}
		
	/// <summary>
	/// After a general fight the map is reopened with the model's current dungeon; the fate list is
	/// requested only at or above the Fate open level.
	/// </summary>
	private void OnUpdateFightSuccess(System.Object data)
	{
		EnterGeneralDungeon(mModel.mCurDungeonVO);

		mFateModel.isAfterBattle = true;
		XmlOpenConditions xml=XmlModel.Get<XmlOpenConditions>("Fate");
		if(GlobalModel.GetUser().level >= xml.open_point){
			mFateModel.DoGetFateList();
		}
	}
		
	/// <summary>
	/// Expects the map panel to exist; setting Data again refreshes it with the current dungeon.
	/// </summary>
	private void OnUpdateGetBoxRewardSuccess(System.Object data)
	{	
		DungeonMapController dungeonMapController = dungeonMapGO.GetComponent<DungeonMapController>();
		dungeonMapController.Data = mModel.mCurDungeonVO;
	}
		
	/// <summary>
	/// Destroys and nulls the fight panel so the next elite entry creates a new one, then refreshes
	/// the count and the red point.
	/// </summary>
	private void OnUpdateEliteDungeonFightSuccess(System.Object data)
	{
		LimitShopPopup.Show (2, new EventHandler (CloseLimitShopEventHandler), DungeonModel.isShowingLimitShopGoods);

		if (dungeonEliteFightGO != null)
		{
			Destroy(dungeonEliteFightGO);
			dungeonEliteFightGO = null;
		}
		if (mModel.mEliteCount != null)
		{
			dungeonCount.text = "今日剩餘[00ff00]" + (mModel.mEliteCount[1] - mModel.mEliteCount[0]) + "[ffffff]次";
		}
		checkEliteRedPoint ();
	}

    private void OnUpdateEliteDungeonOpen(System.Object data)
    {
        if (mModel.mEliteDungeonList.Count != 0)
        {
            mListContent.DataProvider = mModel.mEliteDungeonList;
        }
    }

	/// <summary>
	/// Animates only when data is true: springs 300 down, then SetPos springs 150 up.
	/// </summary>
	private void OnActivityDungeonResult(System.Object data)
	{
		if (tabActivity.value == true && mModel.mActivityDungeonList.Count != 0)
		{
			mListContent.DataProvider = mModel.mActivityDungeonList;
			if ((bool)data) {
				SpringPanel.Begin (scrollView.gameObject, new Vector3 (0, scrollView.transform.localPosition.y - 300, 0), 50).onFinished = SetPos;
			}
		}
		checkActivityRedPoint ();
	}

    /// <summary>
    /// Opens the gold buy window with the pre-buy data the model stored; the purchase itself waits
    /// for confirmation in onCloseGoldBuyWinHandler.
    /// </summary>
    private void OnGetFubenPreBuy(System.Object data)
    {
        if (mModel.mFubenPreBuyData != null)
        {
            GoldBuyWin.Show(mModel.mFubenPreBuyData,3, null,new CloseEventHandler(onCloseGoldBuyWinHandler));
        }
        else
        {
            Alert.Show("DungeonController code:274 出錯了！");
        }
    }

    private void onCloseGoldBuyWinHandler(uint detail)
    {
        // Only detail 1 buys; it uses the type from the same pre-buy data the window showed.
        if (detail == 1)//確認
        {
            mModel.DoBuyFuben(mModel.mFubenPreBuyData.type);
            Logger.Log("確定購買副本次數！類型：" + mModel.mFubenPreBuyData.type);
        }
    }

	/// <summary>
	/// Shows the activity red point if any dungeon is open for the user's level and still has proc
	/// above 0.
	/// </summary>
	private void checkActivityRedPoint(){
		bool isShowRedPoint = false;
		if (mModel.mActivityDungeonList.Count != 0)
		{
			foreach (FubenActivityListVO voData in mModel.mActivityDungeonList)
			{
				XmlActivityDungeon xmlData = XmlModel.Get<XmlActivityDungeon>(voData.dungeon_id);	
				if ((GlobalModel.GetUser().level >= xmlData.open_lv) && (voData.proc > 0))
				{	
					isShowRedPoint = true;	
				}			
			}
		}
		activityRedPoint.gameObject.SetActive(isShowRedPoint);

		checkRedPoint ();
	}

	/// <summary>
	/// Shows the elite red point while any attempts remain.
	/// </summary>
	private void checkEliteRedPoint(){
		bool isShowRedPoint = false;
		if(mModel.mEliteCount[1] - mModel.mEliteCount[0] > 0){
			isShowRedPoint = true;
		}
		eliteRedPoint.gameObject.SetActive(isShowRedPoint);

		checkRedPoint ();
	}

	/// <summary>
	/// Only clears the navigation flag, when both red points are hidden; it never sets it.
	/// </summary>
	private void checkRedPoint(){
		if(this.eliteRedPoint.gameObject.activeSelf == false && this.activityRedPoint.gameObject.activeSelf == false){
			NavigationHelper.RemoveFlag ("Dungeon");
		}
	}

	/// <summary>
	/// Hides the goods item when its cold time or buy id is 0 or below; otherwise creates it once
	/// under a fixed name, which the general and activity tabs look up to hide it, or updates and
	/// re-shows it.
	/// </summary>
	private void OnTowerLimitShopGoodsCancelResult(System.Object data){
		GameObject item = UnityHelper.GetObject (transform, "LimitShopGoods");
		if ((data as LimitShopValue).coldtime <= 0 || (data as LimitShopValue).buyid <= 0) {
			if (item != null)
				item.SetActive (false);
			return;
		}

		if (item == null) {
			GameObject asset = AssetManager.LoadAtControls ("LimitShopGoods");
			GameObject go = Object.Instantiate (asset) as GameObject;
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3 (240, -375, 0);
			go.name = "LimitShopGoods";
			var uilimitShopGoods = go.GetComponent<UILimitShopGoods> ();
			uilimitShopGoods.Data = data as LimitShopValue;
			uilimitShopGoods.eventHandler = LimitShopEventHandler;
			DungeonModel.isShowingLimitShopGoods = true;
		} else {
			var shopNew = item.GetComponent<UILimitShopGoods> ();
			shopNew.Data = data as LimitShopValue;
			item.SetActive (true);
		}
	}

	private void CloseLimitShopEventHandler(System.Object data){
		OnTowerLimitShopGoodsCancelResult (data);
	}

	/// <summary>
	/// Clicking the goods item reopens the popup for the id in data, passing false as the popup's
	/// showing flag.
	/// </summary>
	private void LimitShopEventHandler(string type,System.Object data){
		LimitShopPopup.Show (System.Convert.ToInt32(data), new EventHandler (CloseLimitShopEventHandler), false);
	}
}
