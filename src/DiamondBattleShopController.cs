/*
 * Runs the red-diamond shop on top of the hell-store controller, using a store model looked up by
 * name. InitEvent subscribes to the open and buy events and then requests the shop. Each open
 * result stores the HellStoreValue, updates the currency and refresh labels, restarts the
 * free-refresh countdown, and fills the eight item cells from shopList. A buy remembers the
 * clicked item so that the success event can mark it owned. When the countdown falls below zero,
 * the shop is requested again.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiamondBattleShopController : HellStoreController {

	private IDiamondBattleStoreModel mModel; 
	private GlobalModel mGlobalModel;
	private HellStoreValue mHellStoreValue;
	private ListCollection mHellStoreItemCollection;
	private HellStoreItemValue mSelectedItem;

	protected override void InitView(){
		base.InitView();
		mTitle.text = "紅鑽商城";
	}

	protected override void InitEvent () {
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		// The key must name a registered model that implements IDiamondBattleStoreModel, because
		// the as-cast otherwise yields null and the AddObserver calls below fail.
		mModel = ModelManager.GetModel("DiamondBattleStroeModel") as IDiamondBattleStoreModel;
		mModel.AddObserver(DiamondBattleEventType.OPEN_DIAMONDSHOP_RESULT, OnOpenDiamondStoreSucceed);
		mModel.AddObserver(DiamondBattleEventType.BUY_HELL_STORE_ITEM_SUCCEED, OnBuyDiamondStoreItemSucceed);
		EventDelegate.Add(mButtonRefresh.onClick, OnRefreshHellStore);
		EventDelegate.Add(mButtonDragon.onClick, OnClickBackHellBattle);
		EventDelegate.Add(mBack.onClick, OnClickBackHellBattle);
		// The request goes out only after both observers are registered, so the reply has a
		// listener.
		mModel.DoOpenDiamondShopRequest();
	}

	protected override void OnDestroy(){
		if(mModel != null){
			mModel.RemoveObserver(DiamondBattleEventType.OPEN_DIAMONDSHOP_RESULT, OnOpenDiamondStoreSucceed);
			mModel.RemoveObserver(DiamondBattleEventType.BUY_HELL_STORE_ITEM_SUCCEED, OnBuyDiamondStoreItemSucceed);
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
			mIsFirstOpen = true;
			mModel = null;
		}
	}

	/// <summary>
	/// This relies on OnClickBuy having set mSelectedItem. Setting has to 1 is what makes the item
	/// renderer disable its buy button, since buttonBuy is enabled only while has is 0.
	/// </summary>
	private void OnBuyDiamondStoreItemSucceed(object data){
		if(mSelectedItem != null){
			mSelectedItem.has = 1;
		}
		mHellStoreItemCollection.UpdateItem(mSelectedItem);
	}

	private void OnOpenDiamondStoreSucceed(object data){
		mHellStoreValue = (HellStoreValue)data;
		// The opening effect is scheduled once, 0.1 s later, on the first open result only.
		if(mIsFirstOpen){
			UIDelayCall.Begin(gameObject, 0.1f, ShowOpenEffect2);
			mIsFirstOpen = false;
		}
		// The currency count comes from the global model's entry for item 12113; when the user has
		// none, 0 is shown.
		DirectValue jb = mGlobalModel.GetDirectByID(12113);
		XmlItemDirect xml = XmlModel.Get<XmlItemDirect>(12113);
		mJingyuanIcon.spriteName = xml.head_icon;
		mLabelJingyuan.text = "[FFFF00]您當前" +xml.name+ "數:";
		if(jb != null){
			mLabelJingyuanValue.text = "[FFFF00]" + jb.num + "[-]";
		}else{
			mLabelJingyuanValue.text = "[FFFF00]" + (0) + "[-]";
		}
		// If free refreshes remain, their count is shown. Otherwise the label shows how many
		// 20-gold refreshes the user can afford, so 130 gold shows 6.
		if (mHellStoreValue.fcount > 0) {
			mLabelRefreshTime.text = "可免費重新整理[00FF00]"+mHellStoreValue.fcount+"[-]次";
		} else {
			mLabelRefreshTime.text = "[FFFFFF]可金判重新整理[-][00FF00]"+Mathf.Floor(GlobalModel.GetUser().gold / 20)+"[-][FFFFFF]次[-]";
		}
		mLabelRefreshTip.text = "[FFFFFF]使用[-][00FF00]"+20+"[-][FFFFFF]金判可以重新整理一次[-]";
		
		// Only a positive ctime starts the countdown. The handler is removed before it is added,
		// so repeated open results do not register it twice.
		if(mHellStoreValue.ctime > 0){
			mCountDownTime = mHellStoreValue.ctime;
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
			UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1.0f);
		}
		UpdateUserInfo();
		UpdateGoods();
	}

	protected override void OnRefreshHellStore(){
		AudioManager.PlayButtonSound();
		mModel.DoFlashDiamondStoreRequest(0);
	}

	protected override void OnClickBackHellBattle(){
		ModuleManager.Show("DiamondBattle");
	}

	/// <summary>
	/// Creates eight hidden cells from the diamond-store prefab, each wired to OnClickBuy.
	/// UpdateGoods fills them by index, so shopList must hold no more than eight items.
	/// </summary>
	protected override void CreateShopGoodsItems(){
		mHellStoreItems = new List<UIHellStoreItemRenderer>();
		mHellStoreItemsGo = new List<GameObject>();
		GameObject itemRender = AssetManager.LoadAtModule("DiamondBattleStoreItemRenderer", "DiamondBattleStore");
		for (int i = 0; i < 8; i++){
			GameObject go = (GameObject)Object.Instantiate(itemRender);
			go.transform.parent = mGoodsGrid.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			mHellStoreItemsGo.Add(go);
			mHellStoreItemsGo[i].SetActive(false);
			DiamondBattleStoreItemRenderer startItem1 = go.GetComponent<DiamondBattleStoreItemRenderer>();
			mHellStoreItems.Add(startItem1);
			startItem1.eventHandler = OnClickBuy;
		}
		mGoodsGrid.Reposition();
		mGoodsGrid.onReposition = ShowOpenEffect1;
	}

	protected override void OnClickBuy(string type,object data){
		HellStoreItemValue item = data as HellStoreItemValue;
		UpdateSelected(item);
		// The selection is stored before the request so that the buy-success handler knows which
		// item to mark.
		mModel.DoBuyDiamondStoreRequest(item.sid, item.id);
	}

	private void UpdateSelected(HellStoreItemValue value){
		if(mSelectedItem != value){
			mSelectedItem = value;
		}
	}

	protected override void UpdateGoods(){
		// In this class it runs only after an open result has set mHellStoreValue, so the
		// collection is not null here.
		ListCollection goodsItemCollection = GetStoreItemListCollection();
		for(int i = 0; i < goodsItemCollection.Count; i ++){
			mHellStoreItems[i].Data = goodsItemCollection[i];
		}
	}

	private ListCollection GetStoreItemListCollection(){
		if(mHellStoreValue == null){
			return null;
		}
		// Each call discards the previous collection and builds a new one. The collection that
		// OnBuyDiamondStoreItemSucceed updates is therefore the one built from the latest open
		// result.
		if(mHellStoreItemCollection != null){
			mHellStoreItemCollection.Clear();
			mHellStoreItemCollection = null;
		}
		List<HellStoreItemValue> shopItems = mHellStoreValue.shopList;
		mHellStoreItemCollection = new ListCollection();
		for(int i = 0; i < shopItems.Count; i ++){
			mHellStoreItemCollection.Add(shopItems[i]);
		}
		return mHellStoreItemCollection;
	}

	/// <summary>
	/// Ticks once a second: it shows the current value, then decrements. With ctime 2 the label
	/// shows 2, 1 and then 0; on that third tick the value reaches -1, so the timer stops and the
	/// shop is requested for fresh counts.
	/// </summary>
	protected override void UpdataCountDownTime(){
		mlabelRefreshCountDown.text = "下次獲得免費重新整理時間：[00FF00]" + TimeHelper.GetString(mCountDownTime) + "[-]";
		mCountDownTime--;
		if(mCountDownTime < 0){
			UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
			mModel.DoOpenDiamondShopRequest();
		}
	}
}
