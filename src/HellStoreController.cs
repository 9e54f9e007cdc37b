/*
 * Store screen built on the secret store view. InitView retitles and moves the base controls, and
 * InitEvent registers the model's open callback and three observers before requesting the store.
 * Each open response refreshes the currency labels, the refresh hint, the countdown and the item
 * slots. Slots are created hidden, pushed apart by ShowOpenEffect1 and tweened back by
 * ShowOpenEffect2. OnDestroy removes the observers and the timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class HellStoreController : SecretStoreController
{
    protected List<UIHellStoreItemRenderer> mHellStoreItems;
    protected List<GameObject> mHellStoreItemsGo;
    private GlobalModel mGlobalModel;
    private IHellStoreModel mModel = null;

    protected override void InitView()
    {
        base.InitView();

        mTitle.text = "大牢商人";

        mButtonDragon.gameObject.SetActive(false);
        mBack.gameObject.SetActive(true);
        mBack.transform.localPosition = new Vector3(261f, -161f, 0f);

        mJingyuanIcon = UnityHelper.GetSprite(transform, "TopInfo/JingyuanIcon"); ;
    }

    protected override void InitEvent()
    {
        mGlobalModel =  ModelManager.GetModel<GlobalModel>();
        // The model is looked up by name and used through IHellStoreModel; AddHellStoreCallback
        // must run before DoOpenHellStore so that the open response is handled.
        mModel = ModelManager.GetModel("HellStoreModel") as IHellStoreModel;
        mModel.AddHellStoreCallback();
        mModel.AddObserver(HellStoreEventType.OPEN_HELL_STORE_SUCCEED, OnOpenHellStoreSucceed);
        mModel.AddObserver(HellStoreEventType.BUY_HELL_STORE_ITEM_SUCCEED, OnBuyHellStoreItemSucceed);
        mModel.AddObserver(HellStoreEventType.REFRESH_HELL_STORE_ITEM_SUCCEED, OnRefreshHellStoreSucceed);

        EventDelegate.Add(mButtonRefresh.onClick, OnRefreshHellStore);

        // The dragon button is hidden in InitView but is still wired to return to the battle, as
        // the back button is.
        EventDelegate.Add(mButtonDragon.onClick, OnClickBackHellBattle);

        EventDelegate.Add(mBack.onClick, OnClickBackHellBattle);

        mModel.DoOpenHellStore();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            ((IModel)mModel).RemoveObserver(HellStoreEventType.OPEN_HELL_STORE_SUCCEED, OnOpenHellStoreSucceed);
            ((IModel)mModel).RemoveObserver(HellStoreEventType.BUY_HELL_STORE_ITEM_SUCCEED, OnBuyHellStoreItemSucceed);
            ((IModel)mModel).RemoveObserver(HellStoreEventType.REFRESH_HELL_STORE_ITEM_SUCCEED, OnRefreshHellStoreSucceed);

            // The one-second countdown handler is removed so it stops firing once the view is
            // destroyed.
            UpdateManager.GetInstance().RemoveTimerHandler(this.UpdataCountDownTime);
            mIsFirstOpen = true;

            mModel = null;
        }
    }

    private void OnOpenHellStoreSucceed(object data)
    {
        // The slide-in tween plays only while mIsFirstOpen is set, delayed by 0.1 seconds; later
        // responses just refresh the labels and slots.
        if (mIsFirstOpen)
        {
            UpdateManager.GetInstance().DelayCall(ShowOpenEffect2, 0.1f);
            mIsFirstOpen = false;
        }
        // The currency balance and its display data both use item id 12093, and a missing balance
        // is shown as 0.
        DirectValue mydata = mGlobalModel.GetDirectByID(12093);
        XmlItemDirect direct = XmlModel.Get<XmlItemDirect>(12093);
        mJingyuanIcon.spriteName = direct.head_icon;
        mLabelJingyuan.text = "[FFFF00]您當前" + direct.name + "數:";

        if (mydata != null)
        {
            mLabelJingyuanValue.text = "[FFFF00]" + mydata.num + "[-]";
        }
        else
        {
            mLabelJingyuanValue.text = "[FFFF00]" + 0 + "[-]";
        }

        if (mModel.HellStoreValue.fcount > 0)
        {
            // 可免费重新
            mLabelRefreshTime.text = "可免費重新整理[00FF00]" + mModel.HellStoreValue.fcount + "[-]次";
        }
        else if (mydata != null)
        {
            // The refresh count is the balance divided by 10, so a balance of 25 shows 2.
            mLabelRefreshTime.text = "[FFFFFF]可" + direct.name + "重新整理[-][00FF00]" + Mathf.Floor((mydata.num / 10)) + "[-][FFFFFF]次[-]";
        }
        else
        {
            mLabelRefreshTime.text = "[FFFFFF]可" + direct.name + "重新整理[-][00FF00]" + 0 + "[-][FFFFFF]次[-]";
        }

        mLabelRefreshTip.text = "[FFFFFF]使用[-][00FF00]" + 10 + "[-][FFFFFF]" + direct.name + "可以重新整理一次[-]";

        // The timer is removed before it is added, so repeated open responses never register it
        // twice.
        if (mModel.HellStoreValue.ctime > 0)
        {
            mCountDownTime = mModel.HellStoreValue.ctime;
            UpdateManager.GetInstance().RemoveTimerHandler(this.UpdataCountDownTime);
            UpdateManager.GetInstance().AddTimerHandler(this.UpdataCountDownTime, 1.0f);
        }

        UpdateUserInfo();
        UpdateGoods();
    }

    private void OnBuyHellStoreItemSucceed(object data)
    {
    }

    private void OnRefreshHellStoreSucceed(object data)
    {
    }

    /// <summary>
    /// Creates a fixed eight slots, all hidden until ShowOpenEffect1 runs; ShowOpenEffect1 is set
    /// as the grid's reposition callback.
    /// </summary>
    protected override void CreateShopGoodsItems()
    {
        mHellStoreItems = new List<UIHellStoreItemRenderer>();
        mHellStoreItemsGo = new List<GameObject>();
        GameObject prefab = AssetManager.LoadAtModule("HellStoreItemRenderer", "HellStore");

        for (int n = 0; n < 8; n++)
        {
            GameObject go = Instantiate(prefab) as GameObject;
            go.transform.parent = mGoodsGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            mHellStoreItemsGo.Add(go);
            mHellStoreItemsGo[n].SetActive(false);
            UIHellStoreItemRenderer item = go.GetComponent<UIHellStoreItemRenderer>();
            mHellStoreItems.Add(item);
            item.eventHandler = OnClickBuy;
        }
        mGoodsGrid.Reposition();
        mGoodsGrid.onReposition = ShowOpenEffect1;
    }

    protected override void ShowOpenEffect1()
    {
        // Slots are handled in pairs (0,1), (2,3), (4,5) and (6,7): the even slot moves 150 left
        // and the odd one 150 right, then both are shown. All eight slots must exist.
        for (int i = 1; i < 5; i++)
        {
            mHellStoreItemsGo[i * 2 - 2].transform.localPosition = new Vector3(mHellStoreItemsGo[i * 2 - 2].transform.localPosition.x - 150, mHellStoreItemsGo[i * 2 - 2].transform.localPosition.y, mHellStoreItemsGo[i * 2 - 2].transform.localPosition.z);
            mHellStoreItemsGo[i * 2 - 1].transform.localPosition = new Vector3(mHellStoreItemsGo[i * 2 - 1].transform.localPosition.x + 150, mHellStoreItemsGo[i * 2 - 1].transform.localPosition.y, mHellStoreItemsGo[i * 2 - 1].transform.localPosition.z);
            mHellStoreItemsGo[i * 2 - 2].SetActive(true);
            mHellStoreItemsGo[i * 2 - 1].SetActive(true);
        }
      
    }

    protected override void ShowOpenEffect2()
    {
        // Tweens each pair back by 150 in the opposite direction over mMoveTime, undoing the
        // offset from ShowOpenEffect1.
        for (int i = 1; i < 5; i++)
        {
            TweenPosition.Begin(mHellStoreItemsGo[i * 2 - 2].gameObject, mMoveTime, new Vector3(mHellStoreItemsGo[i * 2 - 2].transform.localPosition.x + 150, mHellStoreItemsGo[i * 2 - 2].transform.localPosition.y, mHellStoreItemsGo[i * 2 - 2].transform.localPosition.z));
            TweenPosition.Begin(mHellStoreItemsGo[i * 2 - 1].gameObject, mMoveTime, new Vector3(mHellStoreItemsGo[i * 2 - 1].transform.localPosition.x - 150, mHellStoreItemsGo[i * 2 - 1].transform.localPosition.y, mHellStoreItemsGo[i * 2 - 1].transform.localPosition.z));
        }

    }

    protected override void UpdataCountDownTime()
    {
        // Shows the remaining seconds and then counts down. Once the count drops below zero, the
        // timer stops and the store is requested again, which starts a new countdown if ctime is
        // positive.
        mlabelRefreshCountDown.text = "下次獲得免費重新整理時間：[00FF00]" + TimeHelper.GetString(mCountDownTime) + "[-]";
        mCountDownTime--;
        if (mCountDownTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(this.UpdataCountDownTime);
            mModel.DoOpenHellStore();
        }
    }

    protected override void OnClickBuy(string type, object data)
    {
        // The selection is stored before the request so that the buy callback can mark that item
        // as owned.
        HellStoreItemValue mydata = data as HellStoreItemValue;
        mModel.UpdateSelected(mydata);
        mModel.DoBuyHellStoreItem(mydata.sid,mydata.id);
    }

    protected override void UpdateGoods()
    {
        ListCollection mHellStoreItemsCollection = mModel.HellStoreItemCollection;
        // Fills slots by index, so the collection must hold at most eight items; slots beyond its
        // count keep their previous data.
        for (int i = 0; i < mHellStoreItemsCollection.Count; i++)
            mHellStoreItems[i].Data = mHellStoreItemsCollection[i];
    }


    protected virtual void OnRefreshHellStore()
    {
        AudioManager.PlayButtonSound();
        mModel.DoRefreshHellStore(0);
    }

    protected virtual void OnClickBackHellBattle()
    {
        ModuleManager.Show("HellBattle");
    }
}
