/*
 * Runs the boss-battle screen. On start it lays out the panels against the real screen height,
 * asks the model for the boss state and subscribes to the model's events. Every boss state the
 * model pushes, from a plain fetch or after an attack, is stored in mData and redrawn by
 * CommitData, which picks the attack view or the timer/killer view by open_flag. Live HP pushes
 * update the bar and queue floating damage texts through a 30-slot ring that OnGetBossHP writes
 * and CreateBossHpFloat reads. A one-second timer counts left_time down, and OnDestroy undoes the
 * subscriptions, the timer and the model's AutoFlag.
 */
using System;
using UnityEngine;

public class BossBattleController : UIAutoCommitBehaviour
{
	protected DangerPopupController mDangerPopup;
	private UIButton mBtnDanger;
	private UIButton mBtnClose;
	private BossBattleAttack mAttack;
	private BossBattleTimeKiller mTimeAndKiller;
	private Transform mNameTab;
	private UIButton mBtnAttack;
	private BossBattleFinishReward mBossBattleFinishReward;
	private Transform mBoss;
	private UITexture mBody;
	private UILabel mLblBossHP;
	private UILabel mLblBossDesc;
	private UILabel mLblBossName;
	private UILabel mLblBossLevel;
	private UILabel mLblName;
	private Transform mPnlHP;
	private UILabel mLblHPName;
	private UILabel mLblHPLevel;
	private UILabel mLblHPLeftTime;
	private UISprite mProgressBg;
	private UISprite mProgress;

	/// <summary>
	/// Last boss state from the model: CommitData redraws from it, and TimeHandler decrements its
	/// left_time in place.
	/// </summary>
	protected BossBattleModel mBossBattleModel;
	protected BossBattleVO mData;

	protected Transform mFloat;
	/// <summary>
	/// mCount is the write cursor and mIndex the read cursor over mNameStr and mKillHpStr; both
	/// stay in 1..29 and index with their value minus 1.
	/// </summary>
	protected int mCount = 0;
	protected int mIndex = 0;
	protected string[] mNameStr = new string[30];
	protected string[] mKillHpStr = new string[30];

	protected override void Start ()
	{
		Init ();

		mBossBattleModel = ModelManager.GetModel<BossBattleModel> ();
		mBossBattleModel.DoGetBossBattleRequest ();
		mBossBattleModel.AddObserver ("getBossBattleResult", OnGetBossBattleResult);
		mBossBattleModel.AddObserver ("getTopTenResult", OnGetTopTenResult);
		mBossBattleModel.AddObserver ("attackBoss", OnAttackBoss);
		mBossBattleModel.AddObserver ("getBossHP", OnGetBossHP);
		mBossBattleModel.AddObserver ("getBossReward", OnGetBossReward);

		base.Start ();
	}

