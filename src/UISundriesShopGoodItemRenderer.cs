/*
 * Renders one shop entry: a price icon through an embedded goods renderer, a remaining and total
 * count, an old price and a grid of reward items. Start finds the parts and creates the price
 * renderer. CommitData fills everything from a SundriesShopItemValue and grows a pool of reward
 * item objects, which is reused and partly hidden when the data changes. Clicking Change raises
 * BUY_SHOP_GOODS through eventHandler with the current data. The same file declares the entry,
 * shop and event key types.
 */
using System.Collections.Generic;
using UnityEngine;

public class UISundriesShopGoodItemRenderer : UIItemRenderer
{
    UISprite mPriceBg;
    UILabel mTimes;
    UIButton mChange;
    UIGrid mItemGrid;
    UIDragScrollView mDrag;
    UILabel mOldPrice;
    UIAddSpriteAtLabel mAddSprite;

    ListCollection mGoodsListCollection;
    UIGoodsItemRenderer mUIGoodsItemRenderer;

    List<GameObject> mGame;
    UIScrollView mScrollView;

    protected override void Start()
    {
        InitView();
        InitEvent();
        base.Start();
    }

    private void InitView()
    {
        mPriceBg = UnityHelper.GetSprite(transform, "PriceBg");
        mTimes = UnityHelper.GetLabel(transform, "Times");
        mChange = UnityHelper.GetButton(transform, "Change");

        // The price renderer is placed under PriceBg, 13 units up.
        GameObject go = AssetManager.LoadAtModule("GoodsItemRenderer", "Controls");
        GameObject instance = GameObject.Instantiate(go) as GameObject;
        instance.transform.parent = mPriceBg.transform;
        instance.transform.localScale = Vector3.one;
        instance.transform.localPosition = new Vector3(0, 13, 0);
        mUIGoodsItemRenderer = instance.GetComponent<UIGoodsItemRenderer>();

        mItemGrid = UnityHelper.Get<UIGrid>(transform, "GoodsBg/RewardList");

        // The scroll view from this object's UIDragScrollView is given to every reward item, so
        // dragging an item scrolls the same view.
        mDrag = transform.GetComponent<UIDragScrollView>();

        mGame = new List<GameObject>();
        mOldPrice = UnityHelper.GetLabel(transform, "OldPrice/Price");
        mAddSprite = mOldPrice.GetComponent<UIAddSpriteAtLabel>();

        mScrollView = UnityHelper.Get<UIScrollView>(transform, "GoodsBg/RewardList");
    }

    private void InitEvent()
    {
        EventDelegate.Add(mChange.onClick, OnClickChange);
    }

    private void OnClickChange()
    {
        AudioManager.PlayButtonSound();
        // Passes the whole entry as data, and relies on the owner having set eventHandler.
        eventHandler(SundriesShopType.BUY_SHOP_GOODS, mData);
    }

    private void OnChangeGoods(object obj)
    {
        eventHandler(SundriesShopType.BUY_SHOP_GOODS, obj);
    }

    private void OnClickItem(string type, object data)
    {
        // Item details open only for the "clickGoodsItem" type with non-null data.
        if (type == "clickGoodsItem")
        {
            if (data != null)
            {
                UIGoodsItemRenderer.ShowItem(data);
            }
        }
    }

    /// <summary>
    /// 将数组转为ListCollection并返回
    /// </summary>
    private ListCollection GetGoodsListCollection( List<ResourceValue> listInfo)
    {
        // The previous collection is cleared and replaced, so callers get a fresh collection each
        // time. An empty input gives an empty collection.
        if (mGoodsListCollection != null)
        {
            mGoodsListCollection.Clear();
            mGoodsListCollection = null;
        }
        mGoodsListCollection = new ListCollection();
        for (int i = 0; i < listInfo.Count; i++)
        {
            mGoodsListCollection.Add(listInfo[i].ToValue());
        }
        return mGoodsListCollection;
    }

