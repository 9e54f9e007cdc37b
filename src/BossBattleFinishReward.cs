/*
 * Shows the end-of-fight result panel for whatever was set through Data. Killer name, rank and
 * damage are always filled. After that comes either the reward rows (type 0) or the wish section
 * (any other type). Each of the three wish sprites sends a wish request with its own fixed id. The
 * model's "wishProcResult" event then lowers the remaining count, shown against the maximum
 * captured at commit. Return only hides the panel, so the same instance shows later results.
 */
using UnityEngine;

public class BossBattleFinishReward : UIAutoCommitBehaviour
{
	private UILabel mLblName;
	private UILabel mLblRank;
	private UILabel mLblAttack;
	private UIButton mBtnReturn;
	private UISprite mSpecialRewardE;
	private UISprite mSpecialRewardH;
	private UISprite mSpecialRewardM;
	private UILabel mLblTimes;
	private Transform mNormal;
	private Transform mSpecial;
	private UILabel mLblRewardP;
	private UILabel mLblP;
	private UILabel mLblRewardS;
	private UILabel mLblS;
	private UIGrid mGrid;
	private Transform mRewardG;
	private UILabel mLblRewardG;
	private UILabel mLblG;
	private UISprite mImgTab;

	private BossBattleNormalRewardVO mData;
	private BossBattleModel mBossBattleModel;
	/// <summary>
	/// Wish count captured at commit and used as the denominator of the remaining/max label;
	/// arriving results don't change it.
	/// </summary>
	private int mMaxWish;

	protected override void Start ()
	{
		UISprite background = UnityHelper.GetSprite (transform, "Background");
		background.height = (int)Config.RealHeight;

		mBossBattleModel = ModelManager.GetModel<BossBattleModel> ();
		mBossBattleModel.AddObserver ("wishProcResult", OnWishProcResult);

		mLblName = UnityHelper.GetLabel (transform, "Bg/Result/LabelResultPalyer/Label");
		mLblRank = UnityHelper.GetLabel (transform, "Bg/Result/LabelResulRank/Label");
		mLblAttack = UnityHelper.GetLabel (transform, "Bg/Result/LabelResulAttack/Label");

		mNormal = UnityHelper.Get<Transform> (transform, "Bg/RewardNormal");
		mGrid = UnityHelper.Get<UIGrid> (mNormal, "Grid");
		mLblRewardP = UnityHelper.GetLabel (mGrid, "RewardP/LabelRewardP");
		mLblP = UnityHelper.GetLabel (mLblRewardP, "Label");
		mLblRewardS = UnityHelper.GetLabel (mGrid, "RewardS/LabelRewardS");
		mLblS = UnityHelper.GetLabel (mLblRewardS, "Label");
		mRewardG = UnityHelper.Get<Transform> (mGrid, "RewardG");
		mLblRewardG = UnityHelper.GetLabel (mRewardG, "LabelRewardG");
		mLblG = UnityHelper.GetLabel (mLblRewardG, "Label");

		mSpecial = UnityHelper.Get<Transform> (transform, "Bg/RewardSpecial");
		mLblTimes = UnityHelper.GetLabel (mSpecial, "LabelTimes");

		mSpecialRewardE = UnityHelper.GetSprite (mSpecial, "SpecialReward/SpecialRewardE");
		UIEventListener.Get (mSpecialRewardE.gameObject).onClick = (g) => {
			ASObject obj = new ASObject ();
			obj ["wish_id"] = 890003;
			mBossBattleModel.DoWishProcRequest (obj);
		};

		mSpecialRewardH = UnityHelper.GetSprite (mSpecial, "SpecialReward/SpecialRewardH");
		UIEventListener.Get (mSpecialRewardH.gameObject).onClick = (g) => {
			ASObject obj = new ASObject ();
			obj ["wish_id"] = 890002;
			mBossBattleModel.DoWishProcRequest (obj);
		};

		mSpecialRewardM = UnityHelper.GetSprite (mSpecial, "SpecialReward/SpecialRewardM");
		UIEventListener.Get (mSpecialRewardM.gameObject).onClick = (g) => {
			ASObject obj = new ASObject ();
			obj ["wish_id"] = 890004;
			mBossBattleModel.DoWishProcRequest (obj);
		};

		mBtnReturn = UnityHelper.GetButton (transform, "BtnReturn");
		EventDelegate.Add (mBtnReturn.onClick, OnClickReturn);
		mImgTab = UnityHelper.GetSprite (mNormal, "Tab");

		base.Start ();
	}