	protected void Init ()
	{
		//背景
		UITexture background = UnityHelper.Get<UITexture> (transform, "Background");
		// The background covers the real screen height but never less than 960, and is anchored
		// half a screen down.
		background.height = Mathf.Max ((int)Config.RealHeight, 960);
		background.transform.localPosition = new Vector3 (0f, -Config.RealHeight / 2f, 0f);

		Transform border = UnityHelper.Get<Transform> (transform, "Border");
		mLblName = UnityHelper.GetLabel (border, "Button/LabelBossName");
		border.transform.localPosition = new Vector3 (0f, -106);

		SubUserInfoController.Show (transform, 32, -68);

		//底部
		Transform bottom = UnityHelper.Get<Transform> (transform, "Bottom");
		bottom.localPosition = new Vector3 (0f, -Config.RealHeight + 100f, 0f);

		mAttack = UnityHelper.Get<BossBattleAttack> (bottom, "Attack");
		mTimeAndKiller = UnityHelper.Get<BossBattleTimeKiller> (bottom, "TimeAndKiller");
		mDangerPopup = UnityHelper.Get<DangerPopupController> (transform, "DangerPopup");
		mDangerPopup.transform.localPosition = Vector3.zero;

		//boss
		mBoss = UnityHelper.Get<Transform> (transform, "Boss");
		mBoss.localPosition = new Vector3 (0f, -Config.RealHeight / 2f, 0f);

		mBody = UnityHelper.Get<UITexture> (mBoss, "Body");
		// The boss body moves 20 units up over 1.5 s; switching the started tween to ping-pong
		// makes it bob back and forth instead of stopping.
		TweenPosition.Begin (mBody.gameObject, 1.5f, new Vector3 (mBody.transform.localPosition.x, mBody.transform.localPosition.y + 20f, 0));
		TweenPosition pos = mBody.GetComponent<TweenPosition> ();
		pos.style = UITweener.Style.PingPong;
		pos.method = UITweener.Method.EaseInOut;

		mPnlHP = UnityHelper.Get<Transform> (border, "HPpnl");
		mLblBossHP = UnityHelper.GetLabel (border, "HPpnl/ProgressBg/Label");
		mLblHPName = UnityHelper.GetLabel (border, "HPpnl/Name");
		mLblHPLevel = UnityHelper.GetLabel (border, "HPpnl/Level/Label");
		mLblHPLeftTime = UnityHelper.GetLabel (border, "HPpnl/LabelTime");

		mNameTab = UnityHelper.Get<Transform> (bottom, "NameTab");
		mLblBossDesc = UnityHelper.GetLabel (bottom, "NameTab/LabelDesc");
		mLblBossName = UnityHelper.GetLabel (bottom, "NameTab/LabelName");
		mLblBossLevel = UnityHelper.GetLabel (bottom, "NameTab/LabelLevel");

		mBossBattleFinishReward = UnityHelper.Get<BossBattleFinishReward> (transform, "BossBattleFinish");
		mBossBattleFinishReward.transform.localPosition = new Vector3 (0, -Config.RealHeight / 2f);

		mBtnDanger = UnityHelper.GetButton (border, "Button/BtnDanger");
		EventDelegate.Add (mBtnDanger.onClick, OnClickDanger);

		mBtnAttack = UnityHelper.GetButton (bottom, "BtnAttack");
		EventDelegate.Add (mBtnAttack.onClick, OnClickAttack);

		mBtnClose = UnityHelper.GetButton (border, "Button/BtnClose");
		EventDelegate.Add (mBtnClose.onClick, OnClickClose);

		mProgressBg = UnityHelper.GetSprite (mPnlHP, "ProgressBg");
		mProgressBg.MakePixelPerfect ();
		mProgress = UnityHelper.GetSprite (mProgressBg, "Progress");
		mProgress.MakePixelPerfect ();

		mFloat = UnityHelper.Get<Transform> (transform, "Float");
		mFloat.gameObject.SetActive (true);
		mFloat.transform.localPosition = new Vector3 (0f, -Config.RealHeight / 2f);
	}

	protected void OnClickClose ()
	{
		ModuleManager.Show ("Activity");
	}

	/// <summary>
	/// Clearing AutoFlag means a later attack result is not treated as an auto-attack reward unless
	/// the model sets the flag again.
	/// </summary>
	void OnDestroy ()
	{
		if (mBossBattleModel != null) {
			mBossBattleModel.RemoveObserver ("getBossBattleResult", OnGetBossBattleResult);
			mBossBattleModel.RemoveObserver ("getTopTenResult", OnGetTopTenResult);
			mBossBattleModel.RemoveObserver ("attackBoss", OnAttackBoss);
			mBossBattleModel.RemoveObserver ("getBossHP", OnGetBossHP);
			mBossBattleModel.RemoveObserver ("getBossReward", OnGetBossReward);
			UpdateManager.GetInstance ().RemoveTimerHandler (TimeHandler);
			mBossBattleModel.AutoFlag = 0;
		}
	}

	/// <summary>
	/// At the end of the fight, shows the result panel with the model's reward data, destroys the
	/// floating texts left under mFloat and fetches the boss state again so the main view is
	/// redrawn. childCount is read once, and Unity defers Destroy to the end of the frame, so
	/// GetChild indices stay valid during the loop.
	/// </summary>
	protected void OnGetBossReward (object data)
	{
		mBossBattleFinishReward.gameObject.SetActive (true);
		mBossBattleFinishReward.Data = data;
		mBossBattleFinishReward.InvalidNow ();
		for (int i = mFloat.childCount, iNum = 0; iNum < i; iNum++) {	
			Transform trans = mFloat.GetChild (iNum);
			GameObject.Destroy (trans.gameObject);
		}
		mBossBattleModel.DoGetBossBattleRequest ();
	}

