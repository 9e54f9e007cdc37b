/*
 * Drives an activity shop screen. On Start it sizes the list area, reads the selected activity id
 * and asks the shop model to initialise for it. The InitSucceed reply fills the goods list and
 * starts a one-second countdown of the remaining time. Row events named BuyShopGoods send a buy
 * request for one unit, and OnDestroy detaches the observers and the timer.
 */
using UnityEngine;

public class SundriesShopController : Controller
{

	private ISundriesShopModel mModel;

	private GameObject mGoods;
	private UILabel    mTime;

	private UISprite   mGoodsBackground;
	private UIListContent mListContent;

	/// <summary>
	/// The selected activity id, saved at init and sent again with every buy request.
	/// </summary>
	private int activity_id;

	protected override void Start()
	{
		InitView();

		InitEvent();

		base.Start();
	}

	private void InitView()
	{
		mGoods = UnityHelper.GetObject(transform, "Goods");
		mTime  = UnityHelper.GetLabel(transform, "ActivityTime/Time");

		mGoodsBackground = UnityHelper.GetSprite(transform, "Goods/Background");

		mListContent = mGoods.GetComponentInChildren<UIListContent>();
		mListContent.ItemRenderer = AssetManager.LoadAtModule("SundriesShopGoodItemRenderer", "SundriesShop");
		mListContent.eventHandler = Handler;

		var panel = UnityHelper.Get<UIPanel>(mGoods, "ScrollView");
		var region = panel.baseClipRegion;

		// e.g. RealHeight 1136 gives a clip height of 606 centred at y -303, and a background
		// height of 622.
		region.w = Config.RealHeight - 530;
		region.y = -region.w / 2.0F;
		panel.baseClipRegion = region;

		mGoodsBackground.height = (int)(Config.RealHeight - (334 + 180));
	}

	private void InitEvent()
	{
		MoreActivityModel model=ModelManager.GetModel<MoreActivityModel>() as MoreActivityModel;
		ASObject obj=new ASObject();
		activity_id=model.selectID; 
		obj["activity_id"]=activity_id;

		mModel = ModelManager.GetModel("SundriesShopModel") as ISundriesShopModel;
		// Observers are added before DoInitialize so the reply notification is not missed.
		mModel.AddObserver("InitSucceed",OnInitSucceed);
		mModel.AddObserver("BuyShopGoodsSucceed",OnBuyShopGoodsSucceed);

		mModel.DoInitialize(obj);
	}

	private void OnInitSucceed(object data)
	{
		var value = data as SundriesShopValue;

		mTime.text =  "[00ff00]活動剩餘時間：\n" + RemainTime.SetDayLeftTime(value.remainingTime) + "[-]";
		
		// Any earlier countdown is removed first, so a repeated InitSucceed leaves at most one
		// timer. No timer is added when no time remains.
		UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);

		if(value.remainingTime>0)
		{
			UpdateManager.GetInstance().AddTimerHandler(TimeHandler, 1.0F, -1);
		}

		mListContent.DataProvider=mModel.SundriessShopGoodsListCollection;
	}

	private void TimeHandler()
	{
	        // The model's value is lowered directly, and the timer stops once it reaches zero, so
	        // the label ends on 0.
	        mModel.Data.remainingTime--;

	        mTime.text = "[00ff00]活動剩餘時間：\n" + RemainTime.SetDayLeftTime(mModel.Data.remainingTime) + "[-]"; 

		    if (mModel.Data.remainingTime <= 0)
		    {
	           UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
		    } 
	}
	private void OnBuyShopGoodsSucceed(object data)
	{
	}

	 protected override void OnDestroy()
	{
		// Clearing mModel turns a second call into a no-op.
		if (mModel != null)
		{
			mModel.RemoveObserver("InitSucceed",OnInitSucceed);
			mModel.RemoveObserver("BuyShopGoodsSucceed",OnBuyShopGoodsSucceed);

			UpdateManager.GetInstance().RemoveTimerHandler(TimeHandler);
			mModel = null; 
		} 
	}

	private void Handler(string type, object data)
	{
		// Each BuyShopGoods event buys one unit of the clicked item in the saved activity.
		if(type=="BuyShopGoods")
		{
			SundriesShopItemValue value=data as SundriesShopItemValue;
			ASObject obj=new ASObject();
			obj["activity_id"]=activity_id;
			obj["id"]=value.id;
			obj["num"]=1;
			mModel.DoBuyShopGoods(obj);
		}

	}
}
