/*
 * Runs the shop screen with three tabs: hero draw, goods and packs. Selecting a tab hides every
 * canvas and asks ShopModel for that tab's data. The model's observer notifications then fill and
 * show the matching canvas or list. List renderers, hero cards and child popups all report through
 * OnTriggerEvent, which turns each event type into a model request or opens a popup. After a
 * purchase, OnBuyItemCallbackResult updates the cached goods counters, so ShopBuyWin prices later
 * purchases from the new counts. The observers added in Start are removed in OnDestroy.
 */
using UnityEngine;

public class ShopController : Controller
{
    /// <summary>
    /// Values for ShopModel.ShowType: the tab to open ("1" goods, "2" packs).
    /// </summary>
    public class ShowType
    {
        public const string Jump = "1";
    }

    private UIToggle mTabPleaseGod;
    private UIToggle mTabGoods;
    private UIToggle mTabPacks;
    private GameObject mRedDot;
    private UIButton mRechargeBtn;
    private Transform mPackageHeroCanvs;
    private GoldHeroTearWin mGoldHeroTearWin;
    private Transform mCanvas;
    private UIPanel mGoodsPanel;
    private ShopBuyWin mShopBuyWin;
    private ShopHeroShowWin mHeroShowWin;
    private PacksShowWin mPacksShowWin;

    private ShopModel mModel;
    private ListCollection mPackageHeroData;
    private UIPackageHeroItemRenderer[] mPackageHeroList;
    private UIListContent mList;
    private ListCollection mListCollection;
    private bool mAnimate;

    protected override void Start()
    {
        // This is created before any model callback, so the first OnGetList has a collection to
        // clear.
        mListCollection = new ListCollection();
        InitializeView();
        mModel = ModelManager.GetModel<ShopModel>();
        mLoginModel = ModelManager.GetModel<LoginModel>();

        EventDelegate.Add(mTabPleaseGod.onChange, OnPleaseGod);
        EventDelegate.Add(mTabGoods.onChange, OnGoods);
        EventDelegate.Add(mTabPacks.onChange, OnPacks);
        EventDelegate.Add(mRechargeBtn.onClick, OnRecharge);
        mList.eventHandler = OnTriggerEvent;
        mShopBuyWin.eventHandler = OnTriggerEvent;
        mGoldHeroTearWin.eventHandler = OnTriggerEvent;
        // "Shop_win_change" reuses StartOpenType, so the model can switch the open tab while the
        // screen is showing.
        mModel.AddObserver("Tear_package_hero", OnTearPackafeHero);
        mModel.AddObserver("Get_item_list_succ", OnGetList);
        mModel.AddObserver("Get_vip_limit_shop", OnGetVipList);
        mModel.AddObserver("Show_hero", OnShowHero);
        mModel.AddObserver("Shop_win_change", StartOpenType);
        mModel.AddObserver("BuyItemCallbackResult", OnBuyItemCallbackResult);
        mLoginModel.AddObserver("Share_wechat", OnShareCallBack);

        mTabPacks.gameObject.SetActive(Config.IsShowVip);
        // The red dot follows NewVipGift. OnDestroy clears that flag, so the dot shows only until
        // the shop is left.
        mRedDot.SetActive(mModel.NewVipGift);
        SubUserInfoController.Show(transform.gameObject.transform, 32, -70);
        // This runs after the tab handlers are attached, so selecting the starting tab runs that
        // tab's handler and requests its data.
        StartOpenType(null);
    }

    protected override void OnDestroy()
    {
        // Checking for null makes a second call do nothing, because both models are set to null
        // below.
        if (mModel != null)
        {
            mModel.NewVipGift = false;
            mModel.RemoveObserver("Tear_package_hero", OnTearPackafeHero);
            mModel.RemoveObserver("Get_item_list_succ", OnGetList);
            mModel.RemoveObserver("Get_vip_limit_shop", OnGetVipList);
            mModel.RemoveObserver("Show_hero", OnShowHero);
            mModel.RemoveObserver("Shop_win_change", StartOpenType);
            mModel.RemoveObserver("BuyItemCallbackResult", OnBuyItemCallbackResult);
            mLoginModel.RemoveObserver("Share_wechat", OnShareCallBack);
            mModel = null;
            mLoginModel = null;
        }
        base.OnDestroy();
    }

