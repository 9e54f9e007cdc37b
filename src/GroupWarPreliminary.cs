/*
 * Runs the preliminary group war screen. Start wires the top buttons and a slide-out menu to
 * popups, then asks the shared GroupWarModel for this day's preliminary. Each reply puts the arena
 * renders into one of four states: finished, counting down on a one-second timer, retrying after a
 * delay when no reports came back, or showing reports. In the report state only the first render
 * can ask for a refetch or shake the scene. mShowPopup is set when a popup or the messager opens
 * and cleared by their close callbacks, and it blocks the shake while something covers the arenas.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupWarPreliminary : UIScriptBehaviour
{
	private UILabel mTips;
	private GroupWarMessager mMessager;
	private BattleSceneShaker mShaker;
	private UIGroupWarPreliminaryArenaRender[] mRenders;

	private GameObject mOtherNavigations;
	private GameObject mOtherButtons;

	private GroupWarModel mModel;

	/// <summary>
	/// Tournament day sent with every preliminary request and copied into mModel.Day in Start.
	/// GroupWarRecord reads mModel.Day to choose its requests, so it has to be set before Start
	/// runs.
	/// </summary>
	public int day = 1;

	/// <summary>
	/// True while a popup or the messager is showing; OnFightTrigger skips the shake while it is
	/// set.
	/// </summary>
	private bool mShowPopup;

	protected override void Start()
	{
		mTips = UnityHelper.GetLabel(transform, "Top/Label");

		mOtherNavigations = UnityHelper.GetObject(transform, "Top/More/OtherNavigations");
		mOtherButtons = UnityHelper.GetObject(mOtherNavigations, "Buttons");

		mShaker = GetComponent<BattleSceneShaker>();

		GameObject overlay = UnityHelper.GetObject(mOtherNavigations, "Overlay");
		UIButton rank = UnityHelper.GetButton(mOtherButtons, "Rank");
		UIButton competition = UnityHelper.GetButton(mOtherButtons, "Competition");
		UIButton participation = UnityHelper.GetButton(mOtherButtons, "Participation");

		UIEventListener.Get(overlay).onClick = OnClickOverlay;
		EventDelegate.Add(rank.onClick, OnClickRankReview);
		EventDelegate.Add(competition.onClick, OnClickCompetiontionReview);
		EventDelegate.Add(participation.onClick, OnClickParticipationReview);

		UIButton rankBtn = UnityHelper.GetButton(transform, "Top/Rank");
		UIButton record = UnityHelper.GetButton(transform, "Top/Record");
		UIButton chat = UnityHelper.GetButton(transform, "Top/Chat");
		UIButton review = UnityHelper.GetButton(transform, "Top/More/Review");
		UIButton back = UnityHelper.GetButton(transform, "Top/Back");

		EventDelegate.Add(rankBtn.onClick, OnClickRank);
		EventDelegate.Add(record.onClick, OnClickRecord);
		EventDelegate.Add(chat.onClick, OnClickChat);
		EventDelegate.Add(review.onClick, OnClickReview);
		EventDelegate.Add(back.onClick, OnClickBack);

		GameObject bottom = UnityHelper.GetObject(transform, "Bottom");
		mRenders = bottom.GetComponentsInChildren<UIGroupWarPreliminaryArenaRender>();

		GameObject center = UnityHelper.GetObject(transform, "Center");
		GameObject messagerObj = AssetManager.LoadAtModule("GroupWarMessager", "GroupWar");
		GameObject messagerRoot = NGUITools.AddChild(center, messagerObj);
		mMessager = messagerRoot.GetComponent<GroupWarMessager>();
		// Messager events arrive in OnMessagerTrigger, which toggles mShowPopup.
		mMessager.onTrigger = OnMessagerTrigger;

		mModel = ModelManager.GetModel<GroupWarModel>();
		// Registered before the first request is sent; OnDestroy removes the same handler.
		mModel.AddObserver("GetPreliminaryThreeSucceed", OnGetThreeSucceed);

		mModel.Day = day;
		// Every call from this screen passes the same trailing arguments (1, 1, empty string).
		// GroupWarRecord passes other values for its lists.
		mModel.DoGetPreliminary(day, 1, 1, string.Empty);

		AudioManager.GetInstance().PlayMusic("fight_bg1", true);
		
		base.Start();
	}

	private void OnDestroy()
	{
		// mModel is null if Start never ran or cleanup already happened, so cleanup runs at most
		// once.
		if (mModel != null)
		{
			AudioManager.GetInstance().PlayMusic("dungeon_bg3", true);
			UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
			// Zeroing CountTime stops a leftover countdown from sending the next reply into the
			// countdown branch.
			mModel.CountTime = 0;
			mModel.RemoveObserver("GetPreliminaryThreeSucceed", OnGetThreeSucceed);
			mModel = null;
		}
	}

	/// <summary>
	/// Handles each preliminary reply, with the branches checked in order: finished beats
	/// countdown, and countdown beats an empty report list. reportValues is used only in the last
	/// two branches.
	/// </summary>
	private void OnGetThreeSucceed(object data)
	{
		List<GroupWarReportValue> reportValues = data as List<GroupWarReportValue>;

		if (mModel.PreliminaryFinish)
		{
			// The messager gets -1 here and the real day in the report branch.
			mMessager.day = -1;

			for (int i = 0; i < mRenders.Length; ++i)
			{
				mRenders[i].Finish();
			}

			System.DateTime now = System.DateTime.Now;
			int status = mModel.GetDayStatus(day);
			// Shown only when the day status is 1 and the local hour is before 22. For example,
			// with status 1 it shows at 21:59 and hides at 22:00.
			mTips.gameObject.SetActive(status == 1 && now.Hour < 22);
		}
		else if (mModel.CountTime > 0)
		{
			// Removing the handler before adding it keeps a single timer even if several countdown
			// replies arrive, so CountTime still drops by one per second.
			UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
			UpdateManager.GetInstance().AddTimerHandler(OnTimer, 1.0f, -1);

			for (int i = 0; i < mRenders.Length; ++i)
			{
				mRenders[i].SetCountTime(mModel.CountTime);
			}
		}
		else if (reportValues.Count == 0)
		{
			// With no reports and no countdown, the same request is retried after
			// Config.GroupWarRequestTime. This repeats until a reply lands in another branch.
			UIDelayCall.Begin(
					gameObject, 
					Config.GroupWarRequestTime, 
					delegate() { mModel.DoGetPreliminary(day, 1, 1, string.Empty); }
				);
		}
		else
		{
			mMessager.day = day;

			// flag gives OnFightTrigger only to the first render with data, so one MatchFinish
			// causes one refetch. For 3 renders and 2 reports: render 0 gets data and the trigger,
			// render 1 gets data only, and render 2 is finished.
			bool flag = false;

			for (int i = 0; i < mRenders.Length; ++i)
			{
				// Cleared on every pass so a render that held the trigger after an earlier reply
				// does not keep it.
				mRenders[i].onTrigger = null;

				if (i < reportValues.Count)
				{
					mRenders[i].Data = reportValues[i];
					mRenders[i].eventHandler = OnCheckReport;

					if (!flag)
					{
						flag = true;
						mRenders[i].onTrigger = OnFightTrigger;
					}
				}
				else
				{
					mRenders[i].Finish();
				}
			}
		}
	}

	private void OnTimer()
	{
		// At zero the timer is removed and the preliminary is refetched. The renders are still
		// given 0 during this tick.
		mModel.CountTime--;
		if (mModel.CountTime == 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
			mModel.DoGetPreliminary(day, 1, 1, string.Empty);
		}

		for (int i = 0; i < mRenders.Length; ++i)
		{
			mRenders[i].SetCountTime(mModel.CountTime);
		}
	}

	/// <summary>
	/// MatchFinish from the triggering render refetches the next state. ShakeScene shakes
	/// horizontally for 0.5 unless a popup is up.
	/// </summary>
	private void OnFightTrigger(string type, object data)
	{
		if (type == "MatchFinish")
		{
			mModel.DoGetPreliminary(day, 1, 1, string.Empty);
		}
		else if (type == "ShakeScene" && !mShowPopup)
		{
			mShaker.Shake(0.5f, BattleSceneShaker.Type.Horizontal);
		}
	}

	private void OnCheckReport(string type, object data)
	{
		BattleModel battleModel = ModelManager.GetModel<BattleModel>();
		GroupWarReportValue reportValue = data as GroupWarReportValue;
		// Starts a replay battle from the report's bkey.
		battleModel.StartGroupWarReportBattle(reportValue.bkey);
	}

	private void OnClickOverlay(GameObject go)
	{
		OnClickReview();
	}

	/// <summary>
	/// Each review entry first calls OnClickReview to tween the slide-out menu shut, then opens its
	/// popup.
	/// </summary>
	private void OnClickRankReview()
	{
		OnClickReview();

		GameObject reviewPrefab = AssetManager.LoadAtModule("GroupWarRankRewardReview", "GroupWar");
		GameObject reviewRoot = NGUITools.AddChild(gameObject, reviewPrefab);
		GroupWarRankRewardReview review = reviewRoot.GetComponent<GroupWarRankRewardReview>();
		review.OnClose = OnClosePopup;

		mShowPopup = true;
	}

	private void OnClickCompetiontionReview()
	{
		OnClickReview();

		GameObject reviewPrefab = AssetManager.LoadAtModule("GroupWarRewardReview", "GroupWar");
		GameObject reviewRoot = NGUITools.AddChild(gameObject, reviewPrefab);
		GroupWarRewardReview review = reviewRoot.GetComponent<GroupWarRewardReview>();
		// Competition and Participation share one prefab and differ only by type, 2 and 1.
		review.type = 2;
		review.OnClose = OnClosePopup;

		mShowPopup = true;
	}

	private void OnClickParticipationReview()
	{
		OnClickReview();

		GameObject reviewPrefab = AssetManager.LoadAtModule("GroupWarRewardReview", "GroupWar");
		GameObject reviewRoot = NGUITools.AddChild(gameObject, reviewPrefab);
		GroupWarRewardReview review = reviewRoot.GetComponent<GroupWarRewardReview>();
		review.type = 1;
		review.OnClose = OnClosePopup;

		mShowPopup = true;
	}

	private void OnClickRank()
	{
		GameObject rankPrefab = AssetManager.LoadAtModule("GroupWarRank", "GroupWar");
		GameObject rankRoot = NGUITools.AddChild(gameObject, rankPrefab);
		GroupWarRank rank = rankRoot.GetComponent<GroupWarRank>();
		rank.OnClose = OnClosePopup;
		
		mShowPopup = true;
	}

	private void OnClickRecord()
	{
		GameObject recordPrefab = AssetManager.LoadAtModule("GroupWarRecord", "GroupWar");
		GameObject recordRoot = NGUITools.AddChild(gameObject, recordPrefab);
		GroupWarRecord record = recordRoot.GetComponent<GroupWarRecord>();
		record.OnClose = OnClosePopup;

		mShowPopup = true;
	}

	private void OnClickChat()
	{
		GameObject chatPrefab = AssetManager.LoadAtModule("GroupWarChat", "GroupWar");
		GameObject chatRoot = NGUITools.AddChild(gameObject, chatPrefab);
		GroupWarChat chat = chatRoot.GetComponent<GroupWarChat>();
		chat.OnClose = OnClosePopup;

		mShowPopup = true;
	}

	/// <summary>
	/// Toggles the slide-out menu. When it is open, the buttons scale to zero over 0.2 s and the
	/// panel hides when the tween ends; when it is closed, the panel is activated and the buttons
	/// scale from zero to one.
	/// </summary>
	private void OnClickReview()
	{
		if (mOtherNavigations.activeSelf)
		{
			TweenScale tween = TweenScale.Begin(mOtherButtons, 0.2f, Vector3.zero);
			tween.method = UITweener.Method.EaseOut;
			// The final true makes the delegate one-shot, so hide calls do not pile up on the
			// reused TweenScale.
			EventDelegate.Add(tween.onFinished, delegate() { mOtherNavigations.SetActive(false); }, true);
		}
		else
		{
			mOtherNavigations.SetActive(true);
			// Resetting to zero first makes the opening always start from nothing, even if a
			// closing tween stopped midway.
			mOtherButtons.transform.localScale = Vector3.zero;
			TweenScale tween = TweenScale.Begin(mOtherButtons, 0.2f, Vector3.one);
			tween.method = UITweener.Method.EaseOut;
		}
	}

	private void OnClosePopup()
	{
		mShowPopup = false;
	}

	private void OnMessagerTrigger(string type, object data)
	{
		if (type == "Show")
		{
			mShowPopup = true;
		}
		else
		{
			// Any messager event other than Show counts as hidden.
			mShowPopup = false;
		}
	}

	private void OnClickBack()
	{
		// Destroying the screen runs OnDestroy, which removes the observer and timer and switches
		// the music.
		Destroy(gameObject);
	}
}
