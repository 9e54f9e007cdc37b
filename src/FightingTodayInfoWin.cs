/*
 * Window showing the arena battle history with FightingInfoItemRenderer rows. It sends no request
 * of its own and binds the model's mFightingBattleListContent. FightingModel creates that list
 * only when an init reply arrives, so the window expects that reply to be in already.
 */
using UnityEngine;

public class FightingTodayInfoWin : UIScriptBehaviour
{
	private UIButton close;
	private UIListContent listContent;

	private FightingModel mModel;

	public VoidEventHandler closeEventHandler;

	protected override void Start ()
	{
		initView ();
		initEvent ();
		initData ();

		base.Start ();
	}

	private void initView ()
	{
		close = UnityHelper.GetButton(transform, "Background/Close");
		listContent = UnityHelper.Get<UIListContent> (transform, "ScrollView/ListContent");
		listContent.ItemRenderer = AssetManager.LoadAtModule ("FightingInfoItemRenderer","Fighting");
		mModel = ModelManager.GetModel<FightingModel> ();
	}

	private void initEvent ()
	{
		EventDelegate.Add (close.onClick, new EventDelegate.Callback (OnClose));
	}

	private void initData (object data = null)
	{
		InvalidNow ();
	}

	protected override void CommitData ()
	{
		// An empty battle list leaves the list unbound.
		if (mModel.mFightingBattleListContent.Count > 0) {
			listContent.DataProvider = mModel.mFightingBattleListContent;
		}
	}

	private void OnClose ()
	{
		closeEventHandler ();
	}
}