	protected void OnGetBossBattleResult (object data)
	{
		mData = (BossBattleVO)data;
		InvalidNow ();
	}

	/// <summary>
	/// CommitData hides the attack panel and HP panel and shows the boss-name label again, so after
	/// each commit the view is pre-attack until this runs.
	/// </summary>
	protected void OnClickAttack ()
	{
		mAttack.gameObject.SetActive (true);
		mAttack.Data = mData;
		mAttack.InvalidNow ();
		mPnlHP.gameObject.SetActive (true);
		mLblName.gameObject.SetActive (false);
		mBtnAttack.gameObject.SetActive (false);
	}

	/// <summary>
	/// Arrives when the model routed a boss-state reply as an attack result. AutoFlag is 1 only
	/// after the model got an attack-cooldown push with silver and prestige. The notice fires 2.5 s
	/// later and reads the model's values at that time. Clearing the flag limits the notice to one
	/// per push. If the battle is still open, the attack view is reopened.
	/// </summary>
	protected void OnAttackBoss (object data)
	{
		mData = (BossBattleVO)data;
		InvalidNow ();
		if (mBossBattleModel.AutoFlag == 1) {
			UIDelayCall.Begin (mBoss.gameObject, 2.5f, delegate() {
				LabelAlert.Show ("獲得了" + mBossBattleModel.Silver + "銀幣、" + mBossBattleModel.Prestige + "威望");
			});
		}
		mBossBattleModel.AutoFlag = 0;
		if (mData.open_flag == 1) {
			OnClickAttack ();
		}
	}

	protected virtual void OnClickDanger ()
	{
		mDangerPopup.gameObject.SetActive (true);
		mBossBattleModel.DoGetTopTenRequest ();
	}

	protected void OnGetTopTenResult (object data)
	{
		mDangerPopup.Data = data;
		mDangerPopup.InvalidNow ();
	}

	/// <summary>
	/// Hides every mode-dependent panel first. It then shows the attack button and starts the
	/// countdown when open_flag is 1 and left_time is positive. Otherwise it shows the timer/killer
	/// panel and the name tab. The HP panel is hidden on every commit.
	/// </summary>
	protected override void CommitData ()
	{
		if (mData != null) {
			mBtnAttack.gameObject.SetActive (false);
			mTimeAndKiller.gameObject.SetActive (false);
			mAttack.gameObject.SetActive (false);
			mDangerPopup.gameObject.SetActive (false);
			mNameTab.gameObject.SetActive (false);
			if (mData.open_flag == 1) {
				mBtnAttack.gameObject.SetActive (true);
				// Removing the handler before re-adding it stops a repeated commit from leaving an
				// earlier registration running next to the new one.
				UpdateManager.GetInstance ().RemoveTimerHandler (TimeHandler);
				if (mData.left_time > 0) {
					UpdateManager.GetInstance ().AddTimerHandler (TimeHandler, 1, -1);
				}
			} else {
				mTimeAndKiller.gameObject.SetActive (true);
				mNameTab.gameObject.SetActive (true);
				mTimeAndKiller.Data = mData;
				mTimeAndKiller.InvalidNow ();
			}
			mBody.mainTexture = AssetManager.Load<Texture> (AssetURI.GetHeroPath (XmlModel.Get<XmlHero> (mData.boss_id).body_img));
			mLblName.text = XmlModel.Get<XmlHero> (mData.boss_id).name;
			mLblName.MakePixelPerfect ();
			mLblBossHP.text = mData.boss_hp + "/" + mData.max_boss_hp;
			mLblBossHP.MakePixelPerfect ();
			mLblBossDesc.text = XmlModel.Get<XmlHero> (mData.boss_id).info;
			mLblBossDesc.MakePixelPerfect ();
			mLblBossName.text = XmlModel.Get<XmlHero> (mData.boss_id).name;
			mLblBossName.MakePixelPerfect ();
			mLblHPName.text = mLblBossName.text;
			mLblHPName.MakePixelPerfect ();
			mLblBossLevel.text = mData.level.ToString ();
			mLblBossLevel.MakePixelPerfect ();
			mLblHPLevel.text = mLblBossLevel.text;
			mLblHPLevel.MakePixelPerfect ();
			mLblHPLeftTime.text = SetLeftTime (mData.left_time);
			mLblHPLeftTime.MakePixelPerfect ();
			mPnlHP.gameObject.SetActive (false);
			// The bar width follows the remaining HP: 750 of 1000 on a 400-wide background gives
			// 300.
			float percent = (float)mData.boss_hp / (float)mData.max_boss_hp;
			mProgress.width = (int)(percent * mProgressBg.width);
		}
	}

