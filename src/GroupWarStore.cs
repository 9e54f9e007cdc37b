/*
 * Builds a store window, loads its goods and keeps it in step with the model. InitView sizes the
 * background and goods area from the screen size and creates eight item slots. InitEvent registers
 * model observers and then asks the model for the store. Store and refresh responses fill the
 * slots and the currency and refresh labels, and start a once-per-second countdown that requests
 * the store again when it runs out. Buying and refreshing go through the model, and OnDestroy
 * unregisters the observers and the timer.
 */
using System.Collections.Generic;
using UnityEngine;

public class GroupWarStore : UIScriptBehaviour
{
    private GameObject mBottomInfo;

    private GameObject mTopInfo;

    private UILabel mLabelJingyuanValue;

    private UILabel mLabelRefreshTime;

    private UILabel mLabelRefreshTip;

    private UILabel mlabelRefreshCountDown;

    private UIButton mButtonRefresh;

    private UIButton mButtonDragon;

    private UISprite mGoodsBackground;

    private UITexture mBackground;

    private UISprite mGoodsPanel;

    private UIGrid mGoodsGrid;

    /// <summary>
    /// One render per goods slot, filled in order from shopList; index i here and in
    /// mSecretStoreItemsGo refers to the same slot.
    /// </summary>
    private List<UIGroupWarStoreItemRender> mItemRenders;
    
    private List<GameObject> mSecretStoreItemsGo;

    private GroupWarModel mModel;

    /// <summary>
    /// Seconds left until the next free refresh; set from ctime and decreased once per timer tick.
    /// </summary>
    private int mCountDownTime;

    /// <summary>
    /// Duration in seconds of each slide-in tween in ShowOpenEffect2.
    /// </summary>
    private float mMoveTime = 0.2f;

    /// <summary>
    /// Lets the slide-in play only on the first store response, not on later refreshes.
    /// </summary>
    private bool mIsFirstOpen = true;

    protected override void Start()
    {
        InitView();
        InitEvent();
    }

