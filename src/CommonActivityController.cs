/// <summary>
/// Starts the activity screen. It subscribes to the model's result event, requests data for the
/// activity id selected in MoreActivityModel, attaches the canvas, and hands each result to the
/// canvas as its Data. OnDestroy drops the subscription.
/// </summary>
public class CommonActivityController : Controller
{
	private ICommonActivityModel mModel;
	private UIScriptBehaviour mCanvas;
	protected override void Start()
	{
		mModel = ModelManager.GetModel("CommonActivityModel") as ICommonActivityModel;
		mModel.AddObserver(CommonActivityEventType.GET_COMMONACTIVITY_RESULT, OnGetCommonActivityResult);

        var model = ModelManager.GetModel<MoreActivityModel>();
        ASObject obj = new ASObject();
        obj["activity_id"] = model.selectID;
		mModel.DoGetCommonActivityRequest(obj);

        mCanvas = ScriptManager.AddScript(gameObject, "CommonActivityCanvas");

		base.Start();
	}

	protected override void OnDestroy()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver(CommonActivityEventType.GET_COMMONACTIVITY_RESULT, OnGetCommonActivityResult);
			mModel = null;
		}
		base.OnDestroy();
	}

	private void OnGetCommonActivityResult(object data)
	{
		mCanvas.Data = data;
    }
}