    void OnBuyItemCallbackResult(object data)
    {
        ASObject asobject = (ASObject)data;
        int shopID = (int)asobject["shopid"];
        int num = (int)asobject["num"];
        // Only the goods list is searched. bproc is kept at 0 or above, so remaining 3 minus
        // bought 5 shows 0. The row is then refreshed.
        foreach (ShopGoodsValue goods in mListCollection)
        {
            if (goods.shopid == shopID)
            {
                goods.proc_count += num;
                goods.bproc -= num;
                goods.bproc = goods.bproc < 0 ? 0 : goods.bproc;
                mList.DataProvider.UpdateItem(goods);
            }
        }
    }

    void InitializeView()
    {
        mTabPleaseGod = UnityHelper.Get<UIToggle>(transform, "Menu/TabPleaseGod");
        mTabGoods = UnityHelper.Get<UIToggle>(transform, "Menu/TabGoods");
        mTabPacks = UnityHelper.Get<UIToggle>(transform, "Menu/TabPacks");
        mRechargeBtn = UnityHelper.Get<UIButton>(transform, "Menu/RechargeBtn");
        mRedDot = UnityHelper.GetObject(transform, "Menu/TabPacks/RedDot");
        mPackageHeroCanvs = UnityHelper.Get<Transform>(transform, "PackageHeroCanvs");
        mPackageHeroList = new UIPackageHeroItemRenderer[2];
        Transform centerCanvas = UnityHelper.Get<Transform>(mPackageHeroCanvs, "CenterCanvas");
        // Two hero cards are expected, named PackageHero0 and PackageHero1.
        // ChangePackafeHeroCanvas fills them from the first two data entries.
        for (int i = 0; i < mPackageHeroList.Length; i++)
        {
            mPackageHeroList[i] = UnityHelper.Get<UIPackageHeroItemRenderer>(centerCanvas, "PackageHero" + i);
            mPackageHeroList[i].eventHandler = OnTriggerEvent;
        }
        mGoldHeroTearWin = UnityHelper.Get<GoldHeroTearWin>(transform, "GoldHeroTearWin");
        mCanvas = UnityHelper.Get<Transform>(transform, "Canvas");

        mGoodsPanel = UnityHelper.Get<UIPanel>(mCanvas, "ScrollView");
        // The visible height is scaled for a 640-unit-wide layout. Integer math runs before the
        // result goes to float. For a 640x1136 screen this gives 1136.
        float height = 640 * Screen.height / Screen.width;
        Vector4 XY;
        XY = new Vector4();
        Vector4 XZ = mGoodsPanel.baseClipRegion;
        XY.x = XZ.x;
        XY.z = XZ.z;
        // 300 units are kept for the rest of the layout. Setting the centre y to minus half the
        // height keeps the clip top at 0, so the region grows downward. For 1136: w = 836, y =
        // -418. X and width come from the prefab.
        XY.w = height - 300;
        XY.y = - XY.w / 2;
        mGoodsPanel.baseClipRegion = XY;

        mList = UnityHelper.Get<UIListContent>(mCanvas, "ScrollView/ListContent");
        mShopBuyWin = UnityHelper.Get<ShopBuyWin>(transform, "ShopBuyWin");
        mPacksShowWin = UnityHelper.Get<PacksShowWin>(transform, "PacksShowWin");
    }

    void StartOpenType(object data)
    {
        // The hero detail window is hidden on any tab switch, because it is not among the canvases
        // CloseAllCanvas hides.
        if (null != mHeroShowWin && mHeroShowWin.gameObject.activeSelf)
        {
            mHeroShowWin.gameObject.SetActive(false);
        }

        switch ((string)mModel.ShowType)
        {
            case "1": mTabGoods.value = true; break;
            case "2": mTabPacks.value = true; break;
            default: mTabPleaseGod.value = true; break;
        }
        // Clearing ShowType means a later open without a new value falls back to the hero draw
        // tab.
        mModel.ShowType = string.Empty;
    }

