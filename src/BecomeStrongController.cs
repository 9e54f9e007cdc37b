/*
 * Runs a screen with a daily-task tab and an achievement tab. It fills a list from model replies
 * and lets the player claim rewards or jump to other modules. Start builds the view, subscribes
 * handlers to named model notifications and hooks up the tab toggles and the close button;
 * OnDestroy removes the same notifications. Switching tabs swaps the list's item renderer, resizes
 * the canvas and clip region, and asks the model for data. Clicks from list items and chest
 * renderers arrive in OnListHandler. A successful claim shows a reward popup, marks the record and
 * may set isUpdate so the next refresh keeps the current list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BecomeStrongController : Controller
{
	private BecomeStrongModel mModel;
	private UISprite mCanvas;
	private UIPanel mPanel;
	private UIListContent mList;
	private UISprite mTipsLabel;
	private UISprite mTalkBubble;
	private UILabel mTalkLabel;
	private UIToggle mTabEveryday;
	private UIToggle mTabAchievement;
	private UIButton mCloseBtn;
	private UIProgressBar mProBar;
	private GameObject mActivityGroup;
	private UILabel mActivityNum;
	private UIGrid mGrid;
	/// <summary>
	/// Each dialogue line is added girl_weight times, so a uniform random index picks lines in
	/// proportion to weight; for example, weights 3 and 1 give the first line a 3-in-4 chance.
	/// </summary>
	private ArrayList mTalkArr;
	/// <summary>
	/// The daily task whose claim is pending. It is set in OnListHandler and read by
	/// OnActiveGeneralAward and its end handler.
	/// </summary>
	private List_taskValue mRecordDailyTask;
	/// <summary>
	/// The achievement whose claim is pending. It is set in OnListHandler and read by
	/// OnActiveAchievementAward and its end handler.
	/// </summary>
	private List_taskValue mAchievementTask;
	private UILabel mPointLabel;
	private UISprite mForeground;
	/// <summary>
	/// 1 after a claim has asked the model for fresh info. The next OnGetTask or OnGetAchievement
	/// reply then leaves the list data alone and resets this to 0.
	/// </summary>
	private int isUpdate;
	private List<GameObject> mGOList;
	/// <summary>
	/// Together with mIsHasDayTask, this decides when the "BecomeStrong" navigation flag is
	/// removed: only when both are false.
	/// </summary>
	private bool mIsHasAchievement;
	private bool mIsHasDayTask;
	/// <summary>
	/// 1 when the claimed achievement was on its last tier, so the end handler shakes the screen.
	/// </summary>
	private int mIsShock;
	/// <summary>
	/// Countdown ticks left before the talk bubble hides; StarTalkTimer resets it to 5.
	/// </summary>
	private int ttime = 5;
	
	static Dictionary<string, int> kl;
	static Dictionary<string, int> km;
	
	public BecomeStrongController()
	{
	}

	protected override void Start()
	{
		// Must run before the subscriptions below, because it assigns the toggles and the button
		// they hook into.
		InitializeView();
		mModel = ModelManager.GetModel<BecomeStrongModel>();
		mModel.AddObserver("Get_everyday_task_succ", new NotificationObserver(OnGetTask));
		mModel.AddObserver("Active_receive_award_succ", new NotificationObserver(OnActiveReceiveAward));
		mModel.AddObserver("Get_strong_succ", new NotificationObserver(OnGetStrong));
		mModel.AddObserver("Active_general_award_succ", new NotificationObserver(OnActiveGeneralAward));
		mModel.AddObserver("Get_achievement_succ", new NotificationObserver(OnGetAchievement));
		mModel.AddObserver("Active_achievement_award_succ", new NotificationObserver(OnActiveAchievementAward));
		mModel.AddObserver("Update_flag", new NotificationObserver(OnUpdateFlag));
		EventDelegate.Add(mTabEveryday.onChange, new EventDelegate.Callback(OnChangeEveryday));
		EventDelegate.Add(mTabAchievement.onChange, new EventDelegate.Callback(OnChangeAchievement));
		EventDelegate.Add(mCloseBtn.onClick, new EventDelegate.Callback(OnClose));
	}

	protected override void OnDestroy()
	{
		// Guards against destruction before Start has assigned mModel. The seven names here match
		// those subscribed in Start.
		if (mModel != null)
		{
			mModel.RemoveObserver("Get_everyday_task_succ", new NotificationObserver(OnGetTask));
			mModel.RemoveObserver("Active_receive_award_succ", new NotificationObserver(OnActiveReceiveAward));
			mModel.RemoveObserver("Get_strong_succ", new NotificationObserver(OnGetStrong));
			mModel.RemoveObserver("Active_general_award_succ", new NotificationObserver(OnActiveGeneralAward));
			mModel.RemoveObserver("Get_achievement_succ", new NotificationObserver(OnGetAchievement));
			mModel.RemoveObserver("Active_achievement_award_succ", new NotificationObserver(OnActiveAchievementAward));
			mModel.RemoveObserver("Update_flag", new NotificationObserver(OnUpdateFlag));
		}
		base.OnDestroy();
	}

	private void InitializeView()
	{
		mCanvas = UnityHelper.GetSprite(transform, "Canvas");
		mPanel = UnityHelper.Get<UIPanel>(mCanvas, "ScrollView");
		mList = UnityHelper.Get<UIListContent>(mPanel, "ListContent");
		mList.ItemRenderer = Load("BecomeStrongItemRenderer");
		mList.eventHandler = new TypeEventHandler(OnListHandler);
		mTipsLabel = UnityHelper.GetSprite(transform, "Canvas/TipsLabel");
		mTalkBubble = UnityHelper.GetSprite(transform, "Canvas/TalkBubble");
		// Hidden until a talk event sets alpha to 1; StarTalkTimer hides it again.
		mTalkBubble.alpha = 0f;
		mTalkLabel = UnityHelper.GetLabel(mTalkBubble, "Label");
		mTalkLabel.text = "[ff9494]每天過來看望人家，人家也是不會開心噠啦[-]";
		mTabEveryday = UnityHelper.Get<UIToggle>(transform, "Canvas/Top/TabEveryday");
		mTabAchievement = UnityHelper.Get<UIToggle>(transform, "Canvas/Top/TabAchievement");
		mCloseBtn = UnityHelper.GetButton(transform, "Canvas/Top/Return");
		mActivityGroup = UnityHelper.GetObject(transform, "Canvas/ActivityGroup");
		mProBar = UnityHelper.Get<UIProgressBar>(mActivityGroup, "ProgressBar");
		mForeground = UnityHelper.GetSprite(mProBar, "Foreground");
		mActivityNum = UnityHelper.GetLabel(mActivityGroup, "ActivityBg/ActivityNum");
		mGrid = UnityHelper.Get<UIGrid>(mActivityGroup, "Grid");
		mPointLabel = UnityHelper.GetLabel(mActivityGroup, "NowPointTitle/PointLabel");
		mActivityGroup.transform.localPosition = new Vector3(0, 40, 0);

		SubUserInfoController.Show(gameObject.transform, 32, -70);
		
		mGOList = new List<GameObject>();
		mTalkArr = new ArrayList();
		List<XmlGirlTalk> xmlGirlTalkList = XmlModel.GetAll<XmlGirlTalk>();
		for(int i = 0; i < xmlGirlTalkList.Count; i++)
		{
			XmlGirlTalk tkValue = xmlGirlTalkList[i];
			if(tkValue.girl_weight > 0)
			{
				for(int j = 0; j < tkValue.girl_weight; j++)
				{
					mTalkArr.Add(tkValue.girl_dialogue);
				}
			}
		}

		if (mGOList.Count > 0) {
			for (int j = 0; j < mGOList.Count; j++) {
				UnityEngine.Object.Destroy(mGOList[j]);
			}
			mGOList.Clear();
		}
		// Creates four chest renderers that report to OnListHandler. OnGetTask indexes mGOList by
		// position, so list_score must not exceed four entries.
		GameObject go = Load("ActiveChestItemRenderer");
		for (int i = 0; i < 4; i++) {
			GameObject uiInstance = Instantiate(go) as GameObject;
			uiInstance.transform.parent = mGrid.transform;
			uiInstance.transform.localScale = Vector3.one;
			UIActiveChestItemRenderer uiActive = uiInstance.GetComponent<UIActiveChestItemRenderer>();
			uiActive.eventHandler = new TypeEventHandler(OnListHandler);
			mGOList.Add(uiInstance);
		}
		mGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Reply to DoGetTaskInfo carrying an EverydayTaskValue. It syncs both tab badges with the
	/// model's booleans, replaces the list unless isUpdate is set, and refreshes the score widgets.
	/// </summary>
	private void OnGetTask(object data)
	{
		//flag
		if(mModel.isHasCompletedAchievement)
			SetAchievementFlag(true, 0);
		else
			SetAchievementFlag(false, 0);
		
		if(mModel.isHasCompletedDayTask)
			SetDayTaskFlag(true, 0);
		else
			SetDayTaskFlag(false, 0);

		EverydayTaskValue temp = data as EverydayTaskValue;
		if(isUpdate == 0)
		{
			mList.DataProvider = temp.list_task;
			mList.InvalidAnimateNow(true);
		}
		else
		{
			isUpdate = 0;
		}
		mPointLabel.text = temp.score.ToString();
		// The score fills the bar out of 100; for example, a score of 60 gives 0.6.
		mProBar.value = temp.score / 100f;
		mForeground.gameObject.SetActive(true);
		mActivityNum.text = "[ffff00]當前活躍度:" + temp.score + "[-]";
		for (int j = 0; j < temp.list_score.Count; j++) {
			UIActiveChestItemRenderer uia = mGOList[j].GetComponent<UIActiveChestItemRenderer>();
			uia.Data = temp.list_score[j];
		}
	}

	private void OnListHandler(string type, object data)
	{
		switch(type)
		{
		// achievement_limit holds '|'-separated thresholds, and the index of the one equal to num
		// picks the elite id. For example, "5|10|20" with num 10 gives ish 1 and EliteOpenID 10.
		// With a single value, or no match, index 0 is used.
		case "Jump_Dungeon_module":
			List_taskValue jtvalue = data as List_taskValue;
			XmlAchievement xmlachi = XmlModel.Get<XmlAchievement>(jtvalue.id);
			string[] splitStr = xmlachi.achievement_limit.Split('|');
			int ish = 0;
			if(splitStr.Length > 1)
			{
				for(int i = 0; i < splitStr.Length; i++)
				{
					if(jtvalue.num == int.Parse(splitStr[i]))
					{
						ish = i;
						break;
					}
				}
			}
			DungeonModel demoel = ModelManager.GetModel<DungeonModel>();
			demoel.EliteOpenID = int.Parse(splitStr[ish]);
			demoel.NodeId = 0;
			ModuleManager.Show("Dungeon");

			break;
		case "Jump_module":
			// The name and type come from whichever config record the item sent. The type is
			// stored on the target module's model before ModuleManager.Show opens it.
			string modulestr = string.Empty;
			int module = 0;
			if(data is XmlEveryday)
			{
				XmlEveryday xmlevery = data as XmlEveryday;
				modulestr = xmlevery.module_name;
				module = xmlevery.module_type;
				if(xmlevery.id == 2)//活動
				{
					// Redirects to the activity hub, opened on its box activity page.
					modulestr = "MoreActivity";
					MoreActivityModel moreAct = ModelManager.GetModel<MoreActivityModel>();
					moreAct.defaultModule = "BoxActivity";
				}
			}
			else if(data is XmlBestrong)
			{
				XmlBestrong xmlbes = data as XmlBestrong;
				modulestr = xmlbes.module_name;
				module = xmlbes.module_type;
			}
			else if(data is XmlAchievement)
			{
				XmlAchievement xmlachi1 = data as XmlAchievement;
				modulestr = xmlachi1.module_name;
				module = xmlachi1.module_type;
			}
			switch(modulestr)
			{
			case "Treasure":
				// Treasure opens the bag on page 1, ignoring the record's module type.
				BagModel.DefaultOpen = 1;
				modulestr = "Bag";
				break;
			case "Shop":
				ModelManager.GetModel<ShopModel>().ShowType = module;
				break;
			case "Dungeon":
				ModelManager.GetModel<DungeonModel>().TabType = module;
				break;
			case "Friend":
				FriendModel.ShowType = module;
				break;
			case "Bag":
				BagModel.DefaultOpen = module;
				break;
			case "Formation":
				FormationModel.openType = module;
				break;
			case "ArmyGroup":
				ArmyGroupModel.ShowType = module;
				break;
			case "Sign":
				modulestr = "MoreActivity";
				MoreActivityModel moreAct1 = ModelManager.GetModel<MoreActivityModel>();
				moreAct1.defaultModule = "Sign";
				break;
			}
			ModuleManager.Show(modulestr);
			break;
		case "Receive_awards":
			// Kept so the success reply knows which task was claimed.
			mRecordDailyTask = data as List_taskValue;
			mModel.DoGetTaskAward(mRecordDailyTask.id);
			break;
		case "Active_receive_award":
			// Here data is the score tier id, boxed as an int.
			mModel.DoGetScoreAward((int)data);
			break;
		case "Woman_say":
			mTalkLabel.text = "[ff9494]" + (string)data;
			mTalkBubble.alpha = 1f;
			StarTalkTimer();
			break;
		case "Receive_achievement_awards":
			mAchievementTask = data as List_taskValue;
			mModel.DoGetAchievementAward(mAchievementTask.id);
			break;
		}
	}

	private void OnSwitching()
	{
	}

	/// <summary>
	/// Finds the list entry whose id equals data, sets its finish to 2 and refreshes only that
	/// item. It stops at the first match and returns at once when the list has no data.
	/// </summary>
	private void OnReceiveAwards(object data)
	{
		if(mList.DataProvider == null)
			return;
		for(int i = 0; i < mList.DataProvider.Count; i++)
		{
			List_taskValue tkValue = mList.DataProvider[i] as List_taskValue;
			if((int)data == tkValue.id)
			{
				tkValue.finish = 2;
				mList.DataProvider.UpdateItem(tkValue);
				break;
			}
		}
	}

	private void OnActiveReceiveAward(object data)
	{
		// data is the tier id; that tier's vitality_reward string becomes the popup contents.
		XmlEverydayGift gift = XmlModel.Get<XmlEverydayGift>((int)data);
		RewardPopup.Show(GetRewardList(gift.vitality_reward));
	}

	/// <summary>
	/// Parses '|'-separated "bid,id,num" triples. For example, "1,100,5|2,7,1" yields two entries,
	/// the first with bid 1, id 100 and num 5, each converted by ToValueByBID. An entry with fewer
	/// than three fields or a non-number throws.
	/// </summary>
	private ArrayList GetRewardList(string listStr)
	{
		string[] strArr = listStr.Split('|');
		ArrayList list = new ArrayList();
		for(int i = 0; i < strArr.Length; i++)
		{
			string[] str = strArr[i].Split(',');
			ResourceValue info = new ResourceValue();
			info.id = int.Parse(str[1]);
			info.num = int.Parse(str[2]);
			info.bid = int.Parse(str[0]);
			list.Add(info.ToValueByBID());
		}
		return list;
	}

	private void OnGetStrong(object data)
	{
		mList.DataProvider = data as ListCollection;
		mList.InvalidAnimateNow(true);
	}

	private void OnActiveGeneralAward(object data)
	{
		// Looks up minor_reward by the recorded task's id.
		XmlEveryday every = XmlModel.Get<XmlEveryday>(mRecordDailyTask.id);
		RewardPopup.Show(GetRewardList(every.minor_reward), new EventHandler(OnActiveGeneralAwardEnd));
	}
	/// <summary>
	/// Runs after the popup closes. It sets finish to 2 and showAni to 1, refreshes that one item,
	/// shakes the screen, and then sets isUpdate so the DoGetTaskInfo reply updates the score and
	/// chests without reloading the list.
	/// </summary>
	private void OnActiveGeneralAwardEnd(object data)
	{
		mRecordDailyTask.showAni = 1;
		mRecordDailyTask.finish = 2;
		mList.DataProvider.UpdateItem(mRecordDailyTask);
		Shake(1.3f, null);
		isUpdate = 1;

		//Active score update
		mModel.DoGetTaskInfo();
	}
	/// <summary>
	/// Reloads the list only when the achievement tab is selected. It then shows the badge if any
	/// entry has finish 1 and clears it otherwise. An empty list leaves the badge unchanged.
	/// </summary>
	private void OnGetAchievement(object data)
	{
		if(isUpdate == 0)
		{
			if(mTabAchievement.value)
			{
				mList.DataProvider = mModel.GetAchievemenList();
				mList.InvalidAnimateNow(true);
			}
			if(mModel.GetAchievemenList() != null)
			{
				for(int i = 0; i < mModel.GetAchievemenList().Count; i++)
				{
					List_taskValue tsv = mModel.GetAchievemenList()[i] as List_taskValue;
					if(tsv.finish == 1)
					{
						SetAchievementFlag(true, 0);
						break;
					}
					else
						SetAchievementFlag(false, 0);
				}
			}
		}
		else
		{
			isUpdate = 0;
		}
	}
	private void OnActiveAchievementAward(object data)
	{
		if(mAchievementTask == null)
			return;
		XmlAchievement xa = XmlModel.Get<XmlAchievement>(mAchievementTask.id);
		// Finds the tier index in the same way as Jump_Dungeon_module, then shows the matching '|'
		// segment of reward. For example, with three limits and num equal to the third, number is
		// 2, which is at least 3-1, so mIsShock becomes 1 and the third reward segment is shown.
		string[] split = xa.achievement_limit.Split('|');
		int number = 0;
		if(split.Length > 1)
		{
			for(int i = 0; i < split.Length; i++)
			{
				if(mAchievementTask.num == int.Parse(split[i]))
				{
					number = i;
					break;
				}
			}
		}
		if(number >= (split.Length - 1))
			mIsShock = 1;
		else
			mIsShock = 0;
		string[] strArr = xa.reward.Split('|');
		RewardPopup.Show(GetRewardList(strArr[number]), new EventHandler(OnActiveAchievementAwardEnd));
	}
	/// <summary>
	/// Requests fresh achievement info before marking the item claimed. Only a last-tier claim
	/// shakes the screen and sets isUpdate; otherwise the reply reloads the list when the tab is
	/// active.
	/// </summary>
	private void OnActiveAchievementAwardEnd(object data)
	{
		mModel.DoGetAchievementInfo();
		mAchievementTask.showAni = 1;
		mAchievementTask.finish = 2;
		mList.DataProvider.UpdateItem(mAchievementTask);
		if(mIsShock == 1)
		{
			Shake(1.3f, null);
			isUpdate = 1;
		}
	}

	/// <summary>
	/// These notifications can only turn badges on.
	/// </summary>
	private void OnUpdateFlag(object data)
	{
		string flag = data as string;
		if (flag == "achievement")
		{
			SetAchievementFlag(true, 0);
		}
		else if(flag == "everyday")
		{
			SetDayTaskFlag(true, 0);
		}
	}

	/// <summary>
	/// When flag is true, creates a single "NumberFlag" badge under the tab, placed 2 depth units
	/// above the tab sprite, with a number label only when num is positive; every call here passes
	/// 0. When flag is false and a badge exists, it destroys the badge, clears the model flag, and
	/// removes the navigation flag if the other tab has no badge either.
	/// </summary>
	private void SetDayTaskFlag(bool flag, int num)
	{
		if (mTabEveryday != null)
		{
			var NumberFlag = mTabEveryday.transform.Find("NumberFlag");
			if (flag)
			{
				if (NumberFlag == null)
				{
					//new flag
					var prefab = AssetManager.LoadAtModule("NumberFlag", "City");
					var go = Instantiate(prefab) as GameObject;
					go.name = "NumberFlag";
					go.transform.parent = mTabEveryday.transform;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = new Vector3(63, 51, 0);
					var uis = mTabEveryday.GetComponent<UISprite>();
					var gisp = go.GetComponent<UISprite>();
					if(uis != null){
						gisp.depth = uis.depth + 2;
					}
					if (!(num <= 0))
					{
						var ul = go.GetComponentInChildren<UILabel>();
						ul.text = num.ToString();
						ul.gameObject.SetActive(true);
					}
				}
				mIsHasDayTask = true;
			}
			else
			{
				if (NumberFlag != null)
				{
					mModel.isHasCompletedDayTask = false;
					Destroy(NumberFlag.gameObject);
					mIsHasDayTask = false;
					if (!mIsHasDayTask && !mIsHasAchievement)
					{
						NavigationHelper.RemoveFlag("BecomeStrong");
					}
				}
			}
		}
	}

	private void SetAchievementFlag(bool flag, int num)
	{
		if (mTabAchievement != null)
		{
			var NumberFlag = mTabAchievement.transform.Find("NumberFlag");
			if (flag)
			{
				// Unlike SetDayTaskFlag, this also sets the model flag when showing the badge.
				mModel.isHasCompletedAchievement = true;
				if (NumberFlag == null)
				{
					//new flag
					var prefab = AssetManager.LoadAtModule("NumberFlag", "City");
					var go = Instantiate(prefab) as GameObject;
					go.name = "NumberFlag";
					go.transform.parent = mTabAchievement.transform;
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = new Vector3(63, 51, 0);
					var uis = mTabAchievement.GetComponent<UISprite>();
					var gisp = go.GetComponent<UISprite>();
					if(uis != null){
						gisp.depth = uis.depth + 2;
					}
					if (!(num <= 0))
					{
						var ul = go.GetComponentInChildren<UILabel>();
						ul.text = num.ToString();
						ul.gameObject.SetActive(true);
					}
				}
				mIsHasAchievement = true;
			}
			else
			{
				if (NumberFlag != null)
				{
					mModel.isHasCompletedAchievement = false;
					Destroy(NumberFlag.gameObject);
					mIsHasAchievement = false;
					if (!mIsHasDayTask && !mIsHasAchievement)
					{
						NavigationHelper.RemoveFlag("BecomeStrong");
					}
				}
			}
		}
	}

	private void OnClickWoman(GameObject go)
	{
		// The upper bound of Random.Range for ints is exclusive, so every weighted line can be
		// chosen. With no weighted lines, mTalkArr[0] throws.
		int index = Random.Range(0, mTalkArr.Count);
		mTalkLabel.text = "[ff9494]" + mTalkArr[index];
		mTalkBubble.alpha = 1f;
		StarTalkTimer();
	}

	/// <summary>
	/// Chains three one-shot tweens: down 10, then left 5, then right 5. Their durations are 0.04,
	/// 0.03 and 0.06 divided by speed; at 1.3 that is about 0.031, 0.023 and 0.046 seconds. The
	/// last callback calls onFinish and then restores the starting position.
	/// </summary>
	public void Shake(float speed, EventDelegate.Callback onFinish)
	{
		Vector3 oldPos = transform.localPosition;
		float offset = -10;
		TweenPosition tween = TweenPosition.Begin(gameObject, 0.04f / speed, oldPos + new Vector3(0, offset, 0));
		EventDelegate.Add(tween.onFinished, delegate(){
			tween = TweenPosition.Begin(gameObject, 0.03f / speed, oldPos + new Vector3( -5, offset, 0));
			EventDelegate.Add(tween.onFinished, delegate(){
				tween = TweenPosition.Begin(gameObject, 0.06f / speed, oldPos + new Vector3( 5, offset, 0));
				EventDelegate.Add(tween.onFinished, delegate(){
					if (onFinish!=null){onFinish();}
					transform.localPosition = oldPos;
				}, true);
			}, true);
		}, true);
	}
	private void StarTalkTimer()
	{
		// Stopping first keeps repeated talk events from stacking handlers. With ttime 5, the
		// handler decrements on five calls and hides the bubble on the sixth.
		StopTalkTimer();
		ttime = 5;
		UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(StarTalkTimerHandler), 1f);
	}
	private void StarTalkTimerHandler()
	{
		if(ttime > 0)
			ttime--;
		else
		{
			StopTalkTimer();
			HideTalkBubble();
		}
	}

	private void StopTalkTimer()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(StarTalkTimerHandler));
	}

	private void HideTalkBubble()
	{
		mTalkBubble.alpha = 0f;
	}
	
	//切换
	private void OnChangeEveryday()
	{
		// The height for a 640-wide layout, computed in integers before it becomes a float. For
		// example, a 1080×1920 screen gives 1137; the canvas becomes 687 and p = 1137-687-343-190
		// = -83, so the clip region's y is -103.
		float aHeight = 640 * Screen.height / Screen.width;
		mList.DataProvider = null;
		float p = 0;
		if(mTabEveryday.value){
			mList.ItemRenderer = Load("DailyTasksItemRenderer");
			mTipsLabel.spriteName = "title1";
			mActivityGroup.gameObject.SetActive(true);
			mCanvas.height = (int)aHeight - 450;
			mModel.DoGetTaskInfo();
			// Fetches achievements once so their badge can be set while the daily tab is showing.
			if(mModel.GetAchievemenList() == null)
			{
				mModel.DoGetAchievementInfo();
			}
			p = aHeight - mCanvas.height - mCanvas.height / 2 - 190;
		}
		// The clip region is rebuilt even when this toggle turns off; p stays 0 in that case.
		Vector4 vc;
		vc = new Vector4();
		vc.x = mPanel.baseClipRegion.x;
		vc.z = mPanel.baseClipRegion.z;
		vc.w = mCanvas.height;
		vc.y = p - 20;
		mPanel.baseClipRegion = vc;
	}
	//切换
	private void OnChangeAchievement()
	{
		float aHeight = 640 * Screen.height / Screen.width;
		mList.DataProvider = null;
		float p = 0;
		if(mTabAchievement.value){
			mList.ItemRenderer = Load("AchievementItemRenderer");
			mActivityGroup.gameObject.SetActive(false);
			mCanvas.height = (int)aHeight - 300;
			// For the same 1137 height, the canvas is 837 and p = 1137-837-418+100 = -18.
			p = aHeight - mCanvas.height - mCanvas.height / 2 + 100;
			mModel.DoGetAchievementInfo();
			Vector4 vc;
			vc = new Vector4();
			vc.x = mPanel.baseClipRegion.x;
			vc.z = mPanel.baseClipRegion.z;
			vc.w = mCanvas.height;
			vc.y = p - 20;
			mPanel.baseClipRegion = vc;

			// A SpringPanel is added if missing and moves the panel so its y reaches 148.
			SpringPanel spring = mPanel.GetComponent<SpringPanel>();
			if (spring == null)
			{
				spring = mPanel.gameObject.AddComponent<SpringPanel>();
			}
			spring.enabled = true;
			spring.target.y = 148;

		}
	}
	
	private void OnClose()
	{
		ModuleManager.Show("Main");
	}
}
