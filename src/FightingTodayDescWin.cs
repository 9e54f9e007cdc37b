/*
 * Window that lists the arena mail entries using FightingDescItemRenderer rows. It subscribes to
 * "FightingMailInfoResult" in initView, before initData sends the mail request, so the reply
 * cannot arrive unobserved. On a non-empty reply it calls InvalidNow, and CommitData binds the
 * model's mail list. Closing is handed to whoever set closeEventHandler.
 */
using UnityEngine;

public class FightingTodayDescWin : UIScriptBehaviour {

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
		close = UnityHelper.GetButton (transform, "Background/Close");
		listContent = UnityHelper.Get<UIListContent> (transform, "ScrollView/ListContent");
		listContent.ItemRenderer = AssetManager.LoadAtModule ("FightingDescItemRenderer","Fighting");
		mModel = ModelManager.GetModel<FightingModel> ();
		mModel.AddObserver ("FightingMailInfoResult",new NotificationObserver(OnFightingMailInfoResult));
	}

	private void initEvent ()
	{
		EventDelegate.Add (close.onClick, new EventDelegate.Callback (OnClose));
	}

	private void initData (object data = null)
	{
		if (mModel != null) mModel.DoInitializeFightingMailInfo ();
	}

	private void OnFightingMailInfoResult (object data = null)
	{
		// An empty mail list skips the refresh and leaves the list as it was.
		if (mModel.mFightingMailInfoListContent.Count > 0) {
			InvalidNow ();
		}
	}

	protected override void CommitData ()
	{
		listContent.DataProvider = mModel.mFightingMailInfoListContent;
	}

	private void OnClose ()
	{
		// The creator must set closeEventHandler before Close is clicked; invoking a null delegate
		// throws.
		closeEventHandler ();
	}

	private void OnDestroy ()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("FightingMailInfoResult",new NotificationObserver(OnFightingMailInfoResult));
			mModel = null;
		}
	}
}
