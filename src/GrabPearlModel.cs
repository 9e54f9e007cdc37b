/*
 * Client side of the grab protocol on SocketManager module 9. Command 37 fetches a kind's grab
 * info, 38 returns a grab battle decoded as BattleTeamFightValue, and 48 fetches the log. Replies
 * pass ActionResult.Check and go to observers as "Get_grab_gradon_info", "Open_fight" and
 * "Open_log"; status 0 failures show their message. The static fields hold the last reply's state
 * for SnatchWin, GrabTeamWin and the controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrabPearlModel : Model
{
	public static List<int> hostile_list;
	/// <summary>
	/// The player's own crew entry, taken out of crew_list. If a reply lacks it, the previous value
	/// stays.
	/// </summary>
	public static MyCrewInfoValue mine;
	private SocketManager mSocketManager;

	/// <summary>
	/// Set when a request is sent, not when its reply arrives. It is reused for the refresh after a
	/// grab and sent with the battle.
	/// </summary>
	public static int dragon_type = 0;

	public GrabPearlModel()
	{
		mSocketManager = SocketManager.GetInstance();
		mSocketManager.RegisterProtocol(9, 38, typeof(BattleTeamFightValue));
		mSocketManager.RegisterCallback(9, 37, GetGrabGradonInfoCallback, true);
		mSocketManager.RegisterCallback(9, 38, StartGrabCallback, true);
		//抢夺记录
		mSocketManager.RegisterCallback(9, 48, GetGrabLogCallback, true);
	}

	/// <summary>
	/// After removing the player's entry, families are sorted by dragon_ball_num, largest first,
	/// and split into pages of 6 (RealHeight below 950) or 9. For example, 20 families with size 9
	/// give pages of 9, 9 and 2, and no families give an empty page_list.
	/// </summary>
	private void GetGrabGradonInfoCallback(ASObject response, ASObject request)
	{
		ActionResult output = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(output, false, true))
		{
			GrabPearlValue value = ObjectHelper.Get<GrabPearlValue>(response);
			hostile_list = value.hostile_list;
			//从列表中去掉自己的家族，单独保存
			for (int i = 0; i < value.crew_list.Count; i++)
			{
				if (value.crew_list[i].user_id == GlobalModel.GetUser().id)
				{
					mine = value.crew_list[i];
					value.crew_list.Remove(value.crew_list[i]);
					break;
				}
			}
			//根据龙珠数量进行排序
			ListCollection family_list = new ListCollection(value.family_list);
			family_list.Sort(new DragonReverserClass());
			//分页

			value.page_list = new ListCollection();
			int pageSize = 0;
			if (Config.RealHeight < 950)
			{
				pageSize = 6;
			}
			else
			{
				pageSize = 9;
			}
			for (int i = 0; i < family_list.Count;)
			{
				List<FamilyDragonInfValue> pageInfo = new List<FamilyDragonInfValue>();
				for (int j = i; j < (i + pageSize); j++)
				{
					if (j < family_list.Count)
					{
						pageInfo.Add(family_list[j] as FamilyDragonInfValue);
					}
				}
				i += pageSize;
				value.page_list.Add(pageInfo);
			}

            // With no grabs left, the "ArmyGroup" city flag and ext_icon[17] are cleared.
            if ((value.grab_num) <= 0) {
                CityModel cityModel = ModelManager.GetModel<CityModel>();
                cityModel.UpdateFlag("ArmyGroup", false, 0);
                GlobalModel.GetUser ().ext_icon [17] = 0;
            }

			NotifyAnObserver("Get_grab_gradon_info", value);
		}
		else if (output.status == 0)
		{
			LabelAlert.Show(output.msg);
		}
		//最后检测是否有军团红点
		NotifyAnObserver("Get_activity_type", output);
	}

	public void DoGetGrabGradonInfo(int id)
	{
		ASObject args = new ASObject();
		args["dragon_type"] = id;
		dragon_type = id;
		mSocketManager.PushMessage(9, 37, args);
	}

	private void StartGrabCallback(ASObject response, ASObject request)
	{
		// Already decoded as BattleTeamFightValue because command 38 is registered that way in the
		// constructor.
		BattleTeamFightValue temp = response["data"] as BattleTeamFightValue;
		if (ActionResult.Check(temp.actionResult, false, true))
		{
			NotifyAnObserver("Open_fight", temp);
			//抢夺完成，重新请求一次数据
			DoGetGrabGradonInfo(dragon_type);
		}
		else if (temp.actionResult.status == 0)
		{
			LabelAlert.Show(temp.actionResult.msg);
		}
	}

	public void DoStartGrab(ASObject args)
	{
		mSocketManager.PushMessage(9, 38, args);
	}

	//记录
	private void GetGrabLogCallback(ASObject response, ASObject request)
	{
		ActionResult output = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (ActionResult.Check(output, false, true))
		{
			ListCollection list = new ListCollection();
			object[] logList = (object[])response["log_list"];
			for (int i = 0; i < logList.Length; i++)
			{
				list.Add(ObjectHelper.Get<GrabLogValue>(logList[i]));
			}
			NotifyAnObserver("Open_log", list);
		}
		else if (output.status == 0)
		{
			LabelAlert.Show(output.msg);
		}
	}

	public void DoGetGrabLog()
	{
		ASObject args = new ASObject();
		mSocketManager.PushMessage(9, 48, args);
	}

	private class DragonReverserClass : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object x, object y)
		{
			// Returns 1 when y has more balls, which puts larger counts first. Ties return 0.
			if ((y as FamilyDragonInfValue).dragon_ball_num > (x as FamilyDragonInfValue).dragon_ball_num)
			{
				return 1;
			}
			else if ((y as FamilyDragonInfValue).dragon_ball_num < (x as FamilyDragonInfValue).dragon_ball_num)
			{
				return -1;
			}
			return 0;
		}
	}
}
