/*
 * Shows the half-price sale item for the current day: its reward preview, normal and half price,
 * and how many of the limited stock remain. Buy clicks are reported to the controller with the
 * item id. CommitData fills everything from the info reply and the XmlSell record. After a
 * successful purchase the controller calls OnCreateRewardPopup, which updates the remaining count
 * locally.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SevenDaySellCanvas : UIScriptBehaviour
{
    private UIGoodsItemRenderer mItemRenderer;
    private UILabel mLblPrice;
    private UILabel mLblPriceHalf;
    private UILabel mLblDesc;
    private UIButton mBtnBuy;
    /// <summary>
    /// Item id sent with a buy click; set from the info entries in CommitData.
    /// </summary>
    private int mItemId;
    private List<ResourceValue> mRewards;
    /// <summary>
    /// Stock limit from XmlSell and units sold from the reply; their difference is the remaining
    /// count shown.
    /// </summary>
    private int mSellNum;
    private int mNum;

    protected override void Start()
    {
        mLblPrice = UnityHelper.GetLabel(transform, "LabelPrice/Sprite/Label");
        mLblPrice.text = string.Empty;
        mLblPrice.MakePixelPerfect();

        mLblPriceHalf = UnityHelper.GetLabel(transform, "LabelPriceHalf/Sprite/Label");
        mLblPriceHalf.text = string.Empty;
        mLblPriceHalf.MakePixelPerfect();

        mLblDesc = UnityHelper.GetLabel(transform, "LabelDesc");
        mLblDesc.text = string.Empty;
        mLblDesc.MakePixelPerfect();

        mBtnBuy = UnityHelper.GetButton(transform, "BtnBuy");
        EventDelegate.Add(mBtnBuy.onClick, OnClickBuy);

        GameObject go = AssetManager.LoadAtControls("GoodsItemRenderer");
        GameObject item = Instantiate(go) as GameObject;
        item.transform.parent = transform;
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;
        mItemRenderer = item.GetComponent<UIGoodsItemRenderer>();
        mItemRenderer.eventHandler = OnClickItem;

        UISprite sprite = UnityHelper.GetSprite(transform, "Sprite/Sprite");
        // Height left after fixed margins that sum to 530, e.g. a RealHeight of 1136 gives 606.
        sprite.height = (int)Config.RealHeight - 120 - 50 - 360;

        base.Start();
    }

    private void OnClickItem(string type, object data)
    {
        if (type == UIGoodsItemRenderer.ITEM_CLICK && data != null)
        {
            UIGoodsItemRenderer.ShowItem(data);
        }
    }

    private void OnClickBuy()
    {
        if (onTrigger != null)
        {
            onTrigger(SevenDayEventType.CLICK_BUY_SELL, mItemId);
        }
    }

    public void OnCreateRewardPopup()
    {
        RewardPopup.Show(mRewards);
        // After one purchase the buy button is disabled and mNum grows by one, so 63 remaining
        // becomes 62 without a new info request.
        mBtnBuy.isEnabled = false;
        mNum++;

        mLblDesc.text = "僅限前" + mSellNum + "人購買（剩餘" + (mSellNum - mNum) + "件）";
        mLblDesc.MakePixelPerfect();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            SevenDayInfoVO infoVO = (SevenDayInfoVO)mData;
            
            mRewards = new List<ResourceValue>();

            for (int i = 0; i < infoVO.info.Count; i++)
            {
                // With several entries, each pass overwrites the id, button state, prices and
                // counts, so the last entry's values remain, while mRewards collects the rewards
                // of all entries.
                mItemId = infoVO.info[i].id;

                // Only finish 1 enables buying; 0 and 2 disable it, and any other value leaves the
                // button as it was.
                switch (infoVO.info[i].finish)
                {
                    case 2:
                        mBtnBuy.isEnabled = false;
                        break;
                    case 1:
                        mBtnBuy.isEnabled = true;
                        break;
                    case 0:
                        mBtnBuy.isEnabled = false;
                        break;
                }

                XmlSell xmlSell = XmlModel.Get<XmlSell>(infoVO.info[i].id);
                // sell_rewards holds entries split by a vertical bar, each with three
                // comma-separated integers: bid, id and num; int.Parse throws FormatException on a
                // non-number.
                string[] reward = xmlSell.sell_rewards.Split('|');

                for (int j = 0; j < reward.Length; j++)
                {
                    string[] res = reward[j].Split(',');
                    ResourceValue value = new ResourceValue();
                    value.bid = int.Parse(res[0]);
                    value.id = int.Parse(res[1]);
                    value.num = int.Parse(res[2]);
                    // The renderer holds one item at a time, so it ends on the last reward parsed.
                    mItemRenderer.Data = value.ToValueByBID();
                    mRewards.Add(value);
                }

                mLblPrice.text = xmlSell.price.ToString();
                mLblPrice.MakePixelPerfect();

                mLblPriceHalf.text = xmlSell.half_price.ToString();
                mLblPriceHalf.MakePixelPerfect();

                mSellNum = xmlSell.sell_sum;
                mNum = infoVO.info[i].num;

                // Remaining count is sell_sum minus num, e.g. 100 and 37 show 63.
                mLblDesc.text = "僅限前" + mSellNum + "人購買（剩餘" + (mSellNum - mNum) + "件）";
                mLblDesc.MakePixelPerfect();

            }
        }
        
    }

}
