/*
 * Client side of the boss-battle protocol: the constructor binds socket replies to handlers, the
 * Do methods push requests, and the handlers turn replies into observer events. Two request
 * families share most handlers, so replies from either family raise the same event names.
 * battleFlag decides whether the next boss-state reply is reported as a plain fetch or as an
 * attack result. A completed battle start or an attack-cooldown push sets it, and one reply clears
 * it. Silver, Prestige and AutoFlag keep the last cooldown push for the controller's reward
 * notice.
 */
using System.Collections.Generic;

public class BossBattleModel:Model
{
	SocketManager mSocketManager;
	/// <summary>
	/// 0 sends the next boss-state reply out as "getBossBattleResult" and 1 sends it as
	/// "attackBoss"; OnGetBossBattle sets it back to 0 after routing.
	/// </summary>
	private int battleFlag = 0;
	private BattleModel mBattleModel;
	private int mSilver;
	private int mPrestige;
	/// <summary>
	/// The cooldown push sets this to 1; the controller clears it after showing the notice or when
	/// it is destroyed.
	/// </summary>
	private int mAutoFlag = 0;


	public BossBattleModel()
	{
		mSocketManager = SocketManager.GetInstance ();
		mBattleModel = ModelManager.GetModel<BattleModel> ();

		// The Do methods below send with these same number pairs.
		mSocketManager.RegisterCallback (17, 1, OnGetBossBattle);
		mSocketManager.RegisterCallback (17, 2, OnInspirProc);
		mSocketManager.RegisterCallback (17, 3, OnDecInspireCold);
		mSocketManager.RegisterCallback (17, 5, OnDecCold);
		mSocketManager.RegisterCallback (17, 6, OnAutoAttack);
		mSocketManager.RegisterCallback (17, 7, OnStopAutoAttack);
		mSocketManager.RegisterCallback (17, 8, OnGetTopTen);
		mSocketManager.RegisterCallback (130, 2, OnGetBossHP);
		mSocketManager.RegisterCallback (100, 105, OnGetBossReward);
		mSocketManager.RegisterCallback (100, 106, OnGetAttackColdTime);

		mSocketManager.RegisterCallback (18, 1, OnGetBossBattle);
		mSocketManager.RegisterCallback (18, 2, OnInspirProc);
		mSocketManager.RegisterCallback (18, 3, OnDecInspireCold);
		mSocketManager.RegisterCallback (18, 5, OnDecCold);
		mSocketManager.RegisterCallback (18, 6, OnAutoAttack);
		mSocketManager.RegisterCallback (18, 7, OnStopAutoAttack);
		mSocketManager.RegisterCallback (18, 8, OnGetTopTen);
		mSocketManager.RegisterCallback (18, 9, OnWishProc);
		mSocketManager.RegisterCallback (100, 107, OnGetDiaodaHP);
		mSocketManager.RegisterCallback (100, 108, OnGetDiaodaBossReward);
		mSocketManager.RegisterCallback (100, 109, OnGetDiaodaAttackColdTime);
	}

	public int Silver {
		get { return mSilver; }
	}

	public int Prestige {
		get { return mPrestige; }
	}

	public int AutoFlag {
		get { return mAutoFlag; }
		set { mAutoFlag = value; }
	}

	/// <summary>
	/// After an attack the flag is 1, so exactly one reply goes out as "attackBoss", and later
	/// fetches are plain results again.
	/// </summary>
	private void OnGetBossBattle (ASObject response, ASObject request)
	{
		if (ActionResult.Check (response ["actionResult"])) {
			BossBattleVO data = ObjectHelper.Get<BossBattleVO> (response ["bossInfo"]);
			if (battleFlag == 0) {
				NotifyAnObserver ("getBossBattleResult", data);
			} else {
				NotifyAnObserver ("attackBoss", data);
				battleFlag = 0;
			}
		}
	}

	public void DoGetBossBattleRequest ()
	{
		mSocketManager.PushMessage (17, 1, null);
	}

	public void DoGetDiaodaRequest ()
	{
		mSocketManager.PushMessage (18, 1, null);
	}

