/*
 * Client model for the DaoHeng feature, speaking to the server on message group 27. The
 * constructor registers handlers for sub-ids 1, 3, 4 and 5, and each Do…Request method pushes a
 * request with the matching sub-id. Each handler reads an ActionResult: on success it updates
 * local state and notifies observers by a string key, otherwise it shows the server's message.
 * Only the open-list reply fills the food list, while hero entries come from GlobalModel, which
 * the eat handlers update and GetHaveHero re-reads.
 */
using System;
using System.Collections.Generic;

public class DaoHengModel : Model {
	private SocketManager mSocketManager;
	private List<DaoHengHeroValue> mDaoHangHeroVO;
	private List<DaoHengFood> mDaoHengFood;
	private GlobalModel mGlobalModel;
	private int mGame;

	public DaoHengModel() {
		this.mSocketManager = SocketManager.GetInstance();
		this.mSocketManager.RegisterCallback(27, 1, new SocketCallback(this.OnOpenDaohengList), true);
		this.mSocketManager.RegisterCallback(27, 3, new SocketCallback(this.OnEatFood), true);
		this.mSocketManager.RegisterCallback(27, 4, new SocketCallback(this.OnEatAllFood), true);
		this.mSocketManager.RegisterCallback(27, 5, new SocketCallback(this.OnActivateHero), true);
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mDaoHangHeroVO = mGlobalModel.DaohengHeroes;
		mDaoHengFood = new List<DaoHengFood>();
	}

	private void OnActivateHero(ASObject response, ASObject request) {
		ActionResult action;
		action = ObjectHelper.Get<ActionResult>(response);
		// Unlike the other handlers, the ActionResult is read from the whole response, not its
		// actionResult field, and on failure a message appears only when status is 0.
		if (ActionResult.Check(action, false)) {
			this.NotifyAnObserver("ActivateHeroResult", null);
			LabelAlert.Show("啟用成功", null);
		} else {
			if (action.status == 0) {
				LabelAlert.Show(action.msg, null);
			}
		}
	}

	public void DoActivateHeroRequest(ASObject obj) {
		this.mSocketManager.PushMessage(27, 5, obj);
	}

	private void OnOpenDaohengList(ASObject response, ASObject request) {
		ActionResult action;
		action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (action.result == 1) {
			// The food list is filled in place from foodList and then sorted, so observers told
			// OpenDaohengListResult read it already ordered.
			ObjectHelper.SetValue(this.mDaoHengFood, response["foodList"]);
			this.mDaoHengFood.Sort(DaoHengFoodComparer.Instance);
			this.NotifyAnObserver("OpenDaohengListResult", null);
		} else {
			Alert.Show(action.msg, string.Empty, 1, null, null);
		}
	}

	public void DoOpenDaohengListRequest() {
		this.mSocketManager.PushMessage(27, 1, null);
	}

	private void OnEatFood(ASObject response, ASObject request) {
		ActionResult action;
		action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (action.result == 1) {
			DaoHengHeroValue value;
			value = ObjectHelper.Get<DaoHengHeroValue>(response["afterEatFoodList"]);
			// Observers are notified before GlobalModel is updated, so a listener that reads
			// GlobalModel during the notification still sees the pre-eating hero.
			this.NotifyAnObserver("EetFoodResult", value);
			mGlobalModel.UpdateDaohengHero(value);
		} else {
			Alert.Show(action.msg, string.Empty, 1, null, null);
		}
	}

	public void DoEatFoodRequest(ASObject obj) {
		this.mSocketManager.PushMessage(27, 3, obj);
	}

	private void OnEatAllFood(ASObject response, ASObject request) {
		ActionResult action;
		action = ObjectHelper.Get<ActionResult>(response["actionResult"]);
		if (action.result == 1) {
			DaoHengHeroValue value;
			value = ObjectHelper.Get<DaoHengHeroValue>(response["afterEatFoodList"]);
			this.NotifyAnObserver("EatAllFoodResult", value);
			mGlobalModel.UpdateDaohengHero(value);
		} else {
			Alert.Show(action.msg, string.Empty, 1, null, null);
		}
	}

	public void DoEatAllFoodRequest(ASObject obj) {
		this.mSocketManager.PushMessage(27, 4, obj);
	}

	public List<DaoHengHeroValue> DaoHengHeroVO {
		get { return mDaoHangHeroVO; }
	}

	/// <summary>
	/// Re-reads GlobalModel on each call and resets every entry's is_on to 0, then sets it to 1 if
	/// a hero with the same hero_id has is_on 2. Only entries with is_have 1 are returned, sorted;
	/// the flags are written into the shared entries themselves.
	/// </summary>
	public List<DaoHengHeroValue> GetHaveHero() {
		List<DaoHengHeroValue> temp = new List<DaoHengHeroValue> ();
		mDaoHangHeroVO = mGlobalModel.DaohengHeroes;
		foreach (DaoHengHeroValue value in mDaoHangHeroVO) {
			value.is_on = 0;
			foreach (HeroValue hero in mGlobalModel.Heroes) {
				if (value.hero_id == hero.hero_id && hero.is_on == 2) {
					value.is_on = 1;				
				}
			}
			if (value.is_have == 1) {
				temp.Add(value);
			}
		}
		temp.Sort (DaoHengValueComparer.Instance);
		return temp;
	}

	public List<DaoHengFood> DaoHengFood {
		get { return mDaoHengFood; }
		set { mDaoHengFood = value; }
	}

	/// <summary>
	/// Removes the first food with this id and does nothing if none matches; num is zeroed first so
	/// anyone still holding that object sees it as used up.
	/// </summary>
	public void RemoveDaoHengFood(int tid) {		
		for (var i=0; i<mDaoHengFood.Count; i++) {
			if (mDaoHengFood [i].id == tid) {
				mDaoHengFood[i].num = 0;
				mDaoHengFood.RemoveAt (i);
				break;
			}
		}
	}

	public int Game {
		get { return mGame; }
		set { mGame = value; }
	}
}