    void FristOpenTween()
    {
        // The cards are placed at ±316, then slide inward to ±152 over 0.2 s. Their y positions
        // are kept.
        mPackageHeroList[0].transform.localPosition = new Vector3(-316,mPackageHeroList[0].transform.localPosition.y,0);
        mPackageHeroList[1].transform.localPosition = new Vector3(316,mPackageHeroList[1].transform.localPosition.y,0);
        TweenPosition.Begin(mPackageHeroList[0].gameObject,0.2f,new Vector3(-152,mPackageHeroList[0].transform.localPosition.y, 0));
        TweenPosition.Begin(mPackageHeroList[1].gameObject, 0.2f, new Vector3(152, mPackageHeroList[1].transform.localPosition.y, 0));
    }
    #region MENU METHOD 
    void OnPleaseGod()
    {
        // onChange also fires when a toggle is switched off, so each handler acts only for the tab
        // being turned on.
        if(mTabPleaseGod.value)
        {
            mModel.DoTearPackageHero();
            CloseAllCanvas();
        }
    }
    void OnGoods()
    {
        if(mTabGoods.value)
        {
            mModel.DoGetItemList();
            mList.ItemRenderer = Load("ShopGoodsItemRenderer");
            mList.itemSize = 195;
            // Clearing the provider empties the list until the model's result arrives. mAnimate
            // makes only the first result after the switch animate.
            mList.DataProvider = null;
            mAnimate = true;
            CloseAllCanvas();
        }
    }
    void OnPacks()
    {
		if(mTabPacks.value)
		{
            mRedDot.SetActive(false);
            mModel.DoGetVipLimitShop();
            mList.ItemRenderer = Load("ShopPacksItemRenderer");
            mList.itemSize = 205;
            mList.DataProvider = null;
            CloseAllCanvas();
		}
    }
    void OnRecharge()
    {
		AudioManager.PlayButtonSound();
		RechargePopup.Show(1,null);
    }
    #endregion
    
    void OnTearPackafeHero(object data)
    {
        FristOpenTween();
        mPackageHeroCanvs.gameObject.SetActive(true);

        mPackageHeroData = data as ListCollection;
        ChangePackafeHeroCanvas();
        if (mGoldHeroTearWin.gameObject.activeSelf)
        {
            // The gold hero tear popup is tied to the second hero entry. If it is open, it is
            // given fresh data after each draw.
            ShopValue value = mPackageHeroData[1] as ShopValue;
            mGoldHeroTearWin.Data = value;
        }

        if (null != mHeroShowWin && mHeroShowWin.gameObject.activeSelf)
        {
            mHeroShowWin.UpdateText();
        }
    }
    void OnGetList(object data)
    {
        mCanvas.gameObject.SetActive(true);
        // The old collection is emptied before the new one replaces it.
        mListCollection.Clear ();
		mListCollection = data as ListCollection;
        mList.DataProvider = mListCollection;
        if (mAnimate)
        {
            mAnimate = false;
            mList.InvalidAnimateNow(1);
        }
    }

    void OnGetVipList(object data)
    {
        mCanvas.gameObject.SetActive(true);
        mList.DataProvider = data as ListCollection;
        // The scroll to the first unbought pack runs 0.1 s later, not right after the provider is
        // set.
        UIDelayCall.Begin(gameObject, 0.1f, OnMoveVipList);
    }

    void OnMoveVipList()
    {
        for (int i = 0; i < mList.DataProvider.Count; i++)
        {
            ShopPacksValue value = mList.DataProvider[i] as ShopPacksValue;
            if (value.isBuy == 0)
            {
                int total = mList.itemSize * mList.DataProvider.Count;
                // The offset scrolls the first unbought pack (isBuy 0) to the top, unless fewer
                // than a panel's height of rows follow it. In that case it scrolls to the bottom.
                // Example: 10 rows of 205 is 2050, and the panel height is 800. At i=8, 410 < 800
                // gives 1250. At i=2, the offset is 410.
                int num = total - mList.itemSize * i > mGoodsPanel.height ? mList.itemSize * i : total - (int)mGoodsPanel.height;
                SpringPanel.Begin(mGoodsPanel.gameObject, new Vector3(0, mGoodsPanel.transform.localPosition.y + num, 0), 8);
                break;
            }
        }
    }

