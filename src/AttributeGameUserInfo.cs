/*
 * Fills a popup for an attribute-battle opponent and handles its confirm and cancel buttons. Start
 * looks up the labels, grid and buttons under the "Panel" child and wires the button handlers.
 * CommitData reads mData as an AttributeGameBattleInfoVO, writes its text fields, rebuilds one
 * item view per hero id and then scales the panel open. Fight forwards mData through onTrigger,
 * while cancel scales the panel shut before hiding it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttributeGameUserInfo : UIScriptBehaviour {
	private GameObject mPanel;
	private UILabel mNickname;
	private UILabel mAbility;
	private UILabel mFightLabel;

	/// <summary>
	/// 本关规则
	/// </summary>
	private UILabel mLblDesc;

	/// <summary>
	/// 鉴识点
	/// </summary>
	private UILabel mLblScore;
	private UIButton mFightButton;
	private UIGrid mGrid;
	private List<GameObject> mGame;

	public AttributeGameUserInfo() { 
	}

	protected override void Start() {
		// Every later lookup in Start is relative to mPanel, so this lookup must come first.
		mPanel = UnityHelper.GetObject (transform, "Panel");

		mNickname = UnityHelper.GetLabel (mPanel, "Nickname");
		mNickname.text = string.Empty;
		mNickname.MakePixelPerfect ();

		mAbility = UnityHelper.GetLabel (mPanel, "Ability/Label");
		mAbility.text = string.Empty;
		mAbility.MakePixelPerfect ();

		mFightLabel = UnityHelper.GetLabel (mPanel, "Confirm/Label");
		mFightLabel.text = "挑戰";
		mFightLabel.MakePixelPerfect ();

		mLblDesc = UnityHelper.GetLabel (mPanel, "LabelDesc");
		mLblDesc.text = string.Empty;
		mLblDesc.MakePixelPerfect ();

		mLblScore = UnityHelper.GetLabel (mPanel, "LabeScore");
		mLblScore.text = string.Empty;
		mLblScore.MakePixelPerfect ();

		mGrid = UnityHelper.Get<UIGrid> (mPanel, "Grid");
		mGame = new List<GameObject> ();

		mFightButton = UnityHelper.GetButton(mPanel, "Confirm");
		EventDelegate.Add (mFightButton.onClick, OnClickFight);

		UIButton cancel = UnityHelper.GetButton(mPanel, "Cancel");
		EventDelegate.Add (cancel.onClick, OnClickCancel);

		base.Start ();
	}

	private void OnClickFight()
	{
		// The current mData is passed on unchanged; this class does nothing else with the click.
		this.onTrigger (AttributeGameEventType.ON_CLICK_ATTRIBUTE_FIGHT, mData);
	}

	private void OnClickCancel()
	{
		TweenScale tween = TweenScale.Begin (mPanel, 0.15f, new Vector3 (0, 1, 1));
		tween.method = UITweener.Method.EaseOut;
		// The true flag registers the hide callback to run only once, so repeated cancels do not
		// pile up handlers.
		EventDelegate.Add (tween.onFinished, delegate {
			gameObject.SetActive(false);
		}, true);
	}

	public void Close()
	{
		// Unlike cancel, this hides at once without tweening and leaves the panel's scale as it
		// is.
		this.gameObject.SetActive (false);
	}

	protected override void CommitData ()
	{
		if (mData != null) {
			// A non-null mData of any other type throws here.
			AttributeGameBattleInfoVO vo = (AttributeGameBattleInfoVO)mData;
			string nickname = "Lv." + vo.level;
			// For example, level 5 gives "Lv.5" followed by the nickname wrapped in yellow colour
			// tags.
			nickname += " [ffff00]" + vo.nickName + "[-]";
			if(vo.family_name != string.Empty) {
				nickname += "[ff7100][" + vo.family_name + "][-]";
			}
			mNickname.text = nickname;
			mNickname.MakePixelPerfect();

			mAbility.text = vo.power.ToString();
			mAbility.MakePixelPerfect();

			// A rule other than 0, 1 or 2 leaves the previous description text in place.
			if(vo.rule == 0) {
				mLblDesc.text = string.Empty;
			}
			if(vo.rule == 1) {
				mLblDesc.text = "本關規則：雙方隨機一名英雄屬性雙倍";
			}
			if(vo.rule == 2) {
				mLblDesc.text = "本關規則：雙方位置隨機打亂";
			}
			mLblDesc.MakePixelPerfect();

			mLblScore.text = "鑑識點：" + vo.level_num;
			mLblScore.MakePixelPerfect();

			// Old hero views are destroyed before new ones are built, so repeated commits do not
			// stack items in the grid.
			for (int i = 0; i < mGame.Count; i++) {
				Destroy(mGame[i].gameObject);
			}
			mGame.Clear();

			GameObject prefab = AssetManager.LoadAtControls ("GoodsItemRenderer");
			for(int i=0; i < vo.heroId.Length; i++) {
				GameObject view = Instantiate(prefab) as GameObject;
				view.transform.parent = mGrid.transform;
				view.transform.localScale = Vector3.one;
				ResourceValue res = new ResourceValue();
				res.id = vo.heroId[i];
				res.bid = 7;
				UIGoodsItemRenderer item = view.GetComponent<UIGoodsItemRenderer>();
				UnityHelper.GetLabel(view, "Name").gameObject.SetActive(false);
				item.Data = res.ToValueByBID();
				mGame.Add(view);
			}

			mGrid.repositionNow = true;
			// Starting at zero width and tweening to full scale opens the panel horizontally,
			// mirroring the cancel animation.
			mPanel.transform.localScale = new Vector3(0f, 1f, 1f);
			gameObject.SetActive (true);
			TweenScale tween = TweenScale.Begin (mPanel, 0.15f, Vector3.one);
			tween.method = UITweener.Method.EaseOut;
		}
	}
}