	/// <summary>
	/// A successful inspire shows the outcome and forwards suc_flag and coldtime; a failure whose
	/// status is 0 shows the server's message instead.
	/// </summary>
	private void OnInspirProc (ASObject response, ASObject request)
	{
		ActionResult result = ObjectHelper.Get<ActionResult> (response ["actionResult"]);
		if (ActionResult.Check (response ["actionResult"], false)) {
			int flag = (int)response ["suc_flag"];
			if (flag == 1) {
				LabelAlert.Show ("主人好棒，鼓舞成功，傷害提升5%");
			} else {
				LabelAlert.Show ("主人不給力啊，鼓舞未起效果");
			}
			int coldtime = (int)response ["coldtime"];
			ASObject obj = new ASObject ();
			obj ["suc_flag"] = flag;
			obj ["coldtime"] = coldtime;
			NotifyAnObserver ("inspirProcResult", obj);
		} else if (result.status == 0) {
			LabelAlert.Show (result.msg);
		}
	}

	public void DoInspirProcRequest (ASObject obj)
	{
		mSocketManager.PushMessage (17, 2, obj);
	}

	public void DoDiaodaInspirProcRequest (ASObject obj)
	{
		mSocketManager.PushMessage (18, 2, obj);
	}

	private void OnDecInspireCold (ASObject response, ASObject request)
	{
		if (ActionResult.Check (response ["actionResult"])) {
		}
	}

	public void DoInspirProcColdRequest ()
	{
		mSocketManager.PushMessage (17, 3);
	}

	public void DoDiaodaInspirProcColdRequest ()
	{
		mSocketManager.PushMessage (18, 3);
	}

	/// <summary>
	/// The listeners added in DoAttackBossRequest last for one outcome: they are removed on the
	/// first BattleStart, then the flag is set and the state is refetched so the reply arrives as
	/// "attackBoss".
	/// </summary>
	private void OnAttackBoss (object data)
	{
		mBattleModel.RemoveObserver ("BattleStart", OnAttackBoss);
		mBattleModel.RemoveObserver ("BattleError", OnAttackError);
		battleFlag = 1;
		DoGetBossBattleRequest ();
	}

	private void OnDiaodaAttackBoss (object data)
	{
		mBattleModel.RemoveObserver ("BattleStart", OnDiaodaAttackBoss);
		mBattleModel.RemoveObserver ("BattleError", OnAttackError);
		battleFlag = 1;
		DoGetDiaodaRequest ();
	}

	/// <summary>
	/// Both attack kinds share this handler, so it removes both BattleStart listeners along with
	/// itself.
	/// </summary>
	private void OnAttackError (object data)
	{
		mBattleModel.RemoveObserver ("BattleStart", OnAttackBoss);
		mBattleModel.RemoveObserver ("BattleStart", OnDiaodaAttackBoss);
		mBattleModel.RemoveObserver ("BattleError", OnAttackError);
	}

	/// <summary>
	/// The listeners are attached before the battle is started, so its first outcome reaches them.
	/// </summary>
	public void DoAttackBossRequest ()
	{
		mBattleModel.AddObserver ("BattleStart", OnAttackBoss);
		mBattleModel.AddObserver ("BattleError", OnAttackError);
		mBattleModel.StartBossBattle ();
	}

	public void DoDiaodaAttackBossRequest ()
	{
		mBattleModel.AddObserver ("BattleStart", OnDiaodaAttackBoss);
		mBattleModel.AddObserver ("BattleError", OnAttackError);
		mBattleModel.StartDiaodaBattle ();
	}

	private void OnDecCold (ASObject response, ASObject request)
	{
		if (ActionResult.Check (response, true)) {
			NotifyAnObserver ("decColdResult", null);
		}
	}

	public void DoDecColdRequest ()
	{
		mSocketManager.PushMessage (17, 5);
	}

	public void DoDiaodaDecColdRequest ()
	{
		mSocketManager.PushMessage (18, 5);
	}

	private void OnAutoAttack (ASObject response, ASObject request)
	{
		if (ActionResult.Check (response, true)) {
			NotifyAnObserver ("autoAttackResult", null);
		}
	}

	public void DoAutoAttackRequest ()
	{
		mSocketManager.PushMessage (17, 6);
	}

	public void DoDiaodaAutoAttackRequest ()
	{
		mSocketManager.PushMessage (18, 6);
	}

	private void OnStopAutoAttack (ASObject response, ASObject request)
	{
		if (ActionResult.Check (response, true)) {
			NotifyAnObserver ("stopAutoAttackResult", null);
		}
	}

