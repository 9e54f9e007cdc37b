/*
 * Runs the evolution shop screen on top of the generic store controller, overriding its setup,
 * animation and data hooks. InitEvent subscribes to the model's OPEN_STORE_SUCCEED event before
 * asking the model to open the store. Each such event refreshes the currency, refresh-count and
 * price labels, restarts the free-refresh countdown and pushes the shop list into eight fixed item
 * renderers. Buying and refreshing go back through the model, whose later replies drive the view
 * again. OnDestroy unsubscribes and stops the countdown timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TreasureEvoluationStore : SecretStoreController
{
    private ITreasureEvoluationModel mModel;
    protected List<UITreasureEvoluationStoreItemRenderer> mStoreItems;
    protected List<GameObject> mStoreItemsGo;
    private GlobalModel mGlobalModel;

    protected override void InitView()
    {
        base.InitView();
        mTitle.text = "靈寶商人";
        mButtonDragon.gameObject.SetActive(false);
        mBack.gameObject.SetActive(true);
        mBack.transform.localPosition = new Vector3(261, -161, 0);
        // Binds the currency icon here so that OnOpenStoreSucceed can set its sprite.
        mJingyuanIcon = UnityHelper.GetSprite(transform, "TopInfo/JingyuanIcon");
    }
    protected override void InitEvent()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mModel = ModelManager.GetModel("TreasureEvoluationModel") as ITreasureEvoluationModel;
        // Registered before DoOpenStore so the first reply is not missed.
        mModel.AddObserver("OPEN_STORE_SUCCEED", OnOpenStoreSucceed);
        EventDelegate.Add(mButtonRefresh.onClick, OnClickRefreshStore);
        EventDelegate.Add(mButtonDragon.onClick, OnClickBackBattle);
        EventDelegate.Add(mBack.onClick, OnClickBackBattle);
        mModel.DoOpenStore();
    }
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("OPEN_STORE_SUCCEED", OnOpenStoreSucceed);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            mIsFirstOpen = true;
            mModel = null;
        }
    }
    private void OnOpenStoreSucceed(object data)
    {
        // Only the first reply plays the slide-in tween, after a short delay; later replies only
        // update the view.
        if (mIsFirstOpen)
        {
            UpdateManager.GetInstance().DelayCall(ShowOpenEffect2, 0.1f);
            mIsFirstOpen = false;
        }
        // The count comes from the player's holdings for the same id whose table entry gives the
        // icon and name. With none held, the count shows 0.
        var direct = mGlobalModel.GetDirectByID(12118);
        var temp = XmlModel.Get<XmlItemDirect>(12118);
        mJingyuanIcon.spriteName = temp.head_icon;
        mLabelJingyuan.text = "[FFFF00]您當前" + temp.name + "數:";
        if (direct != null)
        {
            mLabelJingyuanValue.text = "[FFFF00]" + direct.num + "[-]";
        }
        else
        {
            mLabelJingyuanValue.text = "[FFFF00]" + 0 + "[-]";
        }
        // With free refreshes left, their count is shown. Otherwise the label shows how many paid
        // refreshes the user's gold covers; for example, 1000 gold at an ngold of 50 shows 20.
        if (mModel.StoreValue.fcount > 0)
        {
            mLabelRefreshTime.text = "可免費重新整理[00FF00]" + mModel.StoreValue.fcount + "[-]次";
        }
        else
        {
            var usr = GlobalModel.GetUser();
            float temper = (usr.gold) / mModel.StoreValue.ngold;
            mLabelRefreshTime.text = "[FFFFFF]可金判重新整理[-][00FF00]" + Math.Floor(temper) + "[-][FFFFFF]次[-]";
        }
        mLabelRefreshTip.text = "[FFFFFF]使用[-][00FF00]" + mModel.StoreValue.ngold + "[-][FFFFFF]金判可以重新整理一次[-]";
        // The timer is removed before it is added, so repeated replies never leave two one-second
        // handlers running, which would count down twice as fast.
        if (mModel.StoreValue.ctime > 0)
        {
            mCountDownTime = mModel.StoreValue.ctime;
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1);
        }
        UpdateUserInfo();
        UpdateGoods();
    }

    //创建UI界面
    protected override void CreateShopGoodsItems()
    {
        // Always builds eight renderers, hidden until ShowOpenEffect1 runs. UpdateGoods and both
        // open effects index into these lists and rely on that count.
        mStoreItems = new List<UITreasureEvoluationStoreItemRenderer>();
        mStoreItemsGo = new List<GameObject>();
        GameObject ItemPrefab = AssetManager.LoadAtModule("TreasureEvoluationStoreItemRenderer", "TreasureEvoluation");
        for (int i = 0; i < 8; i++)
        {
            var go = Instantiate(ItemPrefab) as GameObject;
            go.transform.parent = mGoodsGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            mStoreItemsGo.Add(go);
            mStoreItemsGo[i].SetActive(false);
            UITreasureEvoluationStoreItemRenderer it = go.GetComponent<UITreasureEvoluationStoreItemRenderer>();
            mStoreItems.Add(it);
            it.eventHandler = OnClickBuy;
        }
        mGoodsGrid.Reposition();

        mGoodsGrid.onReposition = ShowOpenEffect1;
    }
    //商店道具出现的动画，类似于关门打开
    protected override void ShowOpenEffect1()
    {
        // Treats the eight slots as four pairs, (0,1) through (6,7). The even slot moves 150 left
        // and the odd slot 150 right of its grid position, then both are shown.
        for (int i=1;i<5;i++)
        {
            mStoreItemsGo[i*2-2].transform.localPosition = new Vector3(mStoreItemsGo[i * 2 - 2].transform.localPosition.x-150, mStoreItemsGo[i * 2 - 2].transform.localPosition.y, mStoreItemsGo[i * 2-2].transform.localPosition.z);
            mStoreItemsGo[i * 2 - 1].transform.localPosition = new Vector3(mStoreItemsGo[i * 2 - 1].transform.localPosition.x + 150f, mStoreItemsGo[i * 2 - 1].transform.localPosition.y, mStoreItemsGo[i * 2-1].transform.localPosition.z);
            mStoreItemsGo[i * 2-2].SetActive(true);
            mStoreItemsGo[i * 2-1].SetActive(true);
        }

    }

    protected override void ShowOpenEffect2()
    {
        // Tweens each pair back by 150 toward each other over mMoveTime, undoing ShowOpenEffect1's
        // offsets.
        for (int i = 1; i < 5; i++)
        {
            TweenPosition.Begin(mStoreItemsGo[i * 2 - 2].gameObject, mMoveTime, new Vector3(mStoreItemsGo[i * 2 - 2].transform.localPosition.x + 150f, mStoreItemsGo[i * 2 - 2].transform.localPosition.y, mStoreItemsGo[i * 2-2].transform.localPosition.z));
            TweenPosition.Begin(mStoreItemsGo[i * 2 - 1].gameObject, mMoveTime, new Vector3(mStoreItemsGo[i * 2 - 1].transform.localPosition.x - 150, mStoreItemsGo[i * 2 - 1].transform.localPosition.y, mStoreItemsGo[i * 2-1].transform.localPosition.z));
        }
    }

    /// <summary>
    /// Shows the remaining time, then decrements it. A ctime of 2 displays 2, 1 and 0 over three
    /// ticks; on the third tick the value reaches -1, the timer stops and the store is reopened.
    /// That reply restarts the countdown if it carries a positive ctime.
    /// </summary>
    protected override void UpdataCountDownTime()
    {
        mlabelRefreshCountDown.text = "下次獲得免費重新整理時間：[00FF00]" + TimeHelper.GetString(mCountDownTime) + "[-]";
        mCountDownTime--;
        if (mCountDownTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            mModel.DoOpenStore();
        }
    }
    protected override void OnClickBuy(string type, object data)
    {
        TreasureEvoluationStoreItemValue p = data as TreasureEvoluationStoreItemValue;
        // The chosen entry is stored on the model before the buy request, which then sends its sid
        // and id.
        mModel.UpdateSelected(p);
        mModel.DoBuyStoreItem(p.sid, p.id);
    }
    protected override void UpdateGoods()
    {
        // Fills slots in order. The collection must not exceed the eight renderers, and slots past
        // its count keep their earlier data.
        ListCollection shopCollection = mModel.StoreItemCollection;
        for (int i = 0; i < shopCollection.Count; i++)
        {
            mStoreItems[i].Data = shopCollection[i];
        }
    }


    protected virtual void OnClickRefreshStore()
    {
        AudioManager.PlayButtonSound();
        mModel.DoRefreshStore(0);
    }

    protected virtual void OnClickBackBattle()
    {
        // Both the back button and the hidden dragon button close the store by destroying it.
        Destroy(gameObject);
    }

}
