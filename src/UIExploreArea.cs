/*
 * Panel for the area currently being explored. CommitData fills the labels, the map animation and
 * a coloured event log from an ExploreAreaValue, while UpdateTime, UpdateMeetCount and
 * UpdateAbility refresh single parts between full commits. The log remembers the idx of the last
 * event it showed. A newly arrived event is first written only up to the start of its encounter
 * while the map plays a story or battle, and its outcome appears on the next build. Button clicks
 * become named onTrigger events.
 */
using UnityEngine;

public class UIExploreArea : UIScriptBehaviour
{
	private UILabel mName;
	private UILabel mTime;
	private UILabel mCount;
	private UILabel mAbility;
	private UILabel mDescription;
	private UIExploreMap mMap;
	private UIGrid mButtonGroup;
	private UIButton mFinish;

	/// <summary>
	/// Holds the idx of the newest event from the previous build. It is -1 until the first build,
	/// which writes every event in full.
	/// </summary>
	private int mLastIndex = -1;
	/// <summary>
	/// Last built log, kept so UpdateTime can append the countdown without rebuilding.
	/// </summary>
	private string mText = string.Empty;

	protected override void Start()
	{
		mName = UnityHelper.GetLabel(transform, "Title/Label");
		mTime = UnityHelper.GetLabel(transform, "Time");
		mCount = UnityHelper.GetLabel(transform, "ButtonGroup/Special/Number");
		mDescription = UnityHelper.GetLabel(transform, "Description/ScrollView/Label");
		mAbility = UnityHelper.GetLabel(transform, "Ability/Label");
		mMap = UnityHelper.Get<UIExploreMap>(transform, "Map/Panel");
		mButtonGroup = UnityHelper.Get<UIGrid>(transform, "ButtonGroup");
		mFinish = UnityHelper.GetButton(mButtonGroup, "Finish");
		UIButton total = UnityHelper.GetButton(mButtonGroup, "Total");
		UIButton special = UnityHelper.GetButton(mButtonGroup, "Special");
		UIButton refresh = UnityHelper.GetButton(mMap, "Refresh");
		UIButton close = UnityHelper.GetButton(transform, "Close");

		EventDelegate.Add(mFinish.onClick, OnClickFinish);
		EventDelegate.Add(total.onClick, OnClickTotal);
		EventDelegate.Add(special.onClick, OnClickSpecial);
		EventDelegate.Add(refresh.onClick, OnClickRefresh);
		EventDelegate.Add(close.onClick, OnClickClose);

		base.Start();
	}

	protected override void CommitData()
	{
		ExploreAreaValue value = mData as ExploreAreaValue;
		if (value != null)
		{
			XmlExploreArea xml = XmlModel.Get<XmlExploreArea>(value.area_id);
			// An unknown area id leaves every label as it was.
			if (xml == null)
			{
				return;
			}

			mName.text = xml.name;
			mCount.text = value.adv_cout.ToString();
			mCount.gameObject.SetActive(value.adv_cout > 0);
			mAbility.text = value.battle_num.ToString();
			mTime.text = "剩餘冒險時間: " + TimeHelper.GetString(value.ctime);
			// The map hero walks while exploration time remains and stands once it reaches zero.
			if (value.ctime > 0)
			{
				mMap.Walk();
			}
			else
			{
				mMap.Stand();
			}

			mText = BuildDescription(value);
			mDescription.text = mText;

			bool status = value.dstatus == 2;
			// The grid is told to reposition only when the Finish button's visibility actually
			// changes, since showing or hiding it alters the layout.
			if (mFinish.gameObject.activeSelf != status)
			{
				mFinish.gameObject.SetActive(status);
				mButtonGroup.repositionNow = true;
			}
		}
	}

	private string BuildDescription(ExploreAreaValue value)
	{
		string dec = "[ff0099]探索中所得的龍珠可用作舉辦家族活動，將自動存入到家族中。[-]\n\n";
		int count = value.eventlist.Count;
		bool takeLast = false;
		for (int i = 0; i < count; i++)
		{
			ExploreEventValue eve = value.eventlist[i];
			// Every event except the last, any event already shown, and every event on the first
			// build are written in full. For example, with idx 1, 2, 3 and mLastIndex 2, events 1
			// and 2 are written fully and only the opening of 3.
			if (mLastIndex == -1 || i < count - 1 || eve.idx <= mLastIndex)
			{
				dec += "探索中...";
				dec += BuildEventFront(eve);
				dec += BuildEventRear(eve);
			}
			else if (eve.idx > mLastIndex)
			{
				takeLast = true;
				dec += "探索中...";
				dec += BuildEventFront(eve);
				// When exploration has ended, the outcome is appended at once. Otherwise the map
				// plays a story for etype_id 1 or a battle for higher types, and the outcome waits
				// for the next build.
				if (value.ctime == 0)
				{
					dec += BuildEventRear(eve);
				}
				else if (eve.etype_id == 1)
				{
					mMap.Story(value);
				}
				else if (eve.etype_id > 1)
				{
					mMap.Battle(value, eve);
				}
			}
		}

		// A new event already ends mid-encounter, so the trailing in-progress line is added only
		// when no such event was written. At ctime 0, a red notice to collect rewards is added
		// instead.
		if (value.ctime > 0 && !takeLast)
		{
			dec += "探索中...";
		}
		else if (value.ctime == 0)
		{
			dec += "[ff0000]探索結束，請到領獎中心領獎！[-]";
		}

		if (count > 0)
		{
			mLastIndex = value.eventlist[count - 1].idx;
		}

		return dec;
	}

