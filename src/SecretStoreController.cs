/*
 * Drives the secret store screen. On Start it lays out the view for the screen size and builds
 * eight item slots. It then subscribes to the SecretStoreModel and asks it to open the store. Each
 * open or refresh success repaints the slots, the user's currency and the refresh info. A
 * countdown timer re-requests the store when the free-refresh wait runs out. The first successful
 * open also plays a slide-in effect: the slots start offset sideways and tween back into place.
 */
using System.Collections.Generic;
using UnityEngine;

public class SecretStoreController : Controller
{
    protected GameObject mBottomInfo;
    protected GameObject mUserInfo;
    protected GameObject mTopInfo;

    protected UILabel mTitle;
    protected UISprite mDragon;
    protected UILabel mLabelJingyuan;

    protected UISprite mJingyuanIcon;
    protected UILabel mLabelJingyuanValue;
    protected UILabel mLabelRefreshTime;
    protected UILabel mLabelRefreshTip;
    protected UILabel mlabelRefreshCountDown;

    protected UILabel mWarPower;
    protected UILabel mSilver;
    protected UILabel mGold;

    protected UIButton mButtonRefresh;
    protected UIButton mButtonDragon;

    protected UISprite mGoodsBackground;
    protected UITexture mBackground;
    protected UISprite mGoodsPanel;
    protected UIGrid mGoodsGrid;

    protected UIButton mBack;

    /// <summary>
    /// Parallel lists, with index i in both referring to the same slot. CreateShopGoodsItems fills
    /// both with exactly eight entries.
    /// </summary>
    private List<UISecretStoreItemRenderer> mSecretStoreItems;
    private List<GameObject> mSecretStoreItemsGo;
    /// <summary>
    /// Seconds left until the next free refresh. It is seeded from the server's ctime and counted
    /// down once per timer tick.
    /// </summary>
    protected int mCountDownTime;
    protected float mMoveTime = 0.2f;

    private SecretStoreModel mSecretStoreModel;
    /// <summary>
    /// Makes the slide-in effect run only on the first successful open. After that it is false
    /// until the screen is destroyed.
    /// </summary>
    protected bool mIsFirstOpen = true;

    protected override void Start()
    {
        InitView();
        InitEvent();
    }

    // Update is called once per frame
    void Update()
    {
    }

    protected override void OnDestroy()
    {
        // mSecretStoreModel is only set once InitEvent has run. The observers and timer are
        // removed only in that case.
        if (mSecretStoreModel != null)
        {
            mSecretStoreModel.RemoveObserver("open_secret_store_succeed", OnOpenSecretStoreSucceed);
            mSecretStoreModel.RemoveObserver("buy_secret_store_item_succeed", OnBuySecretStoreItemSucceed);
            mSecretStoreModel.RemoveObserver("refresh_secret_store_item_succeed", OnOpenSecretStoreSucceed);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            mIsFirstOpen = true;
        }

        base.OnDestroy();
    }

    protected virtual void InitView()
    {
        mBottomInfo = UnityHelper.GetObject(transform, "BottomInfo");
        mUserInfo = UnityHelper.GetObject(transform, "UserInfo");
        mTopInfo = UnityHelper.GetObject(transform, "TopInfo");

        mTitle = UnityHelper.GetLabel(mTopInfo, "Title");
        mDragon = UnityHelper.GetSprite(mTopInfo, "Dragon");
        mLabelJingyuan = UnityHelper.GetLabel(mTopInfo, "Jingyuan");
        mJingyuanIcon = UnityHelper.GetSprite(mTopInfo, "JingyuanIcon");
        mLabelJingyuanValue = UnityHelper.Get<UILabel>(mTopInfo, "JingyuanValue");

        mLabelRefreshTime = UnityHelper.Get<UILabel>(mBottomInfo, "RefreshTime");
        mLabelRefreshTip = UnityHelper.Get<UILabel>(mBottomInfo, "RefreshTip");
        mlabelRefreshCountDown = UnityHelper.Get<UILabel>(mBottomInfo, "RefreshCountDown");

        mWarPower = UnityHelper.Get<UILabel>(mUserInfo, "PowerValue");
        mGold = UnityHelper.Get<UILabel>(mUserInfo, "GoldValue");
        mSilver = UnityHelper.Get<UILabel>(mUserInfo, "SilverValue");

        mButtonRefresh = UnityHelper.Get<UIButton>(mBottomInfo, "Refresh");
        mButtonDragon = UnityHelper.Get<UIButton>(mTopInfo, "Dragon");

        mBack = UnityHelper.Get<UIButton>(transform, "Back");
        mGoodsBackground = UnityHelper.Get<UISprite>(transform, "GoodsBackground");
        mGoodsPanel = UnityHelper.Get<UISprite>(transform, "GoodsBackground/GoodsPanel");
        mBackground = UnityHelper.Get<UITexture>(transform, "Background");
        mGoodsGrid = UnityHelper.Get<UIGrid>(transform, "GoodsBackground/GoodsGrid");

        // Screens wider than a 0.7 width-to-height ratio get a taller background. The extra height
        // is in proportion to how far past 0.7 the ratio is. For example, a ratio of 0.77 gives a
        // height of RealHeight × 1.1.
        if (Config.RealWidth / Config.RealHeight > 0.7f) {
            mBackground.height = (int)(Config.RealHeight * (Config.RealWidth / Config.RealHeight / 0.7f));
        } else {
            mBackground.height = (int)Config.RealHeight;
        }

        mGoodsBackground.height = (int)(Config.RealHeight - 410);

        mGoodsBackground.height = 561 - 12;

        mGoodsBackground.gameObject.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 + 20, 0);