    void OnShowHero(object data)
    {
        // The hero detail window is built from its prefab on first use under this transform, then
        // reused.
        if (null == mHeroShowWin)
        {
            GameObject prefab = AssetManager.LoadAtModule("ShopHeroShowWin","Shop");
            GameObject go = Instantiate(prefab) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            mHeroShowWin = go.GetComponent<ShopHeroShowWin>();
        }
        mHeroShowWin.Data = data as System.Collections.Generic.List<int>;
        mHeroShowWin.gameObject.SetActive(true);
    }

    void ChangePackafeHeroCanvas()
    {
        if(null != mPackageHeroData)
        {
            for(int i = 0; i < mPackageHeroList.Length; i++)
            {
                mPackageHeroList[i].Data = mPackageHeroData[i];
            }
        }
    }

    void CloseAllCanvas()
    {
        mPackageHeroCanvs.gameObject.SetActive(false);
        mCanvas.gameObject.SetActive(false);
        mGoldHeroTearWin.gameObject.SetActive(false);
        mShopBuyWin.gameObject.SetActive(false);
        mPacksShowWin.gameObject.SetActive(false);
    }

    void OnTriggerEvent(string type, object data)
    {
        switch (type)
        {
            case "Item_hero_tear":
                ShopValue item_value = data as ShopValue;
                ASObject item_obj = new ASObject();
                item_obj["shopid"] = item_value.shopid;
                item_obj["buy_proc"] = 1;
                mModel.DoHeroTear(item_obj);
                break;
            case "Good_hero_tear":
                ShopValue good_value = data as ShopValue;
                // A zero downtime tears right away at quantity 1. Otherwise the gold hero tear
                // popup opens with the item.
                if (good_value.downtime == 0)
                {
                    ASObject good_obj = new ASObject();
                    good_obj["shopid"] = good_value.shopid;
                    good_obj["buy_proc"] = 1;
                    mModel.DoHeroTear(good_obj);
                }
                else
                {
                    mGoldHeroTearWin.Data = data;
                    mGoldHeroTearWin.gameObject.SetActive(true);
                }
                break;
            case "Hero_tear":
                mModel.DoHeroTear(data as ASObject);
                break;
            case "Buy_goods":
                // The quantity popup opens when the item has no purchase limit or more than one
                // purchase remains. Otherwise exactly one unit is bought with no popup.
                if (XmlModel.Get<XmlItemShop>((data as ShopGoodsValue).shopid).times_limit_every == 0 || (data as ShopGoodsValue).bproc > 1)
                {
                    mShopBuyWin.Data = data;
                    mShopBuyWin.gameObject.SetActive(true);
                }
                else if (XmlModel.Get<XmlItemShop>((data as ShopGoodsValue).shopid).times_limit_every != 0 && (data as ShopGoodsValue).bproc < 2)
                {
                    ShopGoodsValue goods = data as ShopGoodsValue;
                    ASObject value = new ASObject();
                    value["shopid"] = goods.shopid;
                    value["num"] = 1;
                    mModel.DoBuyItem(value);
                }
                else
                {
                    Alert.Show("數量不能超過每日購買次數的上限");
                }
                break;
            case "Confirm_buy_goods":
                mModel.DoBuyItem(data as ASObject);
                break;
            case "Buy_packs":
                mModel.DoButVipLimitShop(data as ASObject);
                break;
            case "Open_packs_show":
                mPacksShowWin.Data = data;
                mPacksShowWin.gameObject.SetActive(true);
                break;
        }
    }
    private LoginModel mLoginModel;
    void OnShareCallBack(object data)
    {
        mHeroShowWin.ShareMa().SetActive(false);
    }
}