    protected override void CommitData()
    {
        // The direct cast throws if mData holds another type. Null passes through and skips the
        // update.
        SundriesShopItemValue data = (SundriesShopItemValue)mData;
        if (data != null)
        {
            // The Change button is disabled once hnum drops to 0 or below.
            if (data.hnum <= 0)
            {
                mChange.isEnabled = false;
            }
            else
            {
                mChange.isEnabled = true;
            }
            // When the entry gives 0 for either price id, a fixed default id is used instead.
            int itemId = data.goldItemId == 0 ? 99902 : data.goldItemId;
            int itemBId = data.goldItemBid == 0 ? 9 : data.goldItemBid;
            ResourceValue value = new ResourceValue();
            value.bid = itemBId;
            value.id = itemId;
            value.num = data.gold;
            mUIGoodsItemRenderer.Data = value.ToValueByBID();
            // For example, hnum 2 and pnum 5 show "2/5".
            mTimes.text = "[00FF00]剩餘次數:[-]\n[FFFFFF]" + data.hnum + "/" + data.pnum;

            GameObject item = AssetManager.LoadAtControls("GoodsItemRenderer");
            // Creates objects only beyond the pool's current size. For example, a pool of 2 and 4
            // rewards creates indices 2 and 3, each wired for dragging, a 110 by 110 collider and
            // the item click handler.
            for (int j = mGame.Count; j < data.list.Count; j++)
            {
                GameObject instance = GameObject.Instantiate(item) as GameObject;
                instance.transform.parent = mItemGrid.transform;
                instance.transform.localScale = Vector3.one;
                UIDragScrollView auto = instance.AddComponent<UIDragScrollView>();
                auto.scrollView = mDrag.scrollView;
                UIGoodsItemRenderer goodsItemRender = instance.GetComponent<UIGoodsItemRenderer>();
                instance.GetComponent<BoxCollider>().size = new Vector2(110, 110);
                goodsItemRender.Data = data.list[j].ToValueByBID();
                goodsItemRender.eventHandler = OnClickItem;
                mGame.Add(instance);
            }
            // Pool entries past the list length are hidden. For example, a pool of 4 and 3 rewards
            // hides index 3. Visible entries get their data set again.
            for (int i = 0; i < mGame.Count; i++)
			{
                mGame[i].gameObject.SetActive(i < data.list.Count);
                if (i < data.list.Count)
                    mGame[i].GetComponent<UIGoodsItemRenderer>().Data = data.list[i].ToValueByBID();
            }
            // Repositions the grid after the active states and data have changed.
            mItemGrid.Reposition();

            mOldPrice.text = "{daoju_05}" + data.oldold;
            // The sprite helper is refreshed after its label text changes.
            mAddSprite.Refresh();

            // Resets the scroll half a second later through UIDelayCall, instead of right after
            // Reposition.
            UIDelayCall.Begin(gameObject, 0.5f, delegate
            {
                mScrollView.ResetPosition();
            });
        }
    }

}



/// <summary>
/// The data for one shop entry. CommitData reads gold as the price, hnum and pnum as the remaining
/// and total count, oldold as the old price and list as the rewards.
/// </summary>
public class SundriesShopItemValue
{
    public int id;
    public int gold;
    public int hnum;
    public int pnum;
    public int changeNum = 1; //本次兑换次数
    public int oldold;
    public List<ResourceValue> list;
    public int goldItemId;
    public int goldItemBid;
}


public class SundriesShopType
{
    public const string INIT_SUCCEED = "InitSucceed";
    public const string BUY_SHOP_GOODS_SUCCEED = "BuyShopGoodsSucceed";
    /// <summary>
    /// Raised by the item renderer when its Change button is clicked.
    /// </summary>
    public const string BUY_SHOP_GOODS = "BuyShopGoods";
}

public class SundriesShopValue
{
    public ActionResult actionResult;
    public int remainingTime;
    public string time_str;
    public List<SundriesShopItemValue> listInfo;
}