	private string BuildEventFront(ExploreEventValue value)
	{
		string dec = string.Empty;
		XmlExploreCase xml = XmlModel.Get<XmlExploreCase>(value.event_id);
		if (xml == null)
		{
			return dec;
		}

		// Only encounter types get an opening: 2 is a monster, 3 a boss and 4 another player.
		// Other types return empty text.
		if (xml.type_id == 2)
		{
			dec += "\n你遇到了[ff0000]" + xml.name + "[-]";
			dec += "(戰力[ff0000]" + xml.mon_power + "[-])";
			dec += "的襲擊，開始交戰！\n戰鬥中...";
		}
		else if (xml.type_id == 3)
		{
			dec += "\n一股強大的妖力洶湧而至！你遭遇到了BOSS級怪物[ff0000]";
			dec += xml.name + "[-](戰力[ff0000]" + xml.mon_power;
			dec += "[-])立即迎敵！\n戰鬥中...";
		}
		else if (xml.type_id == 4)
		{
			dec += "\n你遭受到了";
			// The family name is shown only when the event carries a non-empty one.
			if (value.fn != string.Empty)
			{
				dec += "[ff0000]" + value.fn + "[-]家族的成員";
			}
			dec += "[ff0000]" + value.uname + "[-]";
			dec += "(戰力[ff0000]" + value.battle_num + "[-])";
			dec += "的襲擊搶奪！展開比武！\n比武中...";
		}

		return dec;
	}

	private string BuildEventRear(ExploreEventValue value)
	{
		string dec = string.Empty;
		XmlExploreCase xml = XmlModel.Get<XmlExploreCase>(value.event_id);
		if (xml == null)
		{
			return dec;
		}

		// Outcome text: type 1 adds the case text and reward, types 2 and 3 depend on win, and
		// type 4 either gains loot or lists what was taken.
		if (xml.type_id == 1)
		{
			dec += "\n" + xml.case_dec + "\n";
			dec += "[ffba00]你獲得了以下獎勵：[-]\n[48ff00]" + value.reward + "[-]\n\n";
		}
		else if (xml.type_id == 2 || xml.type_id == 3)
		{
			if (value.win == 1)
			{
				dec += "\n[ff0000]" + xml.name + "[-]死亡，戰鬥勝利！\n";
				dec += "[ffba00]你獲得了以下獎勵：[-]\n[48ff00]" + value.reward + "[-]\n\n";
			}
			else
			{
				dec += "\n你的部隊已全部陣亡，戰鬥失敗了...\n\n";
			}
		}
		else if (xml.type_id == 4)
		{
			if (value.win == 1)
			{
				dec += "\n[ff0000]" + value.uname + "[-]被你打的滿地找牙，倉惶逃跑，比武勝利了！\n";
				dec += "[ffba00]你從對方身上奪得了以下戰利品：[-]\n[48ff00]" + value.reward + "[-]\n\n";
			}
			else
			{
				dec += "\n你的部隊傷亡慘重，只能狼狽逃離，比武失敗...\n";
				dec += "[ffba00]對方從你身上奪走了以下物品：[-][48ff00]\n" + value.reward + "[-]\n\n";
			}
		}

		return dec;
	}

	private void OnClickRefresh()
	{
		if (onTrigger != null)
		{
			onTrigger("ClickRefresh", null);
		}
	}

	private void OnClickTotal()
	{
		if (onTrigger != null)
		{
			onTrigger("ClickTotal", null);
		}
	}

	private void OnClickSpecial()
	{
		if (onTrigger != null)
		{
			onTrigger("ClickMeeting", null);
		}
	}

	private void OnClickFinish()
	{
		if (onTrigger != null)
		{
			onTrigger("ClickFinish", null);
		}
	}

	private void OnClickClose()
	{
		if (onTrigger != null)
		{
			onTrigger("CloseArea", null);
		}
	}

	public void UpdateTime()
	{
		ExploreAreaValue value = mData as ExploreAreaValue;
		if (value == null || mDescription == null)
		{
			return;
		}

		if (mIsStart)
		{
			mTime.text = "剩餘冒險時間: " + TimeHelper.GetString(value.ctime);
		}
		// Shows the seconds until the next event after the cached log, without rebuilding it.
		mDescription.text = mText + " （" + value.nexttime + "）";

		// Once time runs out, the Finish button is shown even if dstatus has not yet become 2.
		if (value.ctime <= 0)
		{
			mFinish.gameObject.SetActive(true);
			mButtonGroup.repositionNow = true;
		}
	}

	public void UpdateMeetCount()
	{
		ExploreAreaValue value = mData as ExploreAreaValue;
		if (value != null)
		{
			mCount.text = value.adv_cout.ToString();
			mCount.gameObject.SetActive(value.adv_cout > 0);
		}
	}

	public void UpdateAbility()
	{
		ExploreAreaValue value = mData as ExploreAreaValue;
		if (value != null)
		{
			mAbility.text = value.battle_num.ToString();
		}
	}
}