    /// <summary>
    /// Removes the three observers and the countdown timer so the model and update manager stop
    /// calling into this destroyed component; this only happens when InitEvent has set mModel.
    /// </summary>
    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetStoreSucceed", OnOpenSecretStoreSucceed);
            mModel.RemoveObserver("BuyStoreSucceed", OnBuySecretStoreItemSucceed);
            mModel.RemoveObserver("RefreshStoreSucceed", OnOpenSecretStoreSucceed);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            mIsFirstOpen = true;
        }
    }

    private void InitView()
    {
        mBottomInfo = UnityHelper.GetObject(transform, "BottomInfo");
        mTopInfo = UnityHelper.GetObject(transform, "TopInfo");
        mLabelJingyuanValue = UnityHelper.Get<UILabel>(mTopInfo, "JingyuanValue");
        mLabelRefreshTime = UnityHelper.Get<UILabel>(mBottomInfo, "RefreshTime");
        mLabelRefreshTip = UnityHelper.Get<UILabel>(mBottomInfo, "RefreshTip");
        mlabelRefreshCountDown = UnityHelper.Get<UILabel>(mBottomInfo, "RefreshCountDown");
        mButtonRefresh = UnityHelper.Get<UIButton>(mBottomInfo, "Refresh");
        mGoodsBackground = UnityHelper.Get<UISprite>(gameObject.transform, "GoodsBackground");
        mGoodsPanel = UnityHelper.Get<UISprite>(transform, "GoodsBackground/GoodsPanel");
        mBackground = UnityHelper.Get<UITexture>(gameObject.transform, "Background");
        mGoodsGrid = UnityHelper.Get<UIGrid>(transform, "GoodsBackground/GoodsGrid");

        // On wider screens the background is stretched by how far the ratio exceeds 0.7: 1080 x
        // 1440 gives 0.75, so the height is (int)(1440 * 0.75 / 0.7) = 1542.
        if (Config.RealWidth / Config.RealHeight > 0.7f)
        {
            mBackground.height = (int)(Config.RealHeight * ((Config.RealWidth / Config.RealHeight) / 0.7f));
        }
        else
        {
            mBackground.height = (int)Config.RealHeight;
        }

        mGoodsBackground.height = (int)(Config.RealHeight - 410);

        mGoodsBackground.height = 549;
        // The goods area sits near the bottom of the screen: with RealHeight 1280 its y is -1280 /
        // 2 + 20 = -620.
        mGoodsBackground.gameObject.transform.localPosition = new Vector3(0, -Config.RealHeight/2 +20, 0);

        mGoodsPanel.height = mGoodsBackground.height - 65;
        mGoodsPanel.gameObject.transform.localPosition = new Vector3(0, -15, 0);

        mGoodsGrid.gameObject.transform.localPosition = new Vector3(0, mGoodsPanel.gameObject.transform.localPosition.y, 0);

        // With RealHeight 1280 the bottom info sits at y = -(1280 - 355) = -925.
        mBottomInfo.transform.localPosition = new Vector3(0, -(Config.RealHeight - 355), 0);

        CreateShopGoodsItems();

        // TopInfo is placed at the goods area's y plus its unscaled height, minus 30 on wider
        // screens where the goods area is drawn at 80% scale, otherwise plus 15 (for example -620
        // + 549 + 15 = -56).
        if(Config.Aspect > 0.7f)
        {
            mGoodsBackground.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            mGoodsBackground.gameObject.transform.localPosition = new Vector3(0, -Config.RealHeight / 2 + 20, 0);
            mTopInfo.transform.localPosition = new Vector3(0, mGoodsBackground.transform.localPosition.y + (mGoodsBackground.height) - 30, 0);
        }
        else
        {
            mTopInfo.transform.localPosition = new Vector3(0, mGoodsBackground.transform.localPosition.y + mGoodsBackground.height + 15, 0);
        }

        // Adds a 60%-opaque overlay sprite over the background, the same size as the background
        // and drawn at depth 1.
        UIAtlas atlas = AssetManager.LoadAtCommon("Common", typeof(UIAtlas)) as UIAtlas;
        UISprite overlay = NGUITools.AddSprite(mBackground.gameObject, atlas, "overlay");
        overlay.width = mBackground.width;
        overlay.height = mBackground.height;
        overlay.depth = 1;
        overlay.alpha = 0.6f;
    }

    private void CreateShopGoodsItems()
    {
        mItemRenders = new List<UIGroupWarStoreItemRender>();

        mSecretStoreItemsGo = new List<GameObject>();

        GameObject itemRender = AssetManager.LoadAtModule("GroupWarStoreItemRender", "GroupWar");

        // Eight slots match the four pairs that both open effects index, and each slot stays
        // inactive until ShowOpenEffect1 shows it.
        for (int i = 0; i < 8; i++)
        {
            GameObject itemRenderGo = Instantiate(itemRender) as GameObject;
            itemRenderGo.transform.parent = mGoodsGrid.transform;
            itemRenderGo.transform.localScale = Vector3.one;
            itemRenderGo.transform.localPosition = Vector3.zero;
            mSecretStoreItemsGo.Add(itemRenderGo);
            mSecretStoreItemsGo[i].SetActive(false);
            UIGroupWarStoreItemRender component = itemRenderGo.GetComponent<UIGroupWarStoreItemRender>();
            mItemRenders.Add(component);
            component.eventHandler = OnClickBuy;
        }

        mGoodsGrid.Reposition();
        // The open effect is tied to the grid's reposition callback, so the slots are offset from
        // their laid-out positions.
        mGoodsGrid.onReposition = ShowOpenEffect1;
    }

    /// <summary>
    /// Pushes each pair apart by 150 units, with even slots (0, 2, 4, 6) moved left and odd slots
    /// (1, 3, 5, 7) moved right, and then activates them; for i = 1 the pair is slots 0 and 1.
    /// </summary>
    void ShowOpenEffect1()
    {
        for (int i = 1; i < 5; i++)
        {
            mSecretStoreItemsGo[i * 2 - 2].transform.localPosition = new Vector3
                    (
                        mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.x - 150,
                        mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.y,
                        mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.z
                    );

            mSecretStoreItemsGo[i * 2 - 1].transform.localPosition = new Vector3
                    (
                        mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.x + 150,
                        mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.y,
                        mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.z
                    );

            mSecretStoreItemsGo[i * 2 - 2].SetActive(true);
            mSecretStoreItemsGo[i * 2 - 1].SetActive(true);
        }
    }

    /// <summary>
    /// Tweens each slot 150 units back, undoing the offset from ShowOpenEffect1 over mMoveTime; it
    /// must run after ShowOpenEffect1, or the slots end up 150 away from their grid positions.
    /// </summary>
    void ShowOpenEffect2()
    {
        for (int i = 1; i < 5; i++)
        {
            TweenPosition.Begin
                    (
                        mSecretStoreItemsGo[i * 2 - 2].gameObject,
                        mMoveTime,
                        new Vector3
                        (
                            mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.x + 150,
                            mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.y,
                            mSecretStoreItemsGo[i * 2 - 2].transform.localPosition.z
                        )
                    );

            TweenPosition.Begin
                    (
                        mSecretStoreItemsGo[i * 2 - 1].gameObject,
                        mMoveTime,
                        new Vector3
                        (
                            mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.x - 150,
                            mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.y,
                            mSecretStoreItemsGo[i * 2 - 1].transform.localPosition.z
                        )
                    );
        }
    }

    private void InitEvent()
    {
        mModel = ModelManager.GetModel<GroupWarModel>();

        EventDelegate.Add(mButtonRefresh.onClick, OnRefreshStore);

        // Get and refresh responses share one handler because both deliver a full
        // GroupWarStoreValue.
        mModel.AddObserver("GetStoreSucceed", OnOpenSecretStoreSucceed);
        mModel.AddObserver("BuyStoreSucceed", OnBuySecretStoreItemSucceed);
        mModel.AddObserver("RefreshStoreSucceed", OnOpenSecretStoreSucceed);

        UIButton close = UnityHelper.GetButton(transform, "Back");
        EventDelegate.Add(close.onClick, OnClickBack);

        // The store is requested only after the observers are registered, so the response is
        // handled.
        mModel.DoStoreInit();
    }

    private void OnOpenSecretStoreSucceed(object data)
    {
        if (mIsFirstOpen)
        {
            // The slide-in starts 0.1 s later and only once, because the flag is cleared here.
            UpdateManager.GetInstance().DelayCall(ShowOpenEffect2, 0.1f);
            mIsFirstOpen = false;
        }

        GroupWarStoreValue value = data as GroupWarStoreValue;

        mLabelJingyuanValue.text = "[FFFF00]" + GlobalModel.GetUser().godjade + "[-]";
        // With no free refreshes left, the label shows how many 20-cost refreshes the gold covers:
        // gold 130 gives Floor(130 / 20) = 6.
        if (value.fcount > 0)
        {
            mLabelRefreshTime.text = "可免費重新整理" + "[00FF00]" + value.fcount + "[-]" + "次";
        }
        else
        {
            mLabelRefreshTime.text = "[FFFFFF]可金判重新整理[-]" + "[00FF00]" + Mathf.Floor(GlobalModel.GetUser().gold / 20) + "[-]" + "[FFFFFF]次"+"[-]";
        }
        mLabelRefreshTip.text = "使用" + "[00FF00]" + "20" + "[-]" + "金判可以重新整理一次";

        // A ctime of 0 or less leaves any running countdown untouched.
        if (value.ctime > 0)
        {
            mCountDownTime = value.ctime;
            // Removing before adding keeps the handler from being registered twice when a later
            // response arrives while the countdown runs.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1f, -1);
        }

        // shopList may hold at most eight entries, one per slot; slots past its count keep their
        // previous Data.
        for (int i = 0; i < value.shopList.Count; i++)
        {
            mItemRenders[i].Data = value.shopList[i];
        }
    }

    private void OnBuySecretStoreItemSucceed(object data)
    {
        // data is the bought item's sid; only the first slot with that sid is marked owned (has =
        // 1) on its shared item object and redrawn.
        int sid = (int)data;
        for (int i = 0; i < mItemRenders.Count; i++)
        {
            SecretStoreItemValue item = mItemRenders[i].Data as SecretStoreItemValue;
            if (item != null)
            {
                if (item.sid == sid)
                {
                    item.has = 1;
                    mItemRenders[i].InvalidNow();
                    break;
                }
            }
        }

        mLabelJingyuanValue.text = "[FFFF00]" + GlobalModel.GetUser().godjade + "[-]";
    }

    private void OnClickBuy(string type, object data)
    {
        SecretStoreItemValue item = data as SecretStoreItemValue;
        // Sends both the item's sid and id from the clicked slot to the model.
        mModel.DoStoreBuy(item.sid, item.id);
    }

    private void OnRefreshStore()
    {
        AudioManager.PlayButtonSound();

        mModel.DoStoreRefresh();
    }

    private void OnClickBack()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Shows the current value and then decrements it, so ctime 2 displays 2, 1 and 0; on the third
    /// tick the value reaches -1, the timer stops and the store is requested again.
    /// </summary>
    private void UpdataCountDownTime()
    {
        mlabelRefreshCountDown.text = "下次獲得免費重新整理時間：[00FF00]" + TimeHelper.GetString(mCountDownTime) + "[-]";
        mCountDownTime--;
        if (mCountDownTime < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            mModel.DoStoreInit();
        }
    }
}