        mGoodsPanel.height = mGoodsBackground.height - 65;
        mGoodsPanel.gameObject.transform.localPosition = new Vector3(0, -15, 0);
        mGoodsGrid.gameObject.transform.localPosition = new Vector3(0, mGoodsPanel.gameObject.transform.localPosition.y, 0);

        // The bottom info bar is placed from the screen height, so that it sits at a fixed offset
        // from the top edge.
        mBottomInfo.transform.localPosition = new Vector3(0, -(Config.RealHeight - 355), 0);

        // The slots must exist before the wide-screen branch below, which positions the top info
        // from the goods background.
        CreateShopGoodsItems();

        // On wide screens the goods area is shrunk to 80%. The top info then sits 30 units above
        // the goods background's unscaled height. On narrow screens that gap is 15 units.
        if (Config.Aspect > 0.7f) {
            mGoodsBackground.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            mGoodsBackground.gameObject.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 + 20, 0);
            mTopInfo.transform.localPosition = new Vector3(0, mGoodsBackground.transform.localPosition.y + mGoodsBackground.height - 30, 0);
        } else {
            mTopInfo.transform.localPosition = new Vector3(0, mGoodsBackground.transform.localPosition.y + mGoodsBackground.height + 15, 0);
        }

        var atlas = AssetManager.LoadAtCommon("Common", typeof(UIAtlas)) as UIAtlas;
        // A 60% alpha overlay sprite, sized to the background, is laid over it at depth 1.
        var hb = NGUITools.AddSprite(mBackground.gameObject, atlas, "overlay");
        hb.width = mBackground.width;
        hb.height = mBackground.height;
        hb.depth = 1;
        hb.alpha = 0.6f;
    }

    protected virtual void CreateShopGoodsItems()
    {
        mSecretStoreItems = new List<UISecretStoreItemRenderer>();
        mSecretStoreItemsGo = new List<GameObject>();
        GameObject itemRenderer = AssetManager.LoadAtModule("SecretStoreItemRenderer", "SecretStore");
        // There are eight slots, hidden until ShowOpenEffect1 shows them. Every slot reports buy
        // clicks to OnClickBuy.
        for (int i = 0; i < 8; i++) {
            GameObject go = Instantiate(itemRenderer) as GameObject;
            go.transform.parent = mGoodsGrid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            mSecretStoreItemsGo.Add(go);
            mSecretStoreItemsGo[i].SetActive(false);
            UISecretStoreItemRenderer secretStoreItem = go.GetComponent<UISecretStoreItemRenderer>();
            mSecretStoreItems.Add(secretStoreItem);
            secretStoreItem.eventHandler = OnClickBuy;
        }

        mGoodsGrid.Reposition();
        // ShowOpenEffect1 becomes the grid's reposition callback. It is assigned after the
        // Reposition call above.
        mGoodsGrid.onReposition = ShowOpenEffect1;
    }

    protected virtual void ShowOpenEffect1()
    {
        // Steps through slot pairs (0,1), (2,3), (4,5) and (6,7). The even slot of each pair moves
        // 150 units left and the odd one 150 right, then both are shown.
        for (int i = 1; i < 5; i++) {
            mSecretStoreItemsGo[i * 2 - 2].transform.localPosition = new Vector3(mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.x - 150, mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.y, mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.z); ;
            mSecretStoreItemsGo[i * 2 - 1].transform.localPosition = new Vector3(mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.x + 150, mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.y, mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.z); ;
            mSecretStoreItemsGo[i * 2 - 2].SetActive(true);
            mSecretStoreItemsGo[i * 2 - 1].SetActive(true);
        }
    }

    protected virtual void ShowOpenEffect2()
    {
        // Tweens each pair back by the same 150 units over mMoveTime seconds, undoing the offset
        // from ShowOpenEffect1. It uses the same even/odd indexing.
        for (int i = 1; i < 5; i++) {
            TweenPosition.Begin(mSecretStoreItemsGo[i * 2 - 2].gameObject, mMoveTime, new Vector3(mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.x + 150, mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.y, mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.z));
            TweenPosition.Begin(mSecretStoreItemsGo[i * 2 - 1].gameObject, mMoveTime, new Vector3(mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.x - 150, mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.y, mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.z));
        }
    }

    protected virtual void InitEvent()
    {
        mSecretStoreModel = ModelManager.GetModel<SecretStoreModel>();
        EventDelegate.Add(mButtonRefresh.onClick, OnRefreshStore);
        EventDelegate.Add(mButtonDragon.onClick, OnClickDragon);
        // The back button and the dragon button share a handler, so both open the "Dragon" module.
        EventDelegate.Add(mBack.onClick, OnClickDragon);
        mSecretStoreModel.AddObserver("open_secret_store_succeed", OnOpenSecretStoreSucceed);
        mSecretStoreModel.AddObserver("buy_secret_store_item_succeed", OnBuySecretStoreItemSucceed);
        // A refresh success is handled by the same method as an open, so both repaint the screen
        // the same way.
        mSecretStoreModel.AddObserver("refresh_secret_store_item_succeed", OnOpenSecretStoreSucceed);
        // The store request is sent only after the observers are registered, so the first reply
        // has someone to notify.
        mSecretStoreModel.DoOpenSecretStore();
    }

    protected virtual void OnOpenSecretStoreSucceed(object data)
    {
        // The slide-in is delayed by 0.1 seconds and runs only on the first open.
        if (mIsFirstOpen)
        {
            UpdateManager.GetInstance().DelayCall(ShowOpenEffect2, 0.1f);
            mIsFirstOpen = false;
        }
        mLabelJingyuanValue.text = "[FFFF00]" + mSecretStoreModel.secretStoreValue.seyen + "[-]";
        // The refresh label picks the first source that applies: free refreshes, then refresh
        // tokens, then how many gold refreshes the user can afford. For example, 250 gold at an
        // ngold price of 20 shows 12.
        if (mSecretStoreModel.secretStoreValue.fcount > 0) {
            mLabelRefreshTime.text = "可免費重新整理[00FF00]" + mSecretStoreModel.secretStoreValue.fcount + "[-]次";
        } else if (mSecretStoreModel.secretStoreValue.fnum > 0) {
            mLabelRefreshTime.text = "重新整理令剩餘[00FF00]" + mSecretStoreModel.secretStoreValue.fnum + "[-]個";
        } else {
            mLabelRefreshTime.text = "[FFFFFF]可金判重新整理[-][00FF00]" + Mathf.Floor(GlobalModel.GetUser().gold / mSecretStoreModel.secretStoreValue.ngold) + "[-][FFFFFF]次[-]";
        }
        mLabelRefreshTip.text = "[FFFFFF]使用重新整理令或[-][00FF00]" + mSecretStoreModel.secretStoreValue.ngold + "[-][FFFFFF]金判可以重新整理一次[-]";

        // The running timer is removed before a new one is added, so repeated opens never stack
        // timers. A ctime of 0 or less starts no timer.
        if (mSecretStoreModel.secretStoreValue.ctime > 0) {
            mCountDownTime = mSecretStoreModel.secretStoreValue.ctime;
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1, -1);
        }
        UpdateUserInfo();
        UpdateGoods();
    }

    protected virtual void UpdateGoods()
    {
        // Each storeItems entry is written into the slot at the same index. The store list must
        // not hold more than the eight slots.
        ListCollection storeItems = mSecretStoreModel.GetStoreItemListCollection();
        for (int i = 0; i < storeItems.Count; ++i) {
            mSecretStoreItems[i].Data = storeItems[i];
        }
    }

    protected void OnBuySecretStoreItemSucceed(object data)
    {
    }

    protected virtual void OnClickBuy(string type, object data)
    {
        SecretStoreItemValue value = data as SecretStoreItemValue;
        // The item is stored as selected before the buy request goes out. The model's buy callback
        // then marks this item as owned.
        mSecretStoreModel.UpdateSelected(value);
        mSecretStoreModel.DoBuySecretStoreItem(value.sid, value.id);
    }

    protected void OnRefreshStore()
    {
        AudioManager.PlayButtonSound();
        mSecretStoreModel.DoRefreshSecretStore();
    }

    private void OnClickDragon()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Show("Dragon");
    }

    protected void UpdateUserInfo()
    {
        mWarPower.text = GlobalModel.GetUser().battle_num.ToString();
        mSilver.text = GlobalModel.GetUser().silver.ToString();
        mGold.text = GlobalModel.GetUser().gold.ToString();
    }

    protected virtual void UpdataCountDownTime()
    {
        // The current value is displayed before it is decremented. With mCountDownTime at 3, the
        // label shows 3, 2, 1 and 0. On the next tick the value drops to -1, the timer stops, and
        // the store is requested again. That reply may start a new countdown.
        mlabelRefreshCountDown.text = "下次獲得免費重新整理時間：[00FF00]" + TimeHelper.GetString(mCountDownTime) + "[-]";
        mCountDownTime--;
        if (mCountDownTime < 0) {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            mSecretStoreModel.DoOpenSecretStore();
        }
    }
}