	/// <summary>
	/// Decrements mData.left_time itself, so later commits see the counted-down value until the
	/// next server state replaces mData. It unregisters itself once the time reaches zero.
	/// </summary>
	private void TimeHandler ()
	{
		mData.left_time--;
		mLblHPLeftTime.text = SetLeftTime (mData.left_time);
		mLblHPLeftTime.MakePixelPerfect ();
		if (mData.left_time <= 0) {
			UpdateManager.GetInstance ().RemoveTimerHandler (TimeHandler);
		}
	}

	/// <summary>
	/// Updates boss_hp and the bar at once, stores the hitter's nickname and damage in the next
	/// ring slot, and schedules one float two seconds later. After 29 the cursor wraps straight to
	/// 1, so only slots 0 to 28 are written; the 30th push lands in slot 0.
	/// </summary>
	protected void OnGetBossHP (object data)
	{
		mCount++;
		if (mCount == 30) {
			mCount = 1;
		}
		ASObject obj = (ASObject)data;
		int hp = (int)obj ["hp"];
		mData.boss_hp = hp;
		mLblBossHP.text = mData.boss_hp + "/" + mData.max_boss_hp;
		mLblBossHP.MakePixelPerfect ();
		float percent = (float)mData.boss_hp / (float)mData.max_boss_hp;
		mProgress.width = (int)(percent * mProgressBg.width);

		mNameStr [mCount - 1] = (string)obj ["nickname"];
		mKillHpStr [mCount - 1] = ((int)obj ["kill_hp"]).ToString ();
		UIDelayCall.Begin (gameObject, 2f, CreateBossHpFloat);
	}

	/// <summary>
	/// mIndex wraps exactly like mCount, so the nth call reads the slot of the nth push, as long as
	/// the delayed calls run in the order they were scheduled. The damage shows in red with the
	/// name in white below it, at a random spot, both rising.
	/// </summary>
	private void CreateBossHpFloat ()
	{
		mIndex++;
		if (mIndex == 30) {
			mIndex = 1;
		}
		int x = UnityEngine.Random.Range (-200, 200);
		int y = UnityEngine.Random.Range (-100, 300);
		FloatText.show (mKillHpStr [mIndex - 1], 60, "[ff0000]", x, y, x, y + 100, 0.5f, 34, true, FloatText.SCALE, mFloat);
		FloatText.show (mNameStr [mIndex - 1], 30, "[ffffff]", x, y - 60, x, y + 23, 0.5f, 34, true, FloatText.SCALE, mFloat);
	}

	/// <summary>
	/// Formats seconds as hh:mm:ss with zero padding: 3725 gives "01:02:05". Hours are not capped,
	/// so 100 hours or more prints three hour digits.
	/// </summary>
	private string SetLeftTime (int time)
	{
		int hours = (int)time / 3600;
		int minutes = time / 60 % 60;
		int seconds = time % 60;
		string str = string.Empty;
		if (hours < 10) {
			str += "0";
		}
		str = str + hours + ":";
		if (minutes < 10) {
			str += "0";
		}
		str = str + minutes + ":";
		if (seconds < 10) {
			str += "0";
		}
		str += seconds;
		return str;
	}
}
