/*
 * Holds the signed-in player's client-side state: one user record plus lists of heroes, equipment,
 * treasures, stones and other holdings. The constructor registers a handler with the socket
 * manager for each reply and push message code. DoInitializeData sends seventeen load requests,
 * and every load handler ends in CheckStatus, which raises "Complete" once the seventeenth reply
 * has been counted. Push handlers decode one item and add it, copy it onto the existing record, or
 * remove it, then notify observers by event name. Update methods change objects already in the
 * lists, so code holding them sees the change, and clear HeroHelper attribute caches for affected
 * heroes. InitUser fills the user record and starts the one-second countdown in UpdateUserTimer.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Observers of the Model base class subscribe by event name. This class raises names such as
/// "Complete", "UpdateUserAfter", "UserLevelup", "UpdateEquip" and "UpdateTreasureStone", and some
/// of them carry the changed value or list.
/// </summary>
public class GlobalModel : Model
{
	/// <summary>
	/// The single user record. It is created empty here, filled by InitUser, and after that push
	/// handlers change its fields in place, so any reference from User or GetUser stays current.
	/// </summary>
	private UserValue mUser;

	/// <summary>
	/// Inventory lists. The load handlers fill each one from its reply through
	/// ObjectHelper.SetValue, and push handlers then add, update or remove entries, matched mostly
	/// by etid (heroes by htid).
	/// </summary>
	private List<HeroValue> mHeroes;
	private List<HeroDebrisValue> mHeroDebris;
	private List<EquipValue> mEquips;
	private List<EquipFragmentValue> mEquipFragments;
	private List<EquipDressValue> mEquipDresses;
	private List<DirectValue> mDirect;
	private List<TreasureValue> mTreasures;
	private List<GenuineValue> mGenuines;
	private List<DaoHengHeroValue> mDaohengHeroes;
	private List<TacticsValue> mTactics;
	private List<TacticsFragmentValue> mTacticsFragments;
	private List<StoneValue> mStones;
	/// <summary>
	/// Equipment and treasure collection entries share the CollectInfoVO type and are matched by
	/// their id. The equipment and treasure push handlers use the changed item's item_id as that
	/// id.
	/// </summary>
	private List<CollectInfoVO> mEquipCollect;
	private List<CollectInfoVO> mTreasuresCollect;
	private List<AwakeBagValue> mAwakeEquips;
	private List<MoreActivityActiveValue> mActivityCollect;
	private List<TreasureStoneValue> mTreasureStones;
	private List<HandbookAttributesDataValue> mHandbookAttributes;

	/// <summary>
	/// Load-completion counters. DoInitializeData sets mRequestCount, and CheckStatus increments
	/// mResponseCount once per load reply, whether the reply succeeded or not.
	/// </summary>
	private int mRequestCount;
	private int mResponseCount;

	private SocketManager mSocketManager;

	public GlobalModel()
	{
		// The socket manager is a shared instance. Handlers registered below stay bound to this
		// model object.
		mSocketManager = SocketManager.GetInstance();

		mUser = new UserValue();

		mHeroes = new List<HeroValue>();
		mHeroDebris = new List<HeroDebrisValue>();
		mEquips = new List<EquipValue>();
		mEquipFragments = new List<EquipFragmentValue>();
		mEquipDresses = new List<EquipDressValue>();
		mDirect = new List<DirectValue>();
		mTreasures = new List<TreasureValue>();
		mGenuines = new List<GenuineValue>();
		mDaohengHeroes = new List<DaoHengHeroValue>();
		mTactics = new List<TacticsValue>();
		mTacticsFragments = new List<TacticsFragmentValue>();
		mStones = new List<StoneValue>();
		mEquipCollect = new List<CollectInfoVO>();
		mTreasuresCollect = new List<CollectInfoVO>();
		mAwakeEquips = new List<AwakeBagValue>();
		mActivityCollect = new List<MoreActivityActiveValue>();
		mTreasureStones = new List<TreasureStoneValue>();
		mHandbookAttributes = new List<HandbookAttributesDataValue>();

		// Each (first, second) pair routes the reply of the same pair sent by PushMessage to one
		// handler. Every pair here except (2,12) is also sent by DoInitializeData. (2,12) is sent
		// only by DoUpdatePower, and its handler does not count toward "Complete".
		mSocketManager.RegisterCallback(2, 1, GetHeroCallback, false);
		mSocketManager.RegisterCallback(2, 2, GetHeroDebrisCallback, false);
		mSocketManager.RegisterCallback(2, 12, GetPowerCallback, false);
		mSocketManager.RegisterCallback(3, 1, GetEquipCallback, false);
		mSocketManager.RegisterCallback(3, 6, GetEquipFragmentCallback, false);
		mSocketManager.RegisterCallback(3, 9, GetDressCallback, false);
		mSocketManager.RegisterCallback(3, 12, GetDirectCallback, false);
		mSocketManager.RegisterCallback(3, 14, GetTreasureCallback, false);
		mSocketManager.RegisterCallback(6, 6, GetGenuineCallback, false);
		mSocketManager.RegisterCallback(27, 2, GetDaohengCallback, false);
		mSocketManager.RegisterCallback(31, 1, GetTacticsCallback, false);
		mSocketManager.RegisterCallback(31, 6, GetStoneCallback, false);
		mSocketManager.RegisterCallback(36, 1, GetCollectItemCallback, false);
		mSocketManager.RegisterCallback(36, 4, GetCollectTreasureCallback, false);
		mSocketManager.RegisterCallback(36, 11, GetCollectAddCallback, false);
		mSocketManager.RegisterCallback(3, 35, GetAwakenListCallback, false);
		mSocketManager.RegisterCallback(24, 12, AwesomeActivityActiveCallback, false);
		mSocketManager.RegisterCallback(3, 41, GetTreasureStoneCallback, false);


		//push.
		mSocketManager.RegisterCallback(100, 101, UpdateUserCallback, false);
		mSocketManager.RegisterCallback(100, 102, NoticeCallback, false);
		mSocketManager.RegisterCallback(100, 112, ChangeUserCallback, false);
		mSocketManager.RegisterCallback(100, 120, InviteCallback, false);
		mSocketManager.RegisterCallback(120, 1, UpdateEquipCallback, false);
		mSocketManager.RegisterCallback(120, 2, UpdateEquipFragmentCallback, false);
		mSocketManager.RegisterCallback(120, 3, UpdateTreasureCallback, false);
		mSocketManager.RegisterCallback(120, 4, UpdateTreasureFragmentCallback, false);
		mSocketManager.RegisterCallback(120, 5, UpdateDressCallback, false);
		mSocketManager.RegisterCallback(120, 6, UpdateDirectCallback, false);
		mSocketManager.RegisterCallback(120, 7, UpdateHeroCallback, false);
		mSocketManager.RegisterCallback(120, 8, UpdateHeroDebrisCallback, false);
		mSocketManager.RegisterCallback(120, 9, UpdateResourceCallback, false);
		mSocketManager.RegisterCallback(120, 12, UpdateGenuineCallback, false);
		mSocketManager.RegisterCallback(120, 13, UpdateTacticsFragmentCallback, false);
		mSocketManager.RegisterCallback(120, 14, UpdateStoneCallback, false);
		mSocketManager.RegisterCallback(120, 15, UpdateAwakeEquipCallback, false);
		mSocketManager.RegisterCallback(120, 16, UpdateTreasureStoneCallback, false);

		// Both of these handlers stop the socket and show an alert whose button sends the game
		// back to login.
		mSocketManager.RegisterCallback(99999, 99999, CrossAccountCallback, false);
		mSocketManager.RegisterCallback(99999, 99998, DisconnectCallback, false);
	}

	#region respond callback

	/// <summary>
	/// Fills the hero list and copies the reply's "max" into the user's max_hero. When the action
	/// result fails, the list keeps its old contents, but the reply is still counted by
	/// CheckStatus.
	/// </summary>
	private void GetHeroCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mHeroes, response["herolist"]);
			mUser.max_hero = (int)response["max"];
		}
		CheckStatus();
	}

	private void GetHeroDebrisCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mHeroDebris, response["listvo"]);
		}
		CheckStatus();
	}

	/// <summary>
	/// Runs only for replies to DoUpdatePower. It sets the user's battle_num from "power" and
	/// raises "UpdateUserAfter" with no payload, and it takes no part in the load count.
	/// </summary>
	private void GetPowerCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			mUser.battle_num = (int)response["power"];
			NotifyAnObserver("UpdateUserAfter");
		}
	}

	private void GetEquipCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mEquips, response["itemVO"]);
			mUser.max_equip = (int)response["max"];
		}
		CheckStatus();
	}

	private void GetEquipFragmentCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mEquipFragments, response["itemVO"]);
			mUser.max_equip_fragment = (int)response["max"];
		}
		CheckStatus();
	}

	/// <summary>
	/// Besides the dress list and its cap, this reply also carries the user's collection list of
	/// ints, which is stored on the user record.
	/// </summary>
	private void GetDressCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mEquipDresses, response["dressList"]);
			mUser.max_dress = (int)response["max"];
			mUser.collection = ObjectHelper.Get<List<int>>(response["collection"]);
		}
		CheckStatus();
	}

	private void GetDirectCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mDirect, response["itemVO"]);
			mUser.max_direct = (int)response["max"];
		}
		CheckStatus();
	}

	private void GetTreasureCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mTreasures, response["listvo"]);
			mUser.max_treasure = (int)response["max"];
		}
		CheckStatus();
	}

	private void GetGenuineCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mGenuines, response["listvo"]);
			mUser.max_genuine = (int)response["max"];
		}
		CheckStatus();
	}

	/// <summary>
	/// The list is sorted with DaoHengComparer right after it is filled, so any order-dependent
	/// reader sees the comparer's order rather than the server's.
	/// </summary>
	private void GetDaohengCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mDaohengHeroes, response["heroShenmoList"]);
			mDaohengHeroes.Sort(DaoHengComparer.Instance);
		}
		CheckStatus();
	}

	/// <summary>
	/// One reply fills two lists, the formations and their fragments, and is counted once. The
	/// reply key is read as "fargmentList".
	/// </summary>
	private void GetTacticsCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mTactics, response["formList"]);
			ObjectHelper.SetValue(mTacticsFragments, response["fargmentList"]);
		}
		CheckStatus();
	}

	private void GetStoneCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mStones, response["stoneList"]);
		}
		CheckStatus();
	}

	/// <summary>
	/// After loading, the equipment red-dot state is recomputed once for each collection entry's
	/// id.
	/// </summary>
	private void GetCollectItemCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mEquipCollect, response["data"]);
			for (int i = 0; i < mEquipCollect.Count; i++)
			{
				EquipBuffRedDot.SetEquipBuffRedDot(mEquipCollect[i].id);
			}
		}
		CheckStatus();
	}

	private void GetCollectTreasureCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mTreasuresCollect, response["data"]);
			for (int i = 0; i < mTreasuresCollect.Count; i++)
			{
				EquipBuffRedDot.SetTreasureBuffRedDot(mTreasuresCollect[i].id);
			}
		}
		CheckStatus();
	}

	/// <summary>
	/// NavigationHelper.CheckTreasureStone runs even when the reply failed, before the reply is
	/// counted.
	/// </summary>
	private void GetCollectAddCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mHandbookAttributes, response["info"]);
		}
		NavigationHelper.CheckTreasureStone();
		CheckStatus();
	}

	private void GetAwakenListCallback(ASObject response, ASObject request)
	{
		ActionResult ar = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		// Like the other initial-load handlers, this one calls CheckStatus whether or not the
		// reply succeeded.
		if (ActionResult.Check(ar, false))
		{
			// Unlike the other load handlers, this one assigns a new list object to mAwakeEquips.
			// A list obtained from AwakeEquips before this reply is not the one that later pushes
			// update.
			AwakeBagVO vo = ObjectHelper.Get<AwakeBagVO>(response);
			this.mAwakeEquips = vo.itemVO;
		}
		this.CheckStatus();
	}

	private void AwesomeActivityActiveCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mActivityCollect, response["active"]);
		}
		CheckStatus();
	}

	/// <summary>
	/// Fills the treasure-stone list and then appends each stone to the listStone of every treasure
	/// whose etid equals the stone's hpos. Example: a stone with hpos 57 goes into the listStone of
	/// the treasure with etid 57. Only treasures already in mTreasures when this reply arrives can
	/// receive stones, and a stone with no matching treasure is attached to none.
	/// </summary>
	private void GetTreasureStoneCallback(ASObject response, ASObject request)
	{
		if (ActionResult.Check(response["actionResult"], false))
		{
			ObjectHelper.SetValue(mTreasureStones, response["listvo"]);
			foreach (TreasureStoneValue value1 in mTreasureStones)
			{
				foreach (TreasureValue value2 in mTreasures)
				{
					if (value1.hpos == value2.etid)
					{
						value2.listStone.Add(value1);
					}
				}
			}
		}
		CheckStatus();
	}

	#endregion

	#region push callback

	/// <summary>
	/// Applies a list of (type, value) user changes. Each named type has its own branch that
	/// usually raises its own event only when the value really changed. Any other type is written
	/// to the user field of that name. After the loop, one "UpdateUserAfter" carries the whole
	/// list.
	/// </summary>
	private void UpdateUserCallback(ASObject response, ASObject request)
	{
		List<UserChangeValue> values = ObjectHelper.Get<List<UserChangeValue>>(response["list"]);
		for (int i = 0; i < values.Count; i++)
		{
			if (values[i].type == "level")
			{
				// On a level change, the main hero (is_on 1) gets the same level, its attribute
				// cache is cleared and the relive navigation check is run, before the user level
				// is stored and "UserLevelup" is raised. If there is no main hero, only the user
				// level changes.
				if (mUser.level != values[i].value)
				{
					// level up
					HeroValue mainHero = GetMainHero();
					if (mainHero != null)
					{
						mainHero.hero_level = values[i].value;
						HeroHelper.InvalidateAttributeCache(mainHero.htid);
						NavigationHelper.CheckHeroRelive(mainHero);
					}
					mUser.level = values[i].value;

					NotifyAnObserver("UserLevelup");
				}
			}
			else if (values[i].type == "hero_id")
			{
				// The new hero_id is written to both the user and the main hero, and that hero's
				// attribute cache is cleared so its look and stats are rebuilt before
				// "UpdateUserImage" is raised.
				HeroValue mainHero = GetMainHero();
				mUser.hero_id = values[i].value;
				mainHero.hero_id = values[i].value;
				HeroHelper.InvalidateAttributeCache(mainHero.htid);

				NotifyAnObserver("UpdateUserImage");
			}
			else if (values[i].type == "vip_lv")
			{
				if (mUser.vip_lv != values[i].value)
				{
					mUser.vip_lv = values[i].value;
					NotifyAnObserver("VipLevelup");
				}
			}
			else if (values[i].type == "haspay")
			{
				if (mUser.haspay != values[i].value)
				{
					mUser.haspay = values[i].value;
					NotifyAnObserver("UpdateHaspay");
				}
			}
			else if (values[i].type == "huid")
			{
				// The user's huid is kept as a string, so the int value is compared and stored
				// through ToString(). Example: value 123 is compared with and stored as "123".
				if (mUser.huid != values[i].value.ToString())
				{
					mUser.huid = values[i].value.ToString();
					NotifyAnObserver("UpdateHuid");
				}
			}
			else if (values[i].type == "fastend")
			{
				// This type changes no field. It only shows a fixed message, and it still appears
				// in the list sent with "UpdateUserAfter".
				LabelAlert.Show("賽事已到結束時間，由於參賽選手太多，後續比賽賽果直接得出！", null);
			}
			else
			{
				// Fallback: ObjectHelper.SetValue writes the value into the user field whose name
				// equals type.
				ObjectHelper.SetValue(mUser, values[i].type, values[i].value);
			}
		}
		NotifyAnObserver("UpdateUserAfter", values);
	}

	/// <summary>
	/// Routes a notice by its type to other models: it marks reward or mail data as needing reload,
	/// or raises a city, army group or task flag. Example: "mail" sets MailModel.invalidate and
	/// raises the city's "Mail" flag. A type not listed here is ignored.
	/// </summary>
	private void NoticeCallback(ASObject response, ASObject request)
	{
		NoticeValue value = ObjectHelper.Get<NoticeValue>(response);
		if (value.type == "award_center")
		{
			RewardCenterModel model = ModelManager.GetModel<RewardCenterModel>();
			model.invalidate = true;
			CityModel cmodel = ModelManager.GetModel<CityModel>();
			cmodel.UpdateVisible("RewardCenter", true);
		}
		else if (value.type == "mail")
		{
			MailModel model = ModelManager.GetModel<MailModel>();
			model.invalidate = true;
			CityModel cmodel = ModelManager.GetModel<CityModel>();
			cmodel.UpdateFlag("Mail", true, 0);
		}
		else if (value.type == "awesome_activity")
		{
			CityModel cmodel = ModelManager.GetModel<CityModel>();
			cmodel.UpdateVisible("MoreActivity", true);
		}
		else if (value.type == "apply_family")
		{
			ArmyGroupModel model = ModelManager.GetModel<ArmyGroupModel>();
			ArmyNavigationUpdateFlagValue navValue = new ArmyNavigationUpdateFlagValue();
			navValue.type = "Member";
			navValue.state = 1;
			model.UpdateFlag(navValue);
		}
		else if (value.type == "task_achievement")
		{
			CityModel model = ModelManager.GetModel<CityModel>();
			model.UpdateFlag("BecomeStrong", true, 0);
			BecomeStrongModel bsModel = ModelManager.GetModel<BecomeStrongModel>();
			bsModel.UpdateFlag("achievement");
		}
		else if (value.type == "task_everyday")
		{
			CityModel model = ModelManager.GetModel<CityModel>();
			model.UpdateFlag("BecomeStrong", true, 0);
			BecomeStrongModel bsModel = ModelManager.GetModel<BecomeStrongModel>();
			bsModel.UpdateFlag("everyday");
		}
		else if (value.type == "task_seven_day")
		{
			CityModel model = ModelManager.GetModel<CityModel>();
			model.UpdateFlag("SevenDay", true, 0);
		}
		else if (value.type == "luxury_sign")
		{
			CityModel model = ModelManager.GetModel<CityModel>();
			model.UpdateFlag("ServiceGift", true, 0);
		}
	}

	/// <summary>
	/// Like UpdateUserCallback, but each entry goes through ObjectHelper.ChangeValue instead of
	/// SetValue. "orders" and "endurace" are applied only while the current amount is below its
	/// maximum, and then their countdowns are reset. After the loop, "UpdateUserAfter" carries the
	/// list.
	/// </summary>
	private void ChangeUserCallback(ASObject response, ASObject request)
	{
		List<UserChangeValue> values = ObjectHelper.Get<List<UserChangeValue>>(response["list"]);
		for (int i = 0; i < values.Count; i++)
		{
			if (values[i].type == "orders")
			{
				if (mUser.orders < mUser.orders_max)
				{
					ObjectHelper.ChangeValue(mUser, values[i].type, values[i].value);
				}
				// This is checked after the change. While orders are still below orders_max, the
				// countdown restarts at 300 ticks of UpdateUserTimer; at the cap it is 0. Example:
				// orders 10 with orders_max 10 skips the entry and sets order_left_time to 0.
				mUser.order_left_time = mUser.orders < mUser.orders_max ? 300 : 0;
			}
			else if (values[i].type == "endurace")
			{
				if (mUser.endurace < mUser.endu_max)
				{
					ObjectHelper.ChangeValue(mUser, values[i].type, values[i].value);
				}
				// The same rule as orders, with a countdown of 900 ticks. The type name "endurace"
				// must match the user field name used here and in UserValue.
				mUser.endu_left_time = mUser.endurace < mUser.endu_max ? 900 : 0;
			}
			else
			{
				ObjectHelper.ChangeValue(mUser, values[i].type, values[i].value);
			}
		}
		NotifyAnObserver("UpdateUserAfter", values);
	}

	/// <summary>
	/// Decodes the whole message as a team invite and passes it to "InviteTeam" observers without
	/// storing it.
	/// </summary>
	void InviteCallback(ASObject response, ASObject request)
	{
		CityInviteValue value = ObjectHelper.Get<CityInviteValue>(response);
		NotifyAnObserver("InviteTeam", value);
	}

	/// <summary>
	/// Picks one of three paths from the pushed equipment. With no record of that etid and num &gt;
	/// 0, it adds; with a record and num &gt; 0, it copies the values on; when num is 0 or less, it
	/// removes by etid, and a missing record there is ignored. Example: etid 12 unknown, num 1
	/// adds; etid 12 known, num 0 removes.
	/// </summary>
	private void UpdateEquipCallback(ASObject response, ASObject request)
	{
		EquipValue value = ObjectHelper.Get<EquipValue>(response);
		EquipValue target = GetEquipByTID(value.etid);
		if (target == null && value.num > 0)
		{
			AddEquip(value);
		}
		else if (value.num > 0)
		{
			UpdateEquip(value);
		}
		else
		{
			RemoveEquip(value.etid);
		}

		NotifyAnObserver("UpdateEquip", value);

		// After the inventory change, the collection entry whose id equals the item's item_id, if
		// any, is marked activated and passed to UpdateEquipCollect.
		CollectInfoVO info = GetEquipCollectByID(value.item_id);
		if (info != null)
		{
			if (info.activate == 0)
			{
				info.activate = 1;
			}
			UpdateEquipCollect(info);
		}
	}

	/// <summary>
	/// Same add, update or remove choice as equipment, but no observer event is raised for
	/// fragments.
	/// </summary>
	private void UpdateEquipFragmentCallback(ASObject response, ASObject request)
	{
		EquipFragmentValue value = ObjectHelper.Get<EquipFragmentValue>(response);
		EquipFragmentValue target = GetEquipFragmentByTID(value.etid);
		if (target == null && value.num > 0)
		{
			AddEquipFragment(value);
		}
		else if (value.num > 0)
		{
			UpdateEquipFragment(value);
		}
		else
		{
			RemoveEquipFragment(value.etid);
		}
	}

	/// <summary>
	/// Same add, update or remove choice as equipment. The remove path passes the whole value,
	/// which removes by its etid. The treasure collection entry for item_id is then marked
	/// activated.
	/// </summary>
	private void UpdateTreasureCallback(ASObject response, ASObject request)
	{
		TreasureValue value = ObjectHelper.Get<TreasureValue>(response);
		TreasureValue target = GetTreasureByTID(value.etid);
		if (target == null && value.num > 0)
		{
			AddTreasure(value);
		}
		else if (value.num > 0)
		{
			UpdateTreasure(value);
		}
		else
		{
			//缘由旧道具变成新道具
			RemoveTreasure(value);
		}

		NotifyAnObserver("UpdateTreasure", value);

		CollectInfoVO info = GetTreasuresCollectByID(value.item_id);
		if (info != null)
		{
			if (info.activate == 0)
			{
				info.activate = 1;
			}
			UpdateTreasuresCollect(info);
		}
	}

	/// <summary>
	/// Registered so this push has a handler, but the body is empty and the message changes
	/// nothing.
	/// </summary>
	private void UpdateTreasureFragmentCallback(ASObject response, ASObject request)
	{
	}

	private void UpdateDressCallback(ASObject response, ASObject request)
	{
		EquipDressValue value = ObjectHelper.Get<EquipDressValue>(response);
		EquipDressValue target = GetEquipDressByTID(value.etid);
		if (target == null && value.num > 0)
		{
			AddEquipDress(value);
		}
		else if (value.num > 0)
		{
			UpdateEquipDress(value);
		}
		else
		{
			RemoveEquipDress(value.etid);
		}

		NotifyAnObserver("UpdateDress", value);
	}

	private void UpdateDirectCallback(ASObject response, ASObject request)
	{
		DirectValue value = ObjectHelper.Get<DirectValue>(response);
		DirectValue target = GetDirectByTID(value.etid);
		if (target == null && value.num > 0)
		{
			AddDirect(value);
		}
		else if (value.num > 0)
		{
			UpdateDirect(value);
		}
		else
		{
			RemoveDirect(value.etid);
		}

		NotifyAnObserver("UpdateDirect", value);
	}

	/// <summary>
	/// Heroes are matched by htid, not etid. Otherwise this follows the same add, update or remove
	/// choice and raises "UpdateHero".
	/// </summary>
	private void UpdateHeroCallback(ASObject response, ASObject request)
	{
		HeroValue value = ObjectHelper.Get<HeroValue>(response);
		HeroValue target = GetHeroByTID(value.htid);
		if (target == null && value.num > 0)
		{
			AddHero(value);
		}
		else if (value.num > 0)
		{
			UpdateHero(value);
		}
		else
		{
			RemoveHero(value.htid);
		}

		NotifyAnObserver("UpdateHero", value);
	}

	private void UpdateHeroDebrisCallback(ASObject response, ASObject request)
	{
		HeroDebrisValue value = ObjectHelper.Get<HeroDebrisValue>(response);
		HeroDebrisValue target = GetHeroDebrisByTID(value.etid);
		if (target == null && value.num > 0)
		{
			AddHeroDebris(value);
		}
		else if (value.num > 0)
		{
			UpdateHeroDebris(value);
		}
		else
		{
			RemoveHeroDebris(value.etid);
		}
	}

	/// <summary>
	/// Registered but empty, so resource pushes change nothing here.
	/// </summary>
	private void UpdateResourceCallback(ASObject response, ASObject request)
	{

	}

	/// <summary>
	/// Same add, update or remove choice, keyed by etid. The local is named vlaue.
	/// </summary>
	private void UpdateTacticsFragmentCallback(ASObject response, ASObject request)
	{
		TacticsFragmentValue vlaue = ObjectHelper.Get<TacticsFragmentValue>(response);
		TacticsFragmentValue target = GetTacticsFragmentByTID(vlaue.etid);
		if (target == null && vlaue.num > 0)
		{
			AddTacticsFragment(vlaue);
		}
		else if (vlaue.num > 0)
		{
			UpdateTacticsFragment(vlaue);
		}
		else
		{
			RemoveTacticsFragment(vlaue);
		}

		NotifyAnObserver("UpdateTacticsFragment", vlaue);
	}

	/// <summary>
	/// Same choice for stones. UpdateStone clears every lineup hero's attribute cache when
	/// StoneValue.Equals reports a difference.
	/// </summary>
	private void UpdateStoneCallback(ASObject response, ASObject request)
	{
		StoneValue value = ObjectHelper.Get<StoneValue>(response);
		StoneValue target = GetStoneByTID(value.etid);
		if (target == null && value.num > 0)
		{
			AddStone(value);
		}
		else if (value.num > 0)
		{
			UpdateStone(value);
		}
		else
		{
			RemoveStone(value);
		}

		NotifyAnObserver("UpdateStone", value);
	}

	private void UpdateGenuineCallback(ASObject response, ASObject request)
	{
		GenuineValue value = ObjectHelper.Get<GenuineValue>(response);
		GenuineValue target = GetGenuineByTID(value.etid);
		if (target == null && value.num > 0)
		{
			AddGenuine(value);
		}
		else if (value.num > 0)
		{
			UpdateGenuine(value);
		}
		else
		{
			RemoveGenuine(value.etid);
		}

		NotifyAnObserver("UpdateGenuine", value);
	}

	/// <summary>
	/// Same choice for awakening items. Updates copy only item_id and num, so no hero attribute
	/// cache is touched.
	/// </summary>
	private void UpdateAwakeEquipCallback(ASObject response, ASObject request)
	{
		AwakeBagValue value = ObjectHelper.Get<AwakeBagValue>(response);
		AwakeBagValue target = this.GetAwakeEquipByTID(value.etid);
		if (target == null && value.num > 0)
		{
			AddAwakeEquip(value);
		}
		else if (value.num > 0)
		{
			UpdateAwakeEquip(value);
		}
		else
		{
			RemoveAwakeEquip(value.etid);
		}

		NotifyAnObserver("UpdateAwakeEquip", value);
	}

	/// <summary>
	/// Same choice for treasure stones. The update path also moves the stone between treasures'
	/// listStone collections (see UpdateTreasureStone).
	/// </summary>
	private void UpdateTreasureStoneCallback(ASObject response, ASObject request)
	{
		TreasureStoneValue value = ObjectHelper.Get<TreasureStoneValue>(response);
		TreasureStoneValue target = GetTreasureStoneByTID(value.etid);
		if (target == null && value.num > 0)
		{
			AddTreasureStone(value);
		}
		else if (value.num > 0)
		{
			UpdateTreasureStone(value);
		}
		else
		{
			RemoveTreasureStone(value.etid);
		}

		NotifyAnObserver("UpdateTreasureStone", value);
	}

	/// <summary>
	/// The socket is stopped before the alert, so no further messages reach the handlers while it
	/// is shown. The alert's button calls GameManager.RetrunLogin.
	/// </summary>
	private void CrossAccountCallback(ASObject response, ASObject request)
	{
		SocketManager.GetInstance().Stop(false);
		Alert.Show("您的賬號在另一裝置登入，密碼或已洩漏。建議前往使用者中心更改密碼，如有疑問請聯絡客服", string.Empty, 1u, null, delegate(uint detail) { GameManager.GetInstance().RetrunLogin(); });
	}

    /// <summary>
    /// Same sequence as CrossAccountCallback, with a different alert text.
    /// </summary>
    private void DisconnectCallback(ASObject response, ASObject request)
	{
		SocketManager.GetInstance().Stop(false);
		Alert.Show("主人有新的靜態資料需要更新\n請您重新登陸。", string.Empty, 1u, null, delegate(uint detail) { GameManager.GetInstance().RetrunLogin(); });
	}

	/// <summary>
	/// Registered by InitUser with UpdateManager at an interval of 1f. Each tick lowers the four
	/// user countdowns by one, but not below zero. Observers are notified only when at least one is
	/// subscribed to "UpdateUserTimer".
	/// </summary>
	private void UpdateUserTimer()
	{
		if (mUser.endu_left_time > 0)
		{
			mUser.endu_left_time--;
		}
		if (mUser.endu_full_time > 0)
		{
			mUser.endu_full_time--;
		}
		if (mUser.order_left_time > 0)
		{
			mUser.order_left_time--;
		}
		if (mUser.order_full_time > 0)
		{
			mUser.order_full_time--;
		}

		if (HasObserver("UpdateUserTimer"))
		{
			NotifyAnObserver("UpdateUserTimer");
		}
	}

	#endregion

	/// <summary>
	/// Counts one load reply and raises "Complete" when the count equals mRequestCount. The test is
	/// equality, so it fires when the seventeenth reply arrives, not when the sixteenth does.
	/// Example: after DoInitializeData sets 17, replies 1 through 16 do nothing here.
	/// </summary>
	private void CheckStatus()
	{
		mResponseCount++;

		if (mResponseCount == mRequestCount)
		{
			NotifyAnObserver("Complete");
		}
	}

	public void DoInitializeData()
	{
		// Seventeen requests are sent below, and all seventeen must answer before "Complete"
		// fires. (2,12) is not sent here.
		mRequestCount = 17;
		// Each pair sent here has a handler registered in the constructor that ends in
		// CheckStatus. Adding a request therefore needs a registered handler that calls
		// CheckStatus and a matching rise in mRequestCount, or "Complete" will not fire.
		mSocketManager.PushMessage(2, 1);
		mSocketManager.PushMessage(2, 2);
		mSocketManager.PushMessage(3, 1);
		mSocketManager.PushMessage(3, 6);
		mSocketManager.PushMessage(3, 9);
		mSocketManager.PushMessage(3, 12);
		mSocketManager.PushMessage(3, 14);
		mSocketManager.PushMessage(6, 6);
		mSocketManager.PushMessage(27, 2);
		mSocketManager.PushMessage(31, 1);
		mSocketManager.PushMessage(31, 6);
		mSocketManager.PushMessage(36, 1);
		mSocketManager.PushMessage(36, 4);
		mSocketManager.PushMessage(3, 35);
		mSocketManager.PushMessage(24, 12);
		mSocketManager.PushMessage(3, 41);
		mSocketManager.PushMessage(36, 11);
	}

	/// <summary>
	/// Sends the (2,12) request, whose reply updates the user's battle_num through GetPowerCallback
	/// and raises "UpdateUserAfter".
	/// </summary>
	public void DoUpdatePower()
	{
		mSocketManager.PushMessage(2, 12);
	}

	/// <summary>
	/// Copies the given object's fields onto the existing user record. The timer handler is removed
	/// before it is added, so calling InitUser again still leaves one registration ticking once per
	/// interval. Observers then get "UpdateUserAfter".
	/// </summary>
	public void InitUser(object user)
	{
		ObjectHelper.SetValue(mUser, user);

		UpdateManager.GetInstance().RemoveTimerHandler(UpdateUserTimer);
		UpdateManager.GetInstance().AddTimerHandler(UpdateUserTimer, 1f, -1);

		NotifyAnObserver("UpdateUserAfter");
	}

	public UserValue User
	{
		get { return mUser; }
	}

	/// <summary>
	/// Static shortcut that looks up the GlobalModel through ModelManager and returns its user
	/// record.
	/// </summary>
	public static UserValue GetUser()
	{
		return ModelManager.GetModel<GlobalModel>().User;
	}

	/// <summary>
	/// 获取英雄信息
	/// </summary>
	public List<HeroValue> Heroes
	{
		// Returns the model's own list, not a copy, so changes a caller makes to it are seen by
		// every lookup in this class.
		get
		{
			return mHeroes;
		}
	}

	/// <summary>
	/// 获取武将列表
	/// </summary>
	public List<HeroValue> GetBackupHeroes()
	{
		List<HeroValue> values = new List<HeroValue>();
		for (int i = 0; i < mHeroes.Count; i++)
		{
			if (mHeroes[i].is_on == 8)
			{
				XmlHero xmlHero = XmlModel.Get<XmlHero>(mHeroes[i].hero_id);
				if (xmlHero.go_out == 0)
				{
					values.Add(mHeroes[i]);
				}
			}
		}
		return values;
	}

	//依陣法中的所有武將
	public List<HeroValue> GetLineupHeroes()
	{
		List<HeroValue> values = new List<HeroValue>();
		for (int i = 0; i < mHeroes.Count; i++)
		{
			if (mHeroes[i].is_on == 1 || mHeroes[i].is_on == 2)
			{
				values.Add(mHeroes[i]);
			}
		}
		return values;
	}

	/// <summary>
	/// 获取 is_on 为 4 的武将
	/// </summary>
	/// <returns></returns>
	public List<HeroValue> GetPartnerHeroes()
	{
		List<HeroValue> values = new List<HeroValue>();
		for (int i = 0; i < mHeroes.Count; i++)
		{
			if (mHeroes[i].is_on == 4)
			{
				values.Add(mHeroes[i]);
			}
		}
		return values;
	}

	/// <summary>
	/// 获取所有武將列表中可吃材料的武将列表，排除战魂
	/// </summary>
	/// <param name="self">目标武将唯一</param>
	/// <returns></returns>
	public List<HeroValue> GetAllMaterialHeros(int self)
	{
		List<HeroValue> values = new List<HeroValue>();
		for (int i = 0; i < mHeroes.Count; i++)
		{
			if (mHeroes[i].is_on == 8 && mHeroes[i].htid != self && mHeroes[i].relive_level == 0)
			{
				XmlHero xmlHero = XmlModel.Get<XmlHero>(Heroes[i].hero_id);
				if (xmlHero.value_exp > 3000 || (xmlHero.quality < 5 && xmlHero.value_exp > 0))
				{
					values.Add(Heroes[i]);
				}
			}
		}
		return values;
	}

	/// <summary>
	/// 获取作为进阶的材料英雄
	/// </summary>
	/// <param name="self">选中的武将唯一id</param>
	/// <returns>品阶小于3并且经验值不大于3000</returns>
	public List<HeroValue> GetMaterialHeroes(int self)
	{
		List<HeroValue> values = new List<HeroValue>();
		for (int i = 0; i < mHeroes.Count; i++)
		{
			if (mHeroes[i].is_on == 8 && mHeroes[i].htid != self && mHeroes[i].relive_level == 0)
			{
				XmlHero xmlHero = XmlModel.Get<XmlHero>(Heroes[i].hero_id);
				if (xmlHero.value_exp <= 3000 && xmlHero.quality < 3)
				{
					values.Add(Heroes[i]);
				}
			}
		}
		return values;
	}

	/// <summary>
	/// 获取作为经验的材料英雄
	/// </summary>
	/// <param name="self">选中的武将唯一id</param>
	/// <returns>经验值大于3000</returns>
	public List<HeroValue> GetExpMaterialHeroes(int self)
	{
		List<HeroValue> values = new List<HeroValue>();
		for (int i = 0; i < mHeroes.Count; i++)
		{
			if (mHeroes[i].is_on == 8 && mHeroes[i].htid != self)
			{
				XmlHero xmlHero = XmlModel.Get<XmlHero>(mHeroes[i].hero_id);
				if (xmlHero.value_exp > 3000)
				{
					values.Add(mHeroes[i]);
				}
			}
		}
		return values;
	}

	/// <summary>
	/// 通过id获取备选武将数量
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public int GetHeroesCountByID(int id, int self)
	{
		int count = 0;
		for (int i = 0; i < mHeroes.Count; i++)
		{
			if (mHeroes[i].is_on == 8 && mHeroes[i].hero_id == id && mHeroes[i].relive_level == 0 && mHeroes[i].htid != self)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// 获取主角
	/// </summary>
	/// <returns></returns>
	public HeroValue GetMainHero()
	{
		for (int i = 0; i < mHeroes.Count; i++)
		{
			if (mHeroes[i].is_on == 1)
			{
				return mHeroes[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取布阵武将信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public HeroValue GetLineupHeroByID(int id)
	{
		for (int i = 0; i < mHeroes.Count; i++)
		{
			if (mHeroes[i].hero_id == id && mHeroes[i].is_on > 0)
			{
				return mHeroes[i];
			}
		}
		return null;

	}

	/// <summary>
	/// 获取布阵武将信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public HeroValue GetFormationHeroByID(int id)
	{
		for (int i = 0; i < mHeroes.Count; i++)
		{
			if (mHeroes[i].hero_id == id)
			{
				if (mHeroes[i].is_on == 1 || mHeroes[i].is_on == 2)
				{
					return mHeroes[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 武将信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public HeroValue GetHeroByTID(int tid)
	{
		for (int i = 0; i < mHeroes.Count; i++)
		{
			if (mHeroes[i].htid == tid)
			{
				return mHeroes[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 武将信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public HeroValue GetHeroByID(int id)
	{
		for (int i = 0; i < mHeroes.Count; i++)
		{
			if (mHeroes[i].hero_id == id)
			{
				return mHeroes[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取hpos的英雄
	/// </summary>
	/// <param name="hpos"></param>
	/// <returns></returns>
	public HeroValue GetHeroByHPos(int hpos)
	{
		if (hpos > 0)
		{
			for (int i = 0; i < mHeroes.Count; i++)
			{
				if (mHeroes[i].hpos == hpos)
				{
					return mHeroes[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 更新武将信息
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public HeroValue UpdateHero(HeroValue value)
	{
		HeroValue target = GetHeroByTID(value.htid);
		if (target != null)
		{
			bool changed = false;
			// Any change to level, physical_add, relive_level, hpos, is_on, awaken_lv or one of
			// the four awaken_equip slots counts. Changes only to other fields, such as exp or
			// strength_add, clear no cache here.
			if (target.hero_level != value.hero_level ||
				target.physical_add != value.physical_add ||
				target.relive_level != value.relive_level ||
				target.hpos != value.hpos ||
				target.is_on != value.is_on ||
				target.awaken_lv != value.awaken_lv ||
				target.awaken_equip.awaken_equip1 != value.awaken_equip.awaken_equip1 ||
				target.awaken_equip.awaken_equip2 != value.awaken_equip.awaken_equip2 ||
				target.awaken_equip.awaken_equip3 != value.awaken_equip.awaken_equip3 ||
				target.awaken_equip.awaken_equip4 != value.awaken_equip.awaken_equip4
				)
			{
				// If is_on is 4 before or after the change, every lineup hero's attribute cache is
				// cleared. Otherwise only this hero's cache is cleared.
				if (target.is_on == 4 || value.is_on == 4)
				{
					HeroHelper.InvalidateLineupHeroAttrbuteCache();
				}
				else
				{
					HeroHelper.InvalidateAttributeCache(value.htid);
				}

				if (target.is_on != value.is_on)
				{
					HeroHelper.CheckUnionHero(value);
				}

				if (target.hero_level != value.hero_level)
				{
					// Only a level change sets this flag. The relive check runs at the end, after
					// the new level has been copied onto target.
					changed = true;
				}
			}

			// For each skill id in the new list that is not in the old list, this hero's cache is
			// cleared. This must run before awaken_skill is replaced below, or it would compare
			// the new list with itself.
			for (int i = 0; i < value.awaken_skill.Count; i++)
			{
				bool changedSkill = this.GetAwakenSkill(target.awaken_skill, value.awaken_skill[i].id);
				if (changedSkill)
				{
					HeroHelper.InvalidateAttributeCache(value.htid);
				}
			}

			target.hero_id = value.hero_id;
			target.hero_name = value.hero_name;
			target.hero_level = value.hero_level;
			target.qua = value.qua;
			target.physical_add = value.physical_add;
			target.strength_add = value.strength_add;
			target.magic_add = value.magic_add;
			target.relive_level = value.relive_level;
			target.is_on = value.is_on;
			target.nature_add = value.nature_add;
			target.form_id = value.form_id;
			target.hpos = value.hpos;
			target.exp = value.exp;
			target.awaken_lv = value.awaken_lv;
			target.awaken_equip.awaken_equip1 = value.awaken_equip.awaken_equip1;
			target.awaken_equip.awaken_equip2 = value.awaken_equip.awaken_equip2;
			target.awaken_equip.awaken_equip3 = value.awaken_equip.awaken_equip3;
			target.awaken_equip.awaken_equip4 = value.awaken_equip.awaken_equip4;
			target.awaken_skill = value.awaken_skill;

			if (changed)
			{
				NavigationHelper.CheckHeroRelive(target);
			}
		}
		return target;
	}

	/// <summary>
	/// Returns true when no entry in list has this id, meaning the id is new; it returns false when
	/// the id is found. Example: list ids [3, 5] and id 7 returns true; id 5 returns false.
	/// </summary>
	private bool GetAwakenSkill(List<AwakenSkillVO> list, int id)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].id == id)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 添加武将信息
	/// </summary>
	/// <param name="value"></param>
	public void AddHero(HeroValue value)
	{
		if (value != null && mHeroes.IndexOf(value) == -1)
		{
			mHeroes.Add(value);
			DaoHengHeroValue daoheng = GetDaohengHeroByID(value.hero_id);
			if (daoheng != null && daoheng.is_have == 0)
			{
				daoheng.is_have = 1;
			}
			NavigationHelper.CheckHero(value);
		}
	}

	/// <summary>
	/// 添加武将信息集合
	/// </summary>
	/// <param name="value"></param>
	public void AddHero(List<HeroValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			AddHero(value[i]);
		}
	}

	/// <summary>
	/// 移除武将信息
	/// </summary>
	/// <param name="id"></param>
	public void RemoveHero(int tid)
	{
		for (int i = 0; i < mHeroes.Count; i++)
		{
			if (mHeroes[i].htid == tid)
			{
				mHeroes[i].num = 0;
				mHeroes.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// 移除武将信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveHero(HeroValue value)
	{
		if (value != null)
		{
			RemoveHero(value.htid);
		}
	}

	/// <summary>
	/// 移除武将信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveHero(List<HeroValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			RemoveHero(value[i]);
		}
	}

	public List<HeroDebrisValue> HeroDebris
	{
		get { return mHeroDebris; }
	}

	/// <summary>
	/// 获取英雄碎片信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public HeroDebrisValue GetHeroDebrisByTID(int tid)
	{
		for (int i = 0; i < mHeroDebris.Count; i++)
		{
			if (mHeroDebris[i].etid == tid)
			{
				return mHeroDebris[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 更新英雄碎片信息
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public HeroDebrisValue UpdateHeroDebris(HeroDebrisValue value)
	{
		HeroDebrisValue target = GetHeroDebrisByTID(value.etid);
		if (target != null)
		{
			target.id = value.id;
			target.num = value.num;

			NavigationHelper.CheckHeroDebris(value);
		}
		return target;
	}

	/// <summary>
	/// 添加英雄碎片信息
	/// </summary>
	/// <param name="value"></param>
	public void AddHeroDebris(HeroDebrisValue value)
	{
		if (value != null && mHeroDebris.IndexOf(value) == -1)
		{
			mHeroDebris.Add(value);
			NavigationHelper.CheckHeroDebris(value);
		}
	}

	/// <summary>
	/// 添加英雄碎片信息集合
	/// </summary>
	/// <param name="value"></param>
	public void AddHeroDebris(List<HeroDebrisValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			AddHeroDebris(value[i]);
		}
	}

	/// <summary>
	/// 移除英雄碎片信息
	/// </summary>
	/// <param name="id"></param>
	public void RemoveHeroDebris(int tid)
	{
		for (int i = 0; i < mHeroDebris.Count; i++)
		{
			if (mHeroDebris[i].etid == tid)
			{
				mHeroDebris[i].num = 0;
				mHeroDebris.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// 移除英雄碎片信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveHeroDebris(HeroDebrisValue value)
	{
		if (value != null)
		{
			RemoveHeroDebris(value.etid);
		}
	}

	/// <summary>
	/// 移除英雄碎片信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveHeroDebris(List<HeroDebrisValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			RemoveHeroDebris(value[i]);
		}
	}

	public List<EquipValue> Equips
	{
		get { return mEquips; }
	}

	/// <summary>
	/// 获取备选装备列表
	/// </summary>
	public List<EquipValue> GetBackupEquips()
	{
		List<EquipValue> values = new List<EquipValue>();
		for (int i = 0; i < mEquips.Count; i++)
		{
			if (mEquips[i].hpos == 0)
			{
				values.Add(mEquips[i]);
			}
		}
		return values;
	}

	/// <summary>
	/// 获取hpos的装备列表
	/// </summary>
	/// <param name="hpos"></param>
	/// <returns></returns>
	public List<EquipValue> GetEquipsByHPos(int hpos)
	{
		// Returns an empty list when hpos is 0 or below, so unequipped items are never returned
		// here.
		List<EquipValue> values = new List<EquipValue>();
		if (hpos > 0)
		{
			for (int i = 0; i < mEquips.Count; i++)
			{
				if (mEquips[i].hpos == hpos)
				{
					values.Add(mEquips[i]);
				}
			}
		}
		return values;
	}

	/// <summary>
	/// 获取hpos的指定id的装备
	/// </summary>
	/// <param name="hpos"></param>
	/// <returns></returns>
	public EquipValue GetEquipsByHPos(int hpos, int id)
	{
		if (hpos > 0)
		{
			for (int i = 0; i < mEquips.Count; i++)
			{
				if (mEquips[i].hpos == hpos && mEquips[i].item_id == id)
				{
					return mEquips[i];
				}
			}
		}
		return null;
	}

	//获得可收购的同Iid装备个数
	public int GetEquipsCountCanCollectById(int id)
	{
		int count = 0;
		for (int i = 0; i < mEquips.Count; i++)
		{
			if (mEquips[i].item_id == id && mEquips[i].level == 1 && mEquips[i].hpos == 0)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// 获取某mintor_type类型的装备列表
	/// </summary>
	/// <param name="minorType"></param>
	/// <returns></returns>
	public List<EquipValue> GetEquipsByMinorType(int minorType)
	{
		List<EquipValue> values = new List<EquipValue>();
		for (int i = 0; i < mEquips.Count; i++)
		{
			// Reads the XmlItemArm row for every equipment item. The row is used without a null
			// test.
			XmlItemArm xmlItem = XmlModel.Get<XmlItemArm>(mEquips[i].item_id);
			if (xmlItem.minor_type == minorType)
			{
				values.Add(mEquips[i]);
			}
		}
		return values;
	}

	/// <summary>
	/// 获取装备信息
	/// </summary>
	/// <param name="etid"></param>
	/// <returns></returns>
	public EquipValue GetEquipByTID(int etid)
	{
		for (int i = 0; i < mEquips.Count; i++)
		{
			if (mEquips[i].etid == etid)
			{
				return mEquips[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 更新装备信息
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public EquipValue UpdateEquip(EquipValue value)
	{
		EquipValue target = GetEquipByTID(value.etid);
		if (target != null)
		{
			if (target.level != value.level ||
				target.hpos != value.hpos ||
				target.evolve_lv != value.evolve_lv ||
				//检查是否更新属性
				!target.property_add.Equals(value))
			{
				HeroValue hero = GetHeroByHPos(target.hpos);
				if (hero != null)
				{
					HeroHelper.InvalidateAttributeCache(hero.htid);
				}
				if (target.hpos != value.hpos)
				{
					hero = GetHeroByHPos(value.hpos);
					if (hero != null)
					{
						HeroHelper.InvalidateAttributeCache(hero.htid);
					}
				}
			}

			target.item_id = value.item_id;
			target.level = value.level;
			target.hero_id = value.hero_id;
			target.num = value.num;
			target.sellPrice = value.sellPrice;
			target.hpos = value.hpos;
			target.property_add = value.property_add;
			target.wash_data = value.wash_data;
			target.evolve_lv = value.evolve_lv;
			target.evolve_show = value.evolve_show;

			// The red-dot state for this item_id and the not-washed state are recomputed on every
			// update, even when nothing changed.
			EquipBuffRedDot.SetEquipBuffRedDot(value.item_id);
			EquipNotUse.SetEquipNotWash();
		}
		return target;
	}

	/// <summary>
	/// 添加装备信息
	/// </summary>
	/// <param name="value"></param>
	public void AddEquip(EquipValue value)
	{
		if (value != null && mEquips.IndexOf(value) == -1)
		{
			mEquips.Add(value);
			NavigationHelper.CheckEquip(value);
			EquipBuffRedDot.SetEquipBuffRedDot(value.item_id);
			EquipNotUse.SetEquipNotWash();
		}
	}

	/// <summary>
	/// 添加装备信息集合
	/// </summary>
	/// <param name="value"></param>
	public void AddEquip(List<EquipValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			AddEquip(value[i]);
		}
	}

	/// <summary>
	/// 移除装备信息
	/// </summary>
	/// <param name="tid"></param>
	public void RemoveEquip(int tid)
	{
		for (int i = 0; i < mEquips.Count; i++)
		{
			if (mEquips[i].etid == tid)
			{
				int equipId = mEquips[i].item_id;
				mEquips[i].num = 0;
				mEquips.RemoveAt(i);
				EquipBuffRedDot.SetEquipBuffRedDot(equipId);
				EquipNotUse.SetEquipNotWash();
				break;
			}
		}
	}

	/// <summary>
	/// 移除装备信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveEquip(EquipValue value)
	{
		if (value != null)
		{
			RemoveEquip(value.etid);
		}
	}

	/// <summary>
	/// 移除装备信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveEquip(List<EquipValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			RemoveEquip(value[i]);
		}
	}

	public List<EquipFragmentValue> EquipFragments
	{
		get { return mEquipFragments; }
	}

	/// <summary>
	/// 获取装备碎片
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public EquipFragmentValue GetEquipFragmentByTID(int tid)
	{
		for (int i = 0; i < mEquipFragments.Count; i++)
		{
			if (mEquipFragments[i].etid == tid)
			{
				return mEquipFragments[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 更新装备碎片
	/// </summary>
	/// <param name="value"></param>
	public void UpdateEquipFragment(EquipFragmentValue value)
	{
		EquipFragmentValue target = GetEquipFragmentByTID(value.etid);
		if (target != null)
		{
			target.item_id = value.item_id;
			target.num = value.num;

			NavigationHelper.CheckEquipFragment(value);
		}
	}

	/// <summary>
	/// 添加装备碎片
	/// </summary>
	/// <param name="value"></param>
	public void AddEquipFragment(EquipFragmentValue value)
	{
		if (value != null && mEquipFragments.IndexOf(value) == -1)
		{
			mEquipFragments.Add(value);
			NavigationHelper.CheckEquipFragment(value);
		}
	}

	/// <summary>
	/// 添加装备碎片集合
	/// </summary>
	/// <param name="value"></param>
	public void AddEquipFragment(List<EquipFragmentValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			AddEquipFragment(value[i]);
		}
	}

	/// <summary>
	/// 移除装备碎片
	/// </summary>
	/// <param name="tid"></param>
	public void RemoveEquipFragment(int tid)
	{
		for (int i = 0; i < mEquipFragments.Count; i++)
		{
			if (mEquipFragments[i].etid == tid)
			{
				mEquipFragments[i].num = 0;
				mEquipFragments.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// 移除装备碎片
	/// </summary>
	/// <param name="value"></param>
	public void RemoveEquipFragment(EquipFragmentValue value)
	{
		if (value != null)
		{
			RemoveEquipFragment(value.etid);
		}
	}

	/// <summary>
	/// 移除装备碎片
	/// </summary>
	/// <param name="value"></param>
	public void RemoveEquipFragment(List<EquipFragmentValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			RemoveEquipFragment(value[i]);
		}
	}

	public List<EquipDressValue> EquipDresses
	{
		get { return mEquipDresses; }
	}

	/// <summary>
	/// 获取时装信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public EquipDressValue GetEquipDressByID(int id)
	{
		// The first dress with this item_id. Several dresses of one item_id may exist, so this is
		// not a unique lookup.
		for (int i = 0; i < mEquipDresses.Count; i++)
		{
			if (mEquipDresses[i].item_id == id)
			{
				return mEquipDresses[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取时装信息
	/// </summary>
	/// <param name="tid"></param>
	/// <returns></returns>
	public EquipDressValue GetEquipDressByTID(int tid)
	{
		for (int i = 0; i < mEquipDresses.Count; i++)
		{
			if (mEquipDresses[i].etid == tid)
			{
				return mEquipDresses[i];
			}
		}
		return null;
	}

	//主角装备了的时装
	public EquipDressValue GetSetupDress()
	{
		// The first dress whose hpos is above zero, whichever hero that hpos belongs to.
		for (int i = 0; i < mEquipDresses.Count; i++)
		{
			if (mEquipDresses[i].hpos > 0)
			{
				return mEquipDresses[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取时装列表
	/// </summary>
	public List<EquipDressValue> GetBackupDresses()
	{
		List<EquipDressValue> values = new List<EquipDressValue>();
		for (int i = 0; i < mEquipDresses.Count; i++)
		{
			if (mEquipDresses[i].hpos == 0)
			{
				values.Add(mEquipDresses[i]);
			}
		}
		return values;
	}

	/// <summary>
	/// 更新时装信息
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public EquipDressValue UpdateEquipDress(EquipDressValue value)
	{
		// Copies item_id, major_type, level and hpos onto the dress with this etid. Only level and
		// hpos changes clear hero caches. Returns null when no dress has this etid.
		EquipDressValue target = GetEquipDressByTID(value.etid);
		if (target != null)
		{
			if (target.level != value.level || target.hpos != value.hpos)
			{
				// The hero at the old hpos is invalidated, and the one at the new hpos if it changed.
				HeroValue hero = GetHeroByHPos(target.hpos);
				if (hero != null)
				{
					HeroHelper.InvalidateAttributeCache(hero.htid);
				}
				if (target.hpos != value.hpos)
				{
					hero = GetHeroByHPos(value.hpos);
					if (hero != null)
					{
						HeroHelper.InvalidateAttributeCache(hero.htid);
					}
				}
			}

			target.item_id = value.item_id;
			target.major_type = value.major_type;
			target.level = value.level;
			target.hpos = value.hpos;
		}
		return target;
	}

	/// <summary>
	/// 添加时装信息
	/// </summary>
	/// <param name="value"></param>
	public void AddEquipDress(EquipDressValue value)
	{
		// Adding any dress clears every lineup hero's attribute cache, whatever its hpos.
		if (value != null && mEquipDresses.IndexOf(value) == -1)
		{
			mEquipDresses.Add(value);

			HeroHelper.InvalidateLineupHeroAttrbuteCache();
		}
	}

	/// <summary>
	/// 添加时装信息集合
	/// </summary>
	/// <param name="value"></param>
	public void AddEquipDress(List<EquipDressValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			AddEquipDress(value[i]);
		}
	}

	/// <summary>
	/// 移除时装信息
	/// </summary>
	/// <param name="id"></param>
	public void RemoveEquipDress(int tid)
	{
		for (int i = 0; i < mEquipDresses.Count; i++)
		{
			if (mEquipDresses[i].etid == tid)
			{
				mEquipDresses[i].num = 0;
				mEquipDresses.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// 移除时装信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveEquipDress(EquipDressValue value)
	{
		if (value != null)
		{
			RemoveEquipDress(value.etid);
		}
	}

	/// <summary>
	/// 移除时装信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveEquipDress(List<EquipDressValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			RemoveEquipDress(value[i]);
		}
	}

	public List<DirectValue> Direct
	{
		get { return mDirect; }
	}

	/// <summary>
	/// 获取兵法信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public DirectValue GetDirectByTID(int tid)
	{
		for (int i = 0; i < mDirect.Count; i++)
		{
			if (mDirect[i].etid == tid)
			{
				return mDirect[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取兵法信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public DirectValue GetDirectByID(int id)
	{
		for (int i = 0; i < mDirect.Count; i++)
		{
			if (mDirect[i].item_id == id)
			{
				return mDirect[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 更新兵法信息
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public DirectValue UpdateDirect(DirectValue value)
	{
		// Copies item_id and num, then runs the collection and relive navigation checks with the
		// incoming value. AddDirect also runs CheckDirect.
		DirectValue target = GetDirectByTID(value.etid);
		if (target != null)
		{
			target.item_id = value.item_id;
			target.num = value.num;

			NavigationHelper.CheckCollect(value);
			NavigationHelper.CheckDirectRelive(value);
		}
		return target;
	}

	/// <summary>
	/// 添加兵法信息
	/// </summary>
	/// <param name="value"></param>
	public void AddDirect(DirectValue value)
	{
		if (value != null && mDirect.IndexOf(value) == -1)
		{
			mDirect.Add(value);
			NavigationHelper.CheckDirect(value);
			NavigationHelper.CheckCollect(value);
			NavigationHelper.CheckDirectRelive(value);
		}
	}

	/// <summary>
	/// 添加兵法信息集合
	/// </summary>
	/// <param name="value"></param>
	public void AddDirect(List<DirectValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			AddDirect(value[i]);
		}
	}

	/// <summary>
	/// 移除兵法信息
	/// </summary>
	/// <param name="id"></param>
	public void RemoveDirect(int tid)
	{
		for (int i = 0; i < mDirect.Count; i++)
		{
			if (mDirect[i].etid == tid)
			{
				mDirect[i].num = 0;
				mDirect.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// 移除兵法信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveDirect(DirectValue value)
	{
		if (value != null)
		{
			RemoveDirect(value.etid);
		}
	}

	/// <summary>
	/// 移除兵法信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveDirect(List<DirectValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			RemoveDirect(value[i]);
		}
	}

	public List<TreasureValue> Treasures
	{
		get { return mTreasures; }
	}

	//按类型查看所有的没穿在英雄身上的战宝
	public List<TreasureValue> GetBackupTreasures(int minor_type, int excludeTid = 0)
	{
		// Unequipped treasures (hpos 0), except excludeTid, whose XmlItemTreasure minor_type
		// equals minor_type or minor_type + 3. Example: asking for 5 returns items of minor type 5
		// and 8. The XML row is read for every treasure, equipped or not.
		List<TreasureValue> values = new List<TreasureValue>();
		for (int i = 0; i < mTreasures.Count; i++)
		{
			XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(mTreasures[i].item_id);
			if (mTreasures[i].hpos == 0 && mTreasures[i].etid != excludeTid)
			{
				if (xmlItem.minor_type == minor_type || (xmlItem.minor_type - 3) == minor_type)
				{
					values.Add(mTreasures[i]);
				}
			}
		}
		return values;
	}

	//按iid查看所有的没穿在英雄身上、没洗练、没升级的战宝
	public List<TreasureValue> GetBackupTreasuresByID(int id, int excludeTid = 0)
	{
		// Unequipped treasures of item id with level 0, except excludeTid. No XML lookup is done.
		List<TreasureValue> values = new List<TreasureValue>();
		for (int i = 0; i < mTreasures.Count; i++)
		{
			if (mTreasures[i].item_id == id && mTreasures[i].etid != excludeTid &&
				mTreasures[i].hpos == 0 && mTreasures[i].level == 0)
			{
				values.Add(mTreasures[i]);
			}
		}
		return values;
	}

	//按小类型查询
	public List<TreasureValue> GetTreasuresByMinorType(int minorType)
	{
		List<TreasureValue> values = new List<TreasureValue>();
		for (int i = 0; i < mTreasures.Count; i++)
		{
			XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(mTreasures[i].item_id);
			if (xmlItem.minor_type == minorType)
			{
				values.Add(mTreasures[i]);
			}
		}
		return values;
	}

	//通过武将htpos查询战宝
	public List<TreasureValue> GetTreasuresByHPos(int hpos)
	{
		// Returns an empty list for hpos 0 or below, so unequipped treasures are not returned
		// here.
		List<TreasureValue> values = new List<TreasureValue>();
		if (hpos > 0)
		{
			for (int i = 0; i < mTreasures.Count; i++)
			{
				if (mTreasures[i].hpos == hpos)
				{
					values.Add(mTreasures[i]);
				}
			}
		}
		return values;
	}

	/// <summary>
	/// 获取所有类型不太匹配的类型列表中可吃材料的战宝列表
	/// </summary>
	/// <param name="minorType">小类型 用于判断大类型</param>
	/// <param name="self">目标战宝唯一Id</param>
	/// <returns></returns>
	public List<TreasureValue> GetAllMaterialTreasures(int minorType, int self)
	{
		// Unequipped treasures with refine 0, except etid self. For minorType 5, it takes type 5
		// below quality 5, or type 8 of any quality. For 6, it takes type 6 below quality 5, or
		// type 9. Any other minorType yields an empty list. Example: minorType 5 and an item of
		// type 8 with quality 7 is included.
		List<TreasureValue> values = new List<TreasureValue>();
		for (int i = 0; i < mTreasures.Count; i++)
		{
			if (mTreasures[i].hpos == 0 && mTreasures[i].etid != self && mTreasures[i].refine == 0)
			{
				XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(mTreasures[i].item_id);

				if (minorType == 5)
				{
					if ((xmlItem.minor_type == minorType && xmlItem.quality < 5) || xmlItem.minor_type == 8)
					{
						values.Add(mTreasures[i]);
					}
				}
				else if (minorType == 6)
				{
					if ((xmlItem.minor_type == minorType && xmlItem.quality < 5) || xmlItem.minor_type == 9)
					{
						values.Add(mTreasures[i]);
					}
				}
			}
		}
		return values;
	}

	/// <summary>
	/// 获取所有能作为经验的战宝列表
	/// </summary>
	/// <param name="minorType">小类型 用于判断大类型</param>
	/// <param name="self">目标战宝唯一Id</param>
	/// <returns></returns>
	public List<TreasureValue> GetExpMaterialTreasures(int minorType, int self)
	{
		// Unequipped treasures other than self, of type 8 when minorType is 5, or type 9 when it
		// is 6. refine is not checked here, and any other minorType yields an empty list.
		List<TreasureValue> values = new List<TreasureValue>();
		for (int i = 0; i < mTreasures.Count; i++)
		{
			if (mTreasures[i].hpos == 0 && mTreasures[i].etid != self)
			{
				XmlItemTreasure xmlItem = XmlModel.Get<XmlItemTreasure>(mTreasures[i].item_id);
				if (minorType == 5 && xmlItem.minor_type == 8)
				{
					values.Add(mTreasures[i]);
				}
				else if (minorType == 6 && xmlItem.minor_type == 9)
				{
					values.Add(mTreasures[i]);
				}
			}
		}
		return values;
	}

	/// <summary>
	/// 获取战宝信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public TreasureValue GetTreasureByTID(int tid)
	{
		for (int i = 0; i < mTreasures.Count; i++)
		{
			if (mTreasures[i].etid == tid)
			{
				return mTreasures[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取战宝信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public TreasureValue GetTreasureByID(int id)
	{
		// The first treasure with this item_id. Treasures are unique by etid, not by item_id.
		for (int i = 0; i < mTreasures.Count; i++)
		{
			if (mTreasures[i].item_id == id)
			{
				return mTreasures[i];
			}
		}
		return null;
	}

	//获得可收购的同Iid战宝个数
	public int GetTreasuresCountCanCollectById(int id)
	{
		// Counts treasures of item id with level 0 and hpos 0.
		int count = 0;
		for (int i = 0; i < mTreasures.Count; i++)
		{
			if (mTreasures[i].item_id == id && mTreasures[i].level == 0 && mTreasures[i].hpos == 0)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// 更新战宝信息
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public TreasureValue UpdateTreasure(TreasureValue value)
	{
		// Copies the pushed treasure onto the record with this etid. Changes to level, hpos or
		// refine clear the cache of the hero at the old hpos, and of the hero at the new hpos if
		// hpos changed. Changes only to exp clear nothing. The red-dot and treasure-stone checks
		// run on every update.
		TreasureValue target = GetTreasureByTID(value.etid);
		if (target != null)
		{
			if (target.level != value.level ||
				target.hpos != value.hpos ||
				target.refine != value.refine)
			{
				HeroValue hero = GetHeroByHPos(target.hpos);
				if (hero != null)
				{
					HeroHelper.InvalidateAttributeCache(hero.htid);
				}
				if (target.hpos != value.hpos)
				{
					hero = GetHeroByHPos(value.hpos);
					if (hero != null)
					{
						HeroHelper.InvalidateAttributeCache(hero.htid);
					}
				}
			}

			target.item_id = value.item_id;
			target.num = value.num;
			target.level = value.level;
			target.hero_id = value.hero_id;
			target.refine = value.refine;
			target.exp = value.exp;
			target.major_type = value.major_type;
			target.hpos = value.hpos;

			EquipBuffRedDot.SetTreasureBuffRedDot(value.item_id);
			NavigationHelper.CheckTreasureStone();
		}
		return target;
	}

	/// <summary>
	/// 添加战宝信息
	/// </summary>
	/// <param name="value"></param>
	public void AddTreasure(TreasureValue value)
	{
		// Skips null and an object already in the list. Unlike GetTreasureStoneCallback, adding a
		// treasure does not attach stones to its listStone.
		if (value != null && mTreasures.IndexOf(value) == -1)
		{
			mTreasures.Add(value);
			NavigationHelper.CheckTreasureStone();
			NavigationHelper.CheckTreasure(value);
			EquipBuffRedDot.SetTreasureBuffRedDot(value.item_id);
		}
	}

	/// <summary>
	/// 添加战宝信息集合
	/// </summary>
	/// <param name="value"></param>
	public void AddTreasure(List<TreasureValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			AddTreasure(value[i]);
		}
	}

	/// <summary>
	/// 移除战宝信息
	/// </summary>
	/// <param name="id"></param>
	public void RemoveTreasure(int tid)
	{
		// item_id is kept before RemoveAt so the treasure red dot can be recomputed for it
		// afterwards. Only the first match is removed.
		for (int i = 0; i < mTreasures.Count; i++)
		{
			if (mTreasures[i].etid == tid)
			{
				int equipId = mTreasures[i].item_id;
				mTreasures[i].num = 0;
				mTreasures.RemoveAt(i);
				EquipBuffRedDot.SetTreasureBuffRedDot(equipId);
				break;
			}
		}
	}

	/// <summary>
	/// 移除战宝信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveTreasure(TreasureValue value)
	{
		if (value != null)
		{
			RemoveTreasure(value.etid);
		}
	}

	/// <summary>
	/// 移除战宝信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveTreasure(List<TreasureValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			RemoveTreasure(value[i]);
		}
	}

	//破军战宝显示用
	public int GetTresaureCountByID(int id)
	{
		int count = 0;
		for (int i = 0; i < mTreasures.Count; i++)
		{
			// Counts the treasures of this item id with hero_id 0.
			if (mTreasures[i].hero_id == 0 && mTreasures[i].item_id == id)
			{
				count++;
			}
		}
		return count;
	}

	public List<GenuineValue> Genuines
	{
		get { return mGenuines; }
	}

	/// <summary>
	/// 获取真气备选列表
	/// </summary>
	public List<GenuineValue> GetBackupGenuines()
	{
		// Genuines with hpos 0, which is no hero.
		List<GenuineValue> values = new List<GenuineValue>();
		for (int i = 0; i < mGenuines.Count; i++)
		{
			if (mGenuines[i].hpos == 0)
			{
				values.Add(mGenuines[i]);
			}
		}
		return values;
	}

	/// <summary>
	/// 获取真气备选列表剔除经验符
	/// </summary>
	public List<GenuineValue> GetBackupGenuinesExceptExp(int hpos)
	{
		// Genuines whose XmlZhenqi row has upgrade_able 1 and whose hpos differs from the given
		// one. Example: for hpos 4, both unequipped items and items on other heroes are returned;
		// for hpos 0, only equipped items are returned.
		List<GenuineValue> values = new List<GenuineValue>();
		for (int i = 0; i < mGenuines.Count; i++)
		{
			XmlZhenqi xmlItem = XmlModel.Get<XmlZhenqi>(mGenuines[i].item_id);
			if (xmlItem.upgrade_able == 1 && mGenuines[i].hpos != hpos)
			{
				values.Add(mGenuines[i]);
			}
		}
		return values;
	}

	/// <summary>
	/// 获取hpos的真气列表
	/// </summary>
	/// <param name="hpos"></param>
	/// <returns></returns>
	public List<GenuineValue> GetGenuinesByHPos(int hpos)
	{
		List<GenuineValue> values = new List<GenuineValue>();
		if (hpos > 0)
		{
			for (int i = 0; i < mGenuines.Count; i++)
			{
				if (mGenuines[i].hpos == hpos)
				{
					values.Add(mGenuines[i]);
				}
			}
		}
		return values;
	}

	/// <summary>
	/// 获取真气信息
	/// </summary>
	/// <param name="tid"></param>
	/// <returns></returns>
	public GenuineValue GetGenuineByTID(int tid)
	{
		for (int i = 0; i < mGenuines.Count; i++)
		{
			if (mGenuines[i].etid == tid)
			{
				return mGenuines[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取真气信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public GenuineValue GetGenuineByID(int id)
	{
		for (int i = 0; i < mGenuines.Count; i++)
		{
			if (mGenuines[i].item_id == id)
			{
				return mGenuines[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 更新真气信息
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public GenuineValue UpdateGenuine(GenuineValue value)
	{
		// Copies all listed fields onto the genuine with this etid. Only level and hpos changes
		// clear the old and new owners' caches. Returns null when no genuine has this etid.
		GenuineValue target = GetGenuineByTID(value.etid);
		if (target != null)
		{
			if (target.level != value.level ||
				target.hpos != value.hpos)
			{
				HeroValue hero = GetHeroByHPos(target.hpos);
				if (hero != null)
				{
					HeroHelper.InvalidateAttributeCache(hero.htid);
				}
				if (target.hpos != value.hpos)
				{
					hero = GetHeroByHPos(value.hpos);
					if (hero != null)
					{
						HeroHelper.InvalidateAttributeCache(hero.htid);
					}
				}
			}

			target.hero_id = value.hero_id;
			target.hpos = value.hpos;
			target.item_id = value.item_id;
			target.level = value.level;
			target.major_type = value.major_type;
			target.num = value.num;
			target.position = value.position;
			target.exp = value.exp;
		}
		return target;
	}

	/// <summary>
	/// 添加真气信息
	/// </summary>
	/// <param name="value"></param>
	public void AddGenuine(GenuineValue value)
	{
		// Adds without any navigation or cache step, so a new unequipped genuine changes no hero's
		// attributes.
		if (value != null && mGenuines.IndexOf(value) == -1)
		{
			mGenuines.Add(value);
		}
	}

	/// <summary>
	/// 添加真气信息集合
	/// </summary>
	/// <param name="value"></param>
	public void AddGenuine(List<GenuineValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			AddGenuine(value[i]);
		}
	}

	/// <summary>
	/// 移除真气信息
	/// </summary>
	/// <param name="tid"></param>
	public void RemoveGenuine(int tid)
	{
		for (int i = 0; i < mGenuines.Count; i++)
		{
			if (mGenuines[i].etid == tid)
			{
				mGenuines[i].num = 0;
				mGenuines.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// 移除真气信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveGenuine(GenuineValue value)
	{
		if (value != null)
		{
			RemoveGenuine(value.etid);
		}
	}

	/// <summary>
	/// 移除真气信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveGenuine(List<GenuineValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			RemoveGenuine(value[i]);
		}
	}

	public List<DaoHengHeroValue> DaohengHeroes
	{
		get { return mDaohengHeroes; }
	}

	/// <summary>
	/// 武将列表
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public DaoHengHeroValue GetDaohengHeroByID(int id)
	{
		// Dao-heng entries are matched by hero_id, which AddHero also uses to mark an entry as
		// owned.
		for (int i = 0; i < mDaohengHeroes.Count; i++)
		{
			if (mDaohengHeroes[i].hero_id == id)
			{
				return mDaohengHeroes[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 更新武将列表
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public DaoHengHeroValue UpdateDaohengHero(DaoHengHeroValue value)
	{
		// When activate changes, every lineup hero's cache is cleared. When only daoheng_lv
		// changes, only the lineup hero with this hero_id (is_on 1 or 2) is cleared. If both
		// change, the first branch alone runs, since it already covers the lineup.
		DaoHengHeroValue target = GetDaohengHeroByID(value.hero_id);
		if (target != null)
		{
			if (target.activate != value.activate)
			{
				HeroHelper.InvalidateLineupHeroAttrbuteCache();
			}
			else if (target.daoheng_lv != value.daoheng_lv)
			{
				HeroValue hero = GetFormationHeroByID(value.hero_id);
				if (hero != null)
				{
					HeroHelper.InvalidateAttributeCache(hero.htid);
				}
			}

			target.hero_id = value.hero_id;
			target.race = value.race;
			target.quality = value.quality;
			target.daoheng_lv = value.daoheng_lv;
			target.is_have = value.is_have;
			target.now_exp = value.now_exp;
			target.need_exp = value.need_exp;
			target.baoji = value.baoji;
		}
		return target;
	}

	/// <summary>
	/// 添加道行武将信息
	/// </summary>
	/// <param name="value"></param>
	public void AddDaohengHero(DaoHengHeroValue value)
	{
		if (value != null && mDaohengHeroes.IndexOf(value) == -1)
		{
			mDaohengHeroes.Add(value);
		}
	}

	/// <summary>
	/// 添加道行武将信息集合
	/// </summary>
	/// <param name="value"></param>
	public void AddDaohengHero(List<DaoHengHeroValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			AddDaohengHero(value[i]);
		}
	}

	/// <summary>
	/// 移除武将列表
	/// </summary>
	/// <param name="id"></param>
	public void RemoveDaohengHero(int heroID)
	{
		// Removes the first entry with this hero_id. Unlike the inventory removals, it does not
		// set num to 0.
		for (int i = 0; i < mDaohengHeroes.Count; i++)
		{
			if (mDaohengHeroes[i].hero_id == heroID)
			{
				mDaohengHeroes.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// 移除武将列表
	/// </summary>
	/// <param name="value"></param>
	public void RemoveDaohengHero(DaoHengHeroValue value)
	{
		if (value != null)
		{
			RemoveDaohengHero(value.hero_id);
		}
	}

	public List<TacticsValue> Tactics
	{
		get { return mTactics; }
	}

	public List<TacticsFragmentValue> TacticsFragmenets
	{
		get { return mTacticsFragments; }
	}

	/// <summary>
	/// 当前激活的阵法
	/// </summary>
	/// <returns></returns>
	public TacticsValue GetTacticsByActive()
	{
		// The first formation with is_on 1, or null when none is active.
		for (int i = 0; i < mTactics.Count; i++)
		{
			if (mTactics[i].is_on == 1)
			{
				return mTactics[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取阵法列表信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public TacticsValue GetTacticsByID(int ID)
	{
		// Looks up by fid. GetTacticsByTID below looks up by tid, and UpdateTactics matches by
		// fid.
		for (int i = 0; i < mTactics.Count; i++)
		{
			if (mTactics[i].fid == ID)
			{
				return mTactics[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取阵法列表信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public TacticsValue GetTacticsByTID(int tid)
	{
		for (int i = 0; i < mTactics.Count; i++)
		{
			if (mTactics[i].tid == tid)
			{
				return mTactics[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 获取阵法碎片列表信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public TacticsFragmentValue GetTacticsFragmentByTID(int tid)
	{
		for (int i = 0; i < mTacticsFragments.Count; i++)
		{
			if (mTacticsFragments[i].etid == tid)
			{
				return mTacticsFragments[i];
			}
		}
		return null;
	}

	public TacticsFragmentValue GetTacticsFragmentByID(int tacticsID)
	{
		// Finds a fragment by its formation id through the XmlFormationFragment row of each
		// fragment, and skips fragments without a row. Returns the first match.
		for (int i = 0; i < mTacticsFragments.Count; i++)
		{
			XmlFormationFragment xml = XmlModel.Get<XmlFormationFragment>(mTacticsFragments[i].item_id);
			if (xml == null)
			{
				continue;
			}
			if (xml.formation_id == tacticsID)
			{
				return mTacticsFragments[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 更新阵法列表
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public TacticsValue UpdateTactics(TacticsValue value)
	{
		// Matches by fid and copies tid, exp, combine, level and is_on. A change in level or is_on
		// clears every lineup hero's cache, since a formation can affect any of them.
		TacticsValue target = GetTacticsByID(value.fid);
		if (target != null)
		{
			if (target.level != value.level ||
				target.is_on != value.is_on)
			{
				HeroHelper.InvalidateLineupHeroAttrbuteCache();
			}

			target.tid = value.tid;
			target.exp = value.exp;
			target.combine = value.combine;
			target.level = value.level;
			target.is_on = value.is_on;
		}
		return target;
	}

	/// <summary>
	/// 更新阵法碎片列表
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public TacticsFragmentValue UpdateTacticsFragment(TacticsFragmentValue value)
	{
		// Copies item_id and num and runs the formation navigation check with the incoming value.
		// Returns null when no fragment has this etid.
		TacticsFragmentValue target = GetTacticsFragmentByTID(value.etid);
		if (target != null)
		{
			target.item_id = value.item_id;
			target.num = value.num;

			NavigationHelper.CheckTactics(value);
		}
		return target;
	}

	/// <summary>
	/// 添加阵法碎片信息
	/// </summary>
	/// <param name="value"></param>
	public void AddTacticsFragment(TacticsFragmentValue value)
	{
		if (value != null && mTacticsFragments.IndexOf(value) == -1)
		{
			mTacticsFragments.Add(value);
			NavigationHelper.CheckTactics(value);
		}
	}

	/// <summary>
	/// 移除阵法碎片信息
	/// </summary>
	/// <param name="id"></param>
	public void RemoveTacticsFragment(int tid)
	{
		for (int i = 0; i < mTacticsFragments.Count; i++)
		{
			if (mTacticsFragments[i].etid == tid)
			{
				mTacticsFragments[i].num = 0;
				mTacticsFragments.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// 移除阵法碎片信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveTacticsFragment(TacticsFragmentValue value)
	{
		if (value != null)
		{
			RemoveTacticsFragment(value.etid);
		}
	}

	public List<StoneValue> Stones
	{
		get { return mStones; }
	}

	/// <summary>
	/// 获取玉石列表
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public List<StoneValue> GetStoneByMinorType(int type)
	{
		// Stones whose XmlFushi row has this minor_type. Stones without a row are skipped.
		List<StoneValue> list = new List<StoneValue>();
		for (int i = 0; i < mStones.Count; i++)
		{
			XmlFushi xml = XmlModel.Get<XmlFushi>(mStones[i].item_id);
			if (xml == null)
			{
				continue;
			}
			if (xml.minor_type == type)
			{
				list.Add(mStones[i]);
			}
		}
		return list;
	}

	public List<StoneValue> GetStoneBySuit(int suit)
	{
		List<StoneValue> list = new List<StoneValue>();
		for (int i = 0; i < mStones.Count; i++)
		{
			if (mStones[i].suit == suit)
			{
				list.Add(mStones[i]);
			}
		}
		return list;
	}

	public List<StoneValue> GetStoneAllSuit()
	{
		// Every stone with suit above 0. A stone with suit 0 belongs to no suit and is left out.
		List<StoneValue> list = new List<StoneValue>();
		for (int i = 0; i < mStones.Count; i++)
		{
			if (mStones[i].suit > 0)
			{
				list.Add(mStones[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// 获取玉石信息
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public StoneValue GetStoneByTID(int tid)
	{
		for (int i = 0; i < mStones.Count; i++)
		{
			if (mStones[i].etid == tid)
			{
				return mStones[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 更新玉石列表
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public StoneValue UpdateStone(StoneValue value)
	{
		// The update is copied onto the stone with this etid. Whether lineup caches are cleared
		// depends on what StoneValue.Equals compares for the two objects.
		StoneValue target = GetStoneByTID(value.etid);
		if (target != null)
		{
			if (!target.Equals(value))
			{
				HeroHelper.InvalidateLineupHeroAttrbuteCache();
			}

			target.item_id = value.item_id;
			target.level = value.level;
			target.is_can = value.is_can;
			target.num = value.num;
			target.suit = value.suit;
			target.wash_add = value.wash_add;
		}
		return target;
	}

	/// <summary>
	/// 添加玉石信息
	/// </summary>
	/// <param name="value"></param>
	public void AddStone(StoneValue value)
	{
		if (value != null && mStones.IndexOf(value) == -1)
		{
			mStones.Add(value);
		}
	}

	/// <summary>
	/// 移除玉石信息
	/// </summary>
	/// <param name="id"></param>
	public void RemoveStone(int tid)
	{
		for (int i = 0; i < mStones.Count; i++)
		{
			if (mStones[i].etid == tid)
			{
				mStones[i].num = 0;
				mStones.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// 移除玉石信息
	/// </summary>
	/// <param name="value"></param>
	public void RemoveStone(StoneValue value)
	{
		if (value != null)
		{
			RemoveStone(value.etid);
		}
	}

	//武器收购信息
	public List<CollectInfoVO> EquipCollect
	{
		get { return mEquipCollect; }
	}

	//获取激活的武器组合
	public List<CollectInfoVO> GetEquipByActivate()
	{
		// Equipment collection entries with activate exactly 1.
		List<CollectInfoVO> list = new List<CollectInfoVO>();
		for (int i = 0; i < mEquipCollect.Count; i++)
		{
			if (mEquipCollect[i].activate == 1)
			{
				list.Add(mEquipCollect[i]);
			}
		}
		return list;
	}

	//获取一个武器组合
	public CollectInfoVO GetEquipCollectByID(int id)
	{
		for (int i = 0; i < mEquipCollect.Count; i++)
		{
			if (mEquipCollect[i].id == id)
			{
				return mEquipCollect[i];
			}
		}
		return null;
	}

	//更新一个武器组合
	public CollectInfoVO UpdateEquipCollect(CollectInfoVO value)
	{
		// Matches by id and copies activate and level. A change in either clears every lineup
		// hero's cache.
		CollectInfoVO target = GetEquipCollectByID(value.id);
		if (target != null)
		{
			if (target.activate != value.activate || target.level != value.level)
			{
				HeroHelper.InvalidateLineupHeroAttrbuteCache();
			}

			target.id = value.id;
			target.activate = value.activate;
			target.level = value.level;
		}
		return target;
	}

	//添加一个武器组合
	public void AddEquipCollect(CollectInfoVO value)
	{
		if (value != null && mEquipCollect.IndexOf(value) == -1)
		{
			mEquipCollect.Add(value);
		}
	}

	//添加多个武器组合
	public void AddEquipCollect(List<CollectInfoVO> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			AddEquipCollect(value[i]);
		}
	}

	//删除武器组合
	public void RemoveEquipCollect(int id)
	{
		for (int i = 0; i < mEquipCollect.Count; i++)
		{
			if (mEquipCollect[i].id == id)
			{
				mEquipCollect.RemoveAt(i);
				break;
			}
		}
	}

	//删除一个武器组合
	public void RemoveEquipCollect(CollectInfoVO value)
	{
		if (value != null)
		{
			RemoveEquipCollect(value.id);
		}
	}

	//获取可收购背包里武器个数
	public int GetEquipCountByID(int id, int etid)
	{
		int count = 0;
		for (int i = 0; i < mEquips.Count; i++)
		{
			// Counts the equipment of this item id with hero_id 0, except the one with this etid.
			if (mEquips[i].hero_id == 0 && mEquips[i].item_id == id && mEquips[i].etid != etid)
			{
				count++;
			}
		}
		return count;
	}

	//战宝收购
	public List<CollectInfoVO> TreasuresCollect
	{
		get { return mTreasuresCollect; }
	}

	//获取激活的战宝组合
	public List<CollectInfoVO> GetTreasureByActivate()
	{
		List<CollectInfoVO> list = new List<CollectInfoVO>();
		for (int i = 0; i < mTreasuresCollect.Count; i++)
		{
			if (mTreasuresCollect[i].activate == 1)
			{
				list.Add(mTreasuresCollect[i]);
			}
		}
		return list;
	}

	//获取单个组合
	public CollectInfoVO GetTreasuresCollectByID(int id)
	{
		for (int i = 0; i < mTreasuresCollect.Count; i++)
		{
			if (mTreasuresCollect[i].id == id)
			{
				return mTreasuresCollect[i];
			}
		}
		return null;
	}

	//更新单个战宝组合
	public CollectInfoVO UpdateTreasuresCollect(CollectInfoVO value)
	{
		// Same as UpdateEquipCollect but for the treasure collection list.
		CollectInfoVO target = GetTreasuresCollectByID(value.id);
		if (target != null)
		{
			if (target.activate != value.activate || target.level != value.level)
			{
				HeroHelper.InvalidateLineupHeroAttrbuteCache();
			}

			target.id = value.id;
			target.activate = value.activate;
			target.level = value.level;
		}
		return target;
	}

	//添加战宝组合
	public void AddTreasuresCollect(CollectInfoVO value)
	{
		if (value != null && mTreasuresCollect.IndexOf(value) == -1)
		{
			mTreasuresCollect.Add(value);
		}
	}

	//添加战宝组合
	public void AddTreasuresCollect(List<CollectInfoVO> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			AddTreasuresCollect(value[i]);
		}
	}

	//删除战宝组合
	public void RemoveTreasuresCollect(int id)
	{
		for (int i = 0; i < mTreasuresCollect.Count; i++)
		{
			if (mTreasuresCollect[i].id == id)
			{
				mTreasuresCollect.RemoveAt(i);
				break;
			}
		}
	}

	//删除一个战宝组合
	public void RemoveTreasuresCollect(CollectInfoVO value)
	{
		if (value != null)
		{
			RemoveTreasuresCollect(value.id);
		}
	}

	public List<AwakeBagValue> AwakeEquips
	{
		get { return mAwakeEquips; }
	}

	// TID 唯一ID
	public AwakeBagValue GetAwakeEquipByTID(int tid)
	{
		for (int i = 0; i < mAwakeEquips.Count; ++i)
		{
			if (mAwakeEquips[i].etid == tid)
			{
				return mAwakeEquips[i];
			}
		}

		return null;
	}

	public AwakeBagValue GetAwakeEquipByID(int id)
	{
		// The first awakening item with this item_id. Items are unique by etid.
		for (int i = 0; i < mAwakeEquips.Count; ++i)
		{
			if (mAwakeEquips[i].item_id == id)
			{
				return mAwakeEquips[i];
			}
		}

		return null;
	}

	public AwakeBagValue UpdateAwakeEquip(AwakeBagValue value)
	{
		// Copies only item_id and num. No hero cache or navigation check is involved.
		AwakeBagValue target = this.GetAwakeEquipByTID(value.etid);
		if (target != null)
		{
			target.item_id = value.item_id;
			target.num = value.num;
		}

		return target;
	}

	/// <summary>
	/// Adds to the list held by mAwakeEquips at the time, which GetAwakenListCallback may later
	/// replace.
	/// </summary>
	public void AddAwakeEquip(AwakeBagValue value)
	{
		if (value != null && mAwakeEquips.IndexOf(value) == -1)
		{
			mAwakeEquips.Add(value);
		}
	}

	public void AddAwakeEquip(List<AwakeBagValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			AddAwakeEquip(value[i]);
		}
	}

	public void RemoveAwakeEquip(int tid)
	{
		for (int i = 0; i < mAwakeEquips.Count; i++)
		{
			if (mAwakeEquips[i].etid == tid)
			{
				mAwakeEquips[i].num = 0;
				mAwakeEquips.RemoveAt(i);
				break;
			}
		}
	}

	public void RemoveAwakeEquip(AwakeBagValue value)
	{
		if (value != null)
		{
			RemoveAwakeEquip(value.etid);
		}
	}

	public void RemoveAwakeEquip(List<AwakeBagValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			RemoveAwakeEquip(value[i]);
		}
	}

	public List<MoreActivityActiveValue> ActivityCollect
	{
		get { return mActivityCollect; }
		// The setter replaces the list object, so a list obtained earlier no longer reflects later
		// loads.
		set { this.mActivityCollect = value; }
	}

	public List<TreasureStoneValue> TreasureStones
	{
		get
		{
			return this.mTreasureStones;
		}
	}

	// TID 唯一ID
	public TreasureStoneValue GetTreasureStoneByTID(int tid)
	{
		for (int i = 0; i < this.mTreasureStones.Count; ++i)
		{
			if (this.mTreasureStones[i].etid == tid)
			{
				return this.mTreasureStones[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Updates a stone and keeps treasure listStone collections in step. The treasure is the
	/// stone's current holder, or the incoming hpos if the stone was unattached (hpos 0). The index
	/// of the last listStone entry at the stone's old position is found before the new values are
	/// copied. Example: a stone at hpos 0 and position 0 gets hpos 57 and position 2, so it is
	/// appended to treasure 57's listStone.
	/// </summary>
	public TreasureStoneValue UpdateTreasureStone(TreasureStoneValue value)
	{
		TreasureStoneValue target = this.GetTreasureStoneByTID(value.etid);
		if (target != null)
		{
			TreasureValue treasure;
			if (target.hpos == 0)
			{
				treasure = this.GetTreasureByTID(value.hpos);
			}
			else
			{
				treasure = this.GetTreasureByTID(target.hpos);
			}

			bool flag = false;
			int position = 0;
			if (treasure != null)
			{
				for (int i = 0; i < treasure.listStone.Count; ++i)
				{
					if (treasure.listStone[i].position == target.position)
					{
						flag = true;
						position = i;
					}
				}
			}

			target.num = value.num;
			target.hpos = value.hpos;
			target.position = value.position;

			// After the copy, a stone that now has a position above 0 and was not in the list is
			// appended. A stone whose new position is 0 is removed at the index found earlier.
			// Then the cache of the hero holding that treasure is cleared.
			if (treasure != null)
			{
				if (!flag && target.position > 0)
				{
					treasure.listStone.Add(target);
				}
				else if (target.position == 0)
				{
					treasure.listStone.RemoveAt(position);
				}

				HeroValue hero = this.GetHeroByHPos(treasure.hpos);
				if (hero != null)
				{
					HeroHelper.InvalidateAttributeCache(hero.htid);
				}
			}
		}

		return target;
	}

	/// <summary>
	/// Applies the same steps as the single-stone overload to each entry in turn. A change to one
	/// overload has to be made in both.
	/// </summary>
	public void UpdateTreasureStone(List<TreasureStoneValue> value)
	{
		for (int valueIndex = 0; valueIndex < value.Count; valueIndex++)
		{
			TreasureStoneValue target = this.GetTreasureStoneByTID(value[valueIndex].etid);
			if (target != null)
			{
				TreasureValue treasure;
				if (target.hpos == 0)
				{
					treasure = this.GetTreasureByTID(value[valueIndex].hpos);
				}
				else
				{
					treasure = this.GetTreasureByTID(target.hpos);
				}

				bool flag = false;
				int position = 0;
				if (treasure != null)
				{
					for (int i = 0; i < treasure.listStone.Count; ++i)
					{
						if (treasure.listStone[i].position == target.position)
						{
							flag = true;
							position = i;
						}
					}
				}

				target.num = value[valueIndex].num;
				target.hpos = value[valueIndex].hpos;
				target.position = value[valueIndex].position;

				if (treasure != null)
				{
					if (!flag && target.position > 0)
					{
						treasure.listStone.Add(target);
					}
					else if (target.position == 0)
					{
						treasure.listStone.RemoveAt(position);
					}

					HeroValue hero = this.GetHeroByHPos(treasure.hpos);
					if (hero != null)
					{
						HeroHelper.InvalidateAttributeCache(hero.htid);
					}
				}
			}
		}
	}

	/// <summary>
	/// The treasure-stone navigation check runs even when the stone is null or already listed. The
	/// stone is not attached to any treasure's listStone here.
	/// </summary>
	public void AddTreasureStone(TreasureStoneValue value)
	{
		if (value != null && mTreasureStones.IndexOf(value) == -1)
		{
			mTreasureStones.Add(value);
		}

		NavigationHelper.CheckTreasureStone();
	}

	public void AddTreasureStone(List<TreasureStoneValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			AddTreasureStone(value[i]);
		}
	}

	/// <summary>
	/// Sets num to 0 and removes the first stone with this etid. The stone is not taken out of any
	/// treasure's listStone.
	/// </summary>
	public void RemoveTreasureStone(int tid)
	{
		for (int i = 0; i < mTreasureStones.Count; i++)
		{
			if (mTreasureStones[i].etid == tid)
			{
				mTreasureStones[i].num = 0;
				mTreasureStones.RemoveAt(i);
				return;
			}
		}

		NavigationHelper.CheckTreasureStone();
	}

	public void RemoveTreasureStone(TreasureStoneValue value)
	{
		if (value != null)
		{
			RemoveTreasureStone(value.etid);
		}
	}

	public void RemoveTreasureStone(List<TreasureStoneValue> value)
	{
		for (int i = 0; i < value.Count; i++)
		{
			RemoveTreasureStone(value[i]);
		}
	}

	public List<HandbookAttributesDataValue> HandbookAttributes
	{
		get { return this.mHandbookAttributes; }
	}
	/// <summary>
	/// True as soon as one treasure stone has hpos 0; false for an empty list.
	/// </summary>
	public bool isHasLeisureTreasureStone()
	{
		for (int i = 0; i < mTreasureStones.Count; i++)
		{
			if (mTreasureStones[i].hpos == 0)
			{
				return true;
			}
		}
		return false;
	}
}
