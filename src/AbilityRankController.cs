/// <summary>
/// Drives an ability ranking panel. Start finds two labels, a list and a close button at fixed
/// child paths. It then subscribes to the model's INIT_SUCCEED event before asking the model to
/// initialize, so the event raised by the reply reaches OnInitSucceed. That handler shows the
/// user's battle_num and the model's OrderNumber, and hands the model's DataProvider to the list.
/// OnDestroy removes the subscription.
/// </summary>
public class AbilityRankController : Controller {

	private UILabel mRank;

	private UILabel mAbility;

	private UIListContent mContent;

	private AbilityRankModel mModel;

	protected override void Start()
	{
		mRank = UnityHelper.GetLabel(transform, "Center/Background/MineRankSprite/Label");
		mAbility = UnityHelper.GetLabel(transform, "Center/Background/ProgressLabel/Label");
		mContent = UnityHelper.Get<UIListContent>(transform, "Center/ScrollView/ListContent");
        mContent.ItemRenderer = Load("AbilityRankItemRender");
		UIButton button = UnityHelper.GetButton(transform, "Center/CloseButton");
		EventDelegate.Add(button.onClick, OnClickClose);

		mModel = ModelManager.GetModel<AbilityRankModel>();
		mModel.AddObserver(AbilityRankEventType.INIT_SUCCEED, OnInitSucceed);
		mModel.DoInitialize();

		base.Start ();
	}

    protected override void OnDestroy()
    {
		if (mModel != null) {
			mModel.RemoveObserver(AbilityRankEventType.INIT_SUCCEED, OnInitSucceed);
			mModel = null;
		}
	}

	private void OnInitSucceed(object data)
	{
		mAbility.text = GlobalModel.GetUser().battle_num.ToString();
		mRank.text = mModel.OrderNumber.ToString();
		mContent.DataProvider = mModel.DataProvider;
	}

	private void OnClickClose()
	{
		ModuleManager.Hide(gameObject, true);
	}
}
