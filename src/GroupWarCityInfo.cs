/*
 * Shows one city's group-war page: the city's reward items and a seven-slot bracket of family
 * groups. CommitData fills the rewards from the city's XML row and requests the bracket through
 * the model. The "GetCityInfoSucceed" handler places groups into slots 0–3 (first round), 4–5
 * (final) and 6 (champion), sets arrows and win marks, and shows check buttons for matches still
 * running. A check button stores the chosen pair, round and place, which the fight handler, the
 * countdown timer and the MatchFinish trigger reuse in later requests. OnDestroy removes the timer
 * and both model observers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GroupWarCityInfo : UIScriptBehaviour
{
	private UIGrid mGrid;
	private List<UIGoodsItemRenderer> mGoods;
	private GameObject mFight;

	private GameObject[] mChecks;

	private GameObject[] mArrows;

	private UIGroupWarFinalGroupRender[] mGroups;

	private GroupWarFinalFighting mFighting;

	/// <summary>
	/// Set by OnClickCheck; they name the two sides, the round and the place of the match last
	/// opened, and stay empty and zero until a check is clicked.
	/// </summary>
	private string unique1;
	private string unique2;
	private int round;
	private int place;
	bool finish;
	
	private GameObject mRender;

	private GroupWarModel mModel;

	protected override void Start()
	{
		mGrid = UnityHelper.Get<UIGrid>(transform, "Reward/ScrollView/Grid");
		mGoods = new List<UIGoodsItemRenderer>();
		mRender = AssetManager.LoadAtControls("GoodsItemRenderer");
		mFight = UnityHelper.GetObject(transform, "Fight");
		mFight.SetActive(false);
		mGroups = mFight.GetComponentsInChildren<UIGroupWarFinalGroupRender>(true);
		// Three check buttons, named Check1 to Check3, cover the two first-round matches and the
		// final; four arrows mark the first-round slots.
		mChecks = new GameObject[3];
		for(int i = 0;i < 3;i++)
		{
			mChecks[i] = UnityHelper.GetObject(mFight,"Check"+(i+1));
			UIEventListener.Get(mChecks[i]).onClick = OnClickCheck;
		}
		mArrows = new GameObject[4];
		for(int i= 0;i < 4;i++)
		{
			mArrows[i] = UnityHelper.GetObject(mFight,"Arrow" + (i + 1));
		}

		UIButton close = UnityHelper.GetButton(transform, "Close");
		EventDelegate.Add(close.onClick, OnClickClose);

		mModel = ModelManager.GetModel<GroupWarModel>();
		mModel.AddObserver("GetCityInfoSucceed", OnGetCityInfoSucceed);
		mModel.AddObserver("GetCityFightSucceed",OnGetCityFightSucceed);
		base.Start();
	}

	void OnDestroy()
	{
		if(mModel != null)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
			mModel.RemoveObserver("GetCityInfoSucceed", OnGetCityInfoSucceed);
			mModel.RemoveObserver("GetCityFightSucceed",OnGetCityFightSucceed);
			mModel = null;
		}
	}

	protected override void CommitData()
	{
		GroupWarBuildingInfoValue val = mData as GroupWarBuildingInfoValue;

		XmlGvGCity xml = XmlModel.Get<XmlGvGCity> (val.cityid);
		if (xml != null) 
		{
			// Each reward entry is "bid:id:num", entries split by '|'; for example "1:2:3|4:5:6"
			// gives two items.
			string[] str = xml.city_reward.Split ('|');
			// The pool only grows; when a city has fewer rewards than earlier ones, the spare
			// renderers are hidden below instead of destroyed.
			for (int i = mGoods.Count; i < str.Length; i++) 
			{
				GameObject go = NGUITools.AddChild(mGrid.gameObject, mRender);
				UIGoodsItemRenderer render = go.GetComponent <UIGoodsItemRenderer>();
				render.eventHandler = OnClickGoods;
				mGoods.Add(render);
			}
			
			mGrid.repositionNow = true;
			
			for (int i = 0; i < mGoods.Count; i++) 
			{
				if (i < str.Length) 
				{
					string[] ss = str[i].Split (':');
					ResourceValue resValue = new ResourceValue ();
					resValue.bid = int.Parse (ss [0]);
					resValue.id = int.Parse (ss [1]);
					resValue.num = int.Parse (ss [2]);
					mGoods[i].Data = resValue.ToValueByBID ();
					mGoods[i].gameObject.SetActive (true);
				} 
				else 
				{
					mGoods[i].gameObject.SetActive (false);
				}
			}
		}

		// The bracket is requested even when the city has no XML row.
		mModel.DoGetFinal1(val.cityid,1,1,string.Empty,string.Empty);
	}

	private void OnGetCityInfoSucceed(object data)
	{
		List<GroupWarGroupInfoValue> vals = data as List<GroupWarGroupInfoValue>;
		List<GroupWarGroupInfoValue> rounds = new List<GroupWarGroupInfoValue>();
		List<GroupWarGroupInfoValue> ones = new List<GroupWarGroupInfoValue>();
		GroupWarGroupInfoValue champion = null;
		// Entries with pos 4 and place 0 are first-round groups, pos 2 are finalists and pos 1 is
		// the champion; anything else is ignored, and a later pos 1 entry replaces an earlier one.
		for(int i = 0;i < vals.Count;i++)
		{
			if(vals[i].pos == 4 && vals[i].place == 0)
			{
				rounds.Add(vals[i]);
			}
			else if(vals[i].pos == 2)
			{
				ones.Add(vals[i]);
			}
			else if(vals[i].pos == 1)
			{
				champion = vals[i];
			}
		}
		//round
		for(int i = 0;i < 4;i++)
		{
			// Slots 0–3 take the first-round groups in list order; missing ones are shown empty.
			mArrows[i].SetActive(false);
			if(i < rounds.Count)
			{
				mGroups[i].SetNormal();
				mGroups[i].Data = rounds[i];
				// For a finished match (finish 2), a group won if its unique also appears among
				// the finalists, which lights its arrow.
				if(rounds[i].finish == 2)
				{
					bool win = false;
					for(int j = 0;j < ones.Count;j++)
					{
						if(ones[j].unique == rounds[i].unique)
						{
							win = true;
						}
					}
					if(win)
					{
						mArrows[i].SetActive(true);
						mGroups[i].SetWinStatus(1);
					}
					else
					{
						mGroups[i].SetWinStatus(0);
					}
				}
			}
			else
			{
				mGroups[i].SetEmpty();
			}
		}
		//final 1
		mGroups[4].SetUnknown();
		// Both final slots start as unknown and are filled below by place: place 1 goes to slot 4,
		// place 2 to slot 5.
		mGroups[5].SetUnknown();
		// At most the first two finalist entries are read.
		for(int i = 0;i < 2;i++)
		{
			if(i >= ones.Count)
			{
				break;
			}
			if(ones[i].place == 1)
			{
				mGroups[4].SetNormal();
				mGroups[4].Data = ones[i];
				if(champion != null)
				{
					if(ones[i].unique == champion.unique)
					{
						mGroups[4].SetWinStatus(1);
					}
					else
					{
						mGroups[4].SetWinStatus(0);
					}
				}
			}
			else if(ones[i].place == 2)
			{
				mGroups[5].SetNormal();
				mGroups[5].Data = ones[i];
				if(champion != null)
				{
					if(ones[i].unique == champion.unique)
					{
						mGroups[5].SetWinStatus(1);
					}
					else
					{
						mGroups[5].SetWinStatus(0);
					}
				}
			}
		}
		//champion
		mGroups[6].gameObject.SetActive(champion != null);
		// Slot 6 is hidden while there is no champion.
		if(champion != null)
		{
			mGroups[6].SetNormal();
			mGroups[6].Data = champion;
		}

		// Status is checked before the bracket is shown so the check buttons already match the
		// data.
		CheckStatus();
		mFight.SetActive(true);
	}

	void CheckStatus()
	{
		// Check buttons 1, 2 and 3 follow the finish flag of slots 0, 1 and 4; finish 1 shows the
		// button.
		if(mGroups[0].Data != null)
		{
			GroupWarGroupInfoValue val = mGroups[0].Data as GroupWarGroupInfoValue;
			mChecks[0].SetActive(val.finish == 1);
		}
		if(mGroups[1].Data != null)
		{
			GroupWarGroupInfoValue val = mGroups[1].Data as GroupWarGroupInfoValue;
			mChecks[1].SetActive(val.finish == 1);
		}
		if(mGroups[4].Data != null)
		{
			GroupWarGroupInfoValue val = mGroups[4].Data as GroupWarGroupInfoValue;
			mChecks[2].SetActive(val.finish == 1);
		}
		// If any check button is visible, one delayed refresh of 3 is scheduled; UpdateStatus then
		// repeats CommitData's request, so polling continues while a match is marked finish 1.
		for(int i = 0;i < mChecks.Length;i++)
		{
			if(mChecks[i].activeSelf)
			{
				UIDelayCall.Begin(gameObject,3,()=>{
					UpdateStatus();
				});
				break;
			}
		}
	}

	void UpdateStatus()
	{
		GroupWarBuildingInfoValue val = mData as GroupWarBuildingInfoValue;
		mModel.DoGetFinal1(val.cityid,1,1,string.Empty,string.Empty);
	}

	void OnGetCityFightSucceed(object data)
	{
		List<GroupWarReportValue> reports = data as List<GroupWarReportValue>;
		// The fight view is created once and kept for later fight events.
		if(mFighting == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("GroupWarFinalFighting","GroupWar");
			GameObject go = NGUITools.AddChild(gameObject,prefab);
			mFighting = go.GetComponent<GroupWarFinalFighting>();
			mFighting.onTrigger = OnTrigger;
		}

		// A pending countdown restarts the one-second timer; removing the handler first keeps it
		// from being registered twice.
		if(mModel.CountTime > 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
			UpdateManager.GetInstance().AddTimerHandler(OnTimer, 1f);
			mFighting.SetCountTime(mModel.CountTime);
		}
		else if(reports.Count > 0)
		{
			// dayend 1 on the first report means the day's fights are over: an alert is shown, the
			// fight view destroyed, and the messager below is not filled.
			finish = reports[0].dayend == 1;
			if(finish)
			{
				finish = false;
				LabelAlert.Show("本場家族對戰已結束");
				if(mFighting != null)
				{
					Destroy(mFighting.gameObject);
				}
				return;
			}
			mFighting.Data = reports[0];
		}
		else
		{
			// With no countdown and no reports, the view shows zero and MatchFinish fires after a
			// delay of 1, which re-requests the selected match.
			mFighting.SetCountTime(0);
			UIDelayCall.Begin(mFighting.gameObject,1,()=>{
				OnTrigger("MatchFinish",null);
			});
		}
		GroupWarBuildingInfoValue val = mData as GroupWarBuildingInfoValue;
		GroupWarMessager msg = mFighting.GetMessager();
		// The messager carries day 4 and the city, place and pair from the last check click, so
		// those fields stay empty or zero if no check was clicked.
		msg.day = 4;
		msg.cityid = val.cityid;
		msg.place = place;
		msg.ak_unique = unique1;
		msg.df_unique = unique2;
	}

	void OnTimer()
	{
		// Counts the model's shared CountTime down once a second; from 3 it shows 2, 1, 0, and at
		// 0 it stops the timer and fires MatchFinish.
		mModel.CountTime --;
		if(mModel.CountTime <= 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(OnTimer);
			OnTrigger("MatchFinish",null);
		}
		if(mFighting != null)
		{
			mFighting.SetCountTime(mModel.CountTime);
		}
	}

	void OnTrigger(string type,object data)
	{
		if(type == "MatchFinish")
		{
			GroupWarBuildingInfoValue val = mData as GroupWarBuildingInfoValue;
			// MatchFinish asks again for the match that was last opened, using the stored round
			// and pair.
			mModel.DoGetFinal1(val.cityid,round,1,unique1,unique2);
		}
		else if(type == "CheckReport")
		{
			BattleModel battleModel = ModelManager.GetModel<BattleModel>();
			GroupWarReportValue report = data as GroupWarReportValue;
			// CheckReport starts a battle replay from the report's bkey.
			battleModel.StartGroupWarReportBattle(report.bkey);
		}
	}
	
	private void OnClickCheck(GameObject go)
	{
		// The button name minus "Check" picks the match: "1" pairs slots 0 and 2 (round 4, place
		// 1), "2" pairs slots 1 and 3 (round 4, place 2), anything else pairs final slots 4 and 5
		// (round 2, place 3).
		string path = go.name.Replace ("Check", string.Empty);
		GroupWarBuildingInfoValue val = mData as GroupWarBuildingInfoValue;
		GroupWarGroupInfoValue val1,val2;
		if(path == "1")
		{
			val1 = mGroups[0].Data as GroupWarGroupInfoValue;
			val2 = mGroups[2].Data as GroupWarGroupInfoValue;
			round = 4;
			place = 1;
		}
		else if(path == "2")
		{
			val1 = mGroups[1].Data as GroupWarGroupInfoValue;
			val2 = mGroups[3].Data as GroupWarGroupInfoValue;
			round = 4;
			place = 2;
		}
		else
		{
			val1 = mGroups[4].Data as GroupWarGroupInfoValue;
			val2 = mGroups[5].Data as GroupWarGroupInfoValue;
			round = 2;
			place = 3;
		}
		// The pair is stored so later fight events and MatchFinish refer to the same match.
		unique1 = val1.unique;
		unique2 = val2.unique;
		mModel.DoGetFinal1(val.cityid,round,1,val1.unique,val2.unique);
	}

	private void OnClickGoods(string type, object data)
	{
		UIGoodsItemRenderer.ShowItem(data);
	}

	private void OnClickClose()
	{
		// Clearing slot 4's data keeps the next CheckStatus from reading an old final before new
		// data arrives.
		mGroups[4].Data = null;
		mFight.SetActive(false);
		gameObject.SetActive(false);
		onTrigger(string.Empty,null);
	}
}