	void OnDestroy ()
	{
		if (mBossBattleModel != null) {
			mBossBattleModel.RemoveObserver ("wishProcResult", OnWishProcResult);
		}
	}

	/// <summary>
	/// Lowers the remaining wishes but never below zero: with 3 at commit the label reads 3/3, 2/3,
	/// 1/3, then stays at 0/3. It reads mData, so it relies on Data having been set first.
	/// </summary>
	private void OnWishProcResult (object data)
	{
		if (mData.wish_proc > 0) {
			mData.wish_proc--;
		}
		mLblTimes.text = "許願次數：" + mData.wish_proc + "/" + mMaxWish;
	}

	private void OnClickReturn ()
	{
		AudioManager.PlayButtonSound ();
		gameObject.SetActive (false);
	}

	/// <summary>
	/// A value that is not a BossBattleNormalRewardVO becomes null, and CommitData then leaves the
	/// panel as it was.
	/// </summary>
	public object Data {
		set {
			mData = value as BossBattleNormalRewardVO;
		}
	}

	protected override void CommitData ()
	{
		if (mData != null) {
			mNormal.gameObject.SetActive (false);
			mSpecial.gameObject.SetActive (false);
			mLblName.color = ColorConfig.Purple;
			mLblName.text = mData.kill_name;
			mLblName.MakePixelPerfect ();
			mLblRank.text = mData.order_num.ToString ();
			mLblRank.MakePixelPerfect ();
			mLblAttack.text = mData.hurt_hp.ToString ();
			mLblAttack.MakePixelPerfect ();

			// Each reward entry fills the row whose ctype it matches. Unmatched types are skipped,
			// and a repeated type overwrites the earlier row. Each value label sits 30 units right
			// of its caption's width.
			if (mData.type == 0) {
				mNormal.gameObject.SetActive (true);
				for (int i = 0; i < mData.reward.Count; i++) {
					if ((mData.reward [i]).ctype == "silver") {
						mLblRewardS.text = "[ffff00]獲得銀幣：[-]";
						mLblRewardS.MakePixelPerfect ();
						mLblS.text = mData.reward [i].num.ToString ();
						mLblS.MakePixelPerfect ();
						mLblS.transform.localPosition = new Vector3 (mLblRewardS.width + 30, 0);

					}
					if ((mData.reward [i]).ctype == "prestige") {
						mLblRewardP.text = "[ffff00]獲得聲望：[-]";
						mLblRewardP.MakePixelPerfect ();
						mLblP.text = mData.reward [i].num.ToString ();
						mLblP.MakePixelPerfect ();
						mLblP.transform.localPosition = new Vector3 (mLblRewardP.width + 30, 0);
					}
					if ((mData.reward [i]).ctype == "gold") {
						mLblRewardG.text = "[ffff00]獲得金判：[-]";
						mLblRewardG.MakePixelPerfect ();
						mLblG.text = mData.reward [i].num.ToString ();
						mLblG.MakePixelPerfect ();
						mLblG.transform.localPosition = new Vector3 (mLblRewardG.width + 30, 0);
					}
				}
				// With three or more entries the tab is 120 high and the gold row shows; with
				// fewer it is 80 and the gold row is hidden. repositionNow re-lays out the grid
				// after that visibility change.
				mImgTab.height = mData.reward.Count >= 3 ? 120 : 80;
				mRewardG.gameObject.SetActive (mData.reward.Count >= 3);
				mGrid.repositionNow = true;
			} else {
				mSpecial.gameObject.SetActive (true);
				// The count at commit becomes the maximum, so the label starts full.
				mMaxWish = mData.wish_proc;
				mLblTimes.text = "許願次數：" + mData.wish_proc + "/" + mMaxWish;
			}
		}
	}
}
