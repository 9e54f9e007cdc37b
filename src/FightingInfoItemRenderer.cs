/*
 * Row renderer for the battle history list. Start creates a goods item child and caches the
 * labels, and CommitData fills them from one FightingBattleVO. The portrait, level and name come
 * from the current user, not from the row's data. The time, result sprite and reward lines come
 * from the battle. The row's button asks ReportModel for the report keyed by the battle's key.
 */
using UnityEngine;

public class FightingInfoItemRenderer : UIItemRenderer {

	private UIGoodsItemRenderer mItemRender;
	private UILabel mLevel;
	private UILabel mName;
	private UILabel mRound;
	private UISprite mResults;
	private UIButton mButton;
	private UILabel mLblReward;

	protected override void Start ()
	{
		GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
		GameObject gameObject = Object.Instantiate(go)as GameObject;
		gameObject.transform.parent = this.gameObject.transform;
		// The goods icon sits at a fixed offset inside the row and its own Name label is hidden;
		// the row's separate Name label under Player shows the nickname.
		gameObject.transform.localPosition = new Vector3 (-222f, -80f, 0);
		gameObject.transform.localScale = Vector3.one;
		mItemRender = gameObject.GetComponent<UIGoodsItemRenderer> ();
		UILabel label = UnityHelper.GetLabel(mItemRender, "Name");
		label.gameObject.SetActive(false);
		Transform trans = UnityHelper.Get<Transform> (transform, "Player");
		mLevel = UnityHelper.Get<UILabel> (trans, "LabelLevel");
		mName = UnityHelper.Get<UILabel> (trans, "Name");
		mRound = UnityHelper.Get<UILabel> (trans, "Match");
		mResults = UnityHelper.Get<UISprite> (transform, "Results");
		mButton = UnityHelper.Get<UIButton> (transform, "Button");
		EventDelegate.Add (mButton.onClick, new EventDelegate.Callback (OnClickButton));
		mLblReward = UnityHelper.GetLabel (transform, "LabelReward");
		base.Start ();
	}

	private void OnClickButton ()
	{
		AudioManager.PlayButtonSound ();
		ReportModel report = ModelManager.GetModel<ReportModel>();
		FightingBattleVO vo = (FightingBattleVO)mData;
		report.DoReport(vo.key);
	}

	protected override void CommitData ()
	{
		UserValue mRole = GlobalModel.GetUser ();
		FightingBattleVO vo = (FightingBattleVO)mData;
		ResourceValue heroValue = new ResourceValue ();
		heroValue.id = mRole.hero_id;
		heroValue.ctype = "hero";
		mItemRender.Data = heroValue.ToValue ();
		mLevel.text = mRole.level.ToString();
		mLevel.MakePixelPerfect ();
		mName.text = mRole.nickname;
		mName.MakePixelPerfect ();
		// Appends ":00" to the time value, so a time of 20 shows as "20:00".
		mRound.text = vo.time + ":00";
		mRound.MakePixelPerfect ();
		string str = string.Empty;
		// Any win value other than 1 is shown as a loss, with the lose sprite and the minus
		// prefix.
		if (vo.win == 1) {
			str = "[006000]+";
			mResults.spriteName = "win";
		} else {		
			str = "[ff0000]-";
			mResults.spriteName = "lose";
		}
		mResults.MakePixelPerfect ();
		string award = string.Empty;
		// Builds one line per award, each led by the prefix chosen above. For a win with awards of
		// type 3 num 5 and type 9 num 100, this gives two lines ending in "+3 X5" and "+9 X100".
		// An empty award list leaves the label blank.
		for (int i = 0; i < vo.award.Count; i++) 
		{			
			award += str + vo.award[i].type + " X" + vo.award[i].num + "\n";
		}
		mLblReward.text = award;
		mLblReward.MakePixelPerfect ();
	}
}