	public void DoStopAutoAttackRequest ()
	{
		mSocketManager.PushMessage (17, 7);
	}

	public void DoDiaodaStopAutoAttackRequest ()
	{
		mSocketManager.PushMessage (18, 7);
	}

	/// <summary>
	/// Rank follows list order: entry 0 gets rank 1 and entry 9 gets rank 10.
	/// </summary>
	private void OnGetTopTen (ASObject response, ASObject request)
	{
		if (ActionResult.Check (response ["actionResult"])) {
			List<BossBattleTopListVO> data = ObjectHelper.Get<List<BossBattleTopListVO>> (response ["listvo"]);
			for (int i=0; i<data.Count; i++) {
				(data [i]).rank = i + 1;
			}
			NotifyAnObserver ("getTopTenResult", data);
		}
	}

	public void DoGetTopTenRequest ()
	{
		mSocketManager.PushMessage (17, 8);
	}

	public void DoDiaodaGetTopTenRequest ()
	{
		mSocketManager.PushMessage (18, 8);
	}


	/// <summary>
	/// Forwards the whole reply, from which the controller reads hp, nickname and kill_hp; the
	/// other family's HP handler forwards only hp.
	/// </summary>
	private void OnGetBossHP (ASObject response, ASObject request)
	{
		NotifyAnObserver ("getBossHP", response);
	}

	private void OnGetDiaodaHP (ASObject response, ASObject request)
	{
		int hp = (int)response ["hp"];
		NotifyAnObserver ("getDiaodaHP", hp);
	}

	/// <summary>
	/// Builds a type 0 result with a reward list. The other family's version builds type 1 with
	/// wish_proc and no list, and the result panel branches on that type.
	/// </summary>
	private void OnGetBossReward (ASObject response, ASObject request)
	{
		BossBattleNormalRewardVO data = new BossBattleNormalRewardVO ();
		data.type = 0;
		data.kill_name = (string)response ["kill_name"];
		data.hurt_hp = (int)response ["hurt_hp"];
		data.order_num = (int)response ["order_num"];
		data.reward = ObjectHelper.Get<List<ResourceValue>> (response ["reward"]);
		NotifyAnObserver ("getBossReward", data);
	}

	private void OnGetDiaodaBossReward (ASObject response, ASObject request)
	{
		BossBattleNormalRewardVO data = new BossBattleNormalRewardVO ();
		data.type = 1;
		data.kill_name = (string)response ["kill_name"];
		data.hurt_hp = (int)response ["hurt_hp"];
		data.order_num = (int)response ["order_num"];
		data.wish_proc = (int)response ["wish_proc"];
		NotifyAnObserver ("getDiaodaBossReward", data);
	}

	/// <summary>
	/// Records silver and prestige for the notice and refetches with both flags set, so the reply
	/// is reported as "attackBoss" and the controller shows the notice.
	/// </summary>
	private void OnGetAttackColdTime (ASObject response, ASObject request)
	{
		battleFlag = 1;
		mAutoFlag = 1;
		mSilver = (int)response ["silver"];
		mPrestige = (int)response ["prestige"];
		DoGetBossBattleRequest ();
	}

	private void OnGetDiaodaAttackColdTime (ASObject response, ASObject request)
	{
		battleFlag = 1;
		DoGetDiaodaRequest ();
	}
	//貂蟬
	private void OnWishProc (ASObject response, ASObject request)
	{
		// The first reward entry picks the message: silver or gold get a text alert, and any other
		// type shows the whole list in a popup. The event then makes the result panel lower its
		// wish count.
		if (ActionResult.Check (response ["actionResult"])) {
			List<ResourceValue> data = ObjectHelper.Get <List<ResourceValue>> (response ["rewardvo"]);
			if (data [0].ctype == "silver") {
				Alert.Show ("恭喜你獲得銀幣" + data [0].num);
			} else if (data [0].ctype == "gold") {
				Alert.Show ("恭喜你獲得金判" + data [0].num);
			} else {
				RewardPopup.Show (data, null);
			}
			NotifyAnObserver ("wishProcResult", null);
		}
	}

	public void DoWishProcRequest (ASObject obj)
	{
		mSocketManager.PushMessage (18, 9, obj);
	}
}
